// Stand-in for the Unity engine (not the engine): builds scenes and prefabs from the plain JSON in
// Scenes/ and Resources/ beside the program, and fills the serialized fields the inspector would have set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Turns scene and prefab JSON into live objects in a fixed order: Build creates each object
    /// and its components and queues their field values, then Finish applies those values and fills
    /// the serialized fields still left null. Only after Finish are active roots woken, so
    /// references between objects of the same file are set before any wake-up code runs.
    /// </summary>
    internal static class SceneLoader
    {
        sealed class Context
        {
            internal bool register;
            internal Engine.SceneData scene;
            internal List<GameObject> roots = new List<GameObject>();
            internal GameObject prefabRoot;
            internal List<(Component comp, JsonElement values)> pending = new List<(Component, JsonElement)>();
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly string[] Reserved = { "name", "tag", "active", "children" };

        internal static string BaseDir { get { return AppContext.BaseDirectory; } }

        internal static Type ResolveType(string name)
        {
            if (types.TryGetValue(name, out Type found))
            {
                return found;
            }
            try
            {
                Assembly.Load("Game");
            }
            catch (IOException)
            {
            }
            found = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
                .FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t));
            if (found == null)
            {
                throw new InvalidOperationException("no component type " + name);
            }
            types[name] = found;
            return found;
        }

        /// <summary>Builds scene NAME from Scenes/NAME.json and wakes its objects.</summary>
        internal static void LoadScene(string sceneName)
        {
            string path = Path.Combine(BaseDir, "Scenes", sceneName + ".json");
            var scene = new Engine.SceneData { name = sceneName };
            Engine.scenes.Add(scene);
            var ctx = new Context { register = true, scene = scene };
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (JsonElement spec in doc.RootElement.EnumerateArray())
                {
                    ctx.roots.Add(Build(spec, null, ctx, null));
                }
                Finish(ctx);
            }
            foreach (GameObject root in ctx.roots)
            {
                if (root.activeInHierarchy)
                {
                    Engine.Wake(root);
                }
            }
        }

        internal static void UnloadScene(Engine.SceneData scene)
        {
            foreach (GameObject go in Engine.objects.Where(g => g.scene == scene && g.transform.parent == null).ToList())
            {
                Engine.DestroyNow(go);
            }
            Engine.scenes.Remove(scene);
        }

        static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();

        /// <summary>The inactive template of Resources/PATH.json, or null when there is no such file.</summary>
        internal static GameObject LoadTemplate(string resourcePath)
        {
            string file = Path.Combine(BaseDir, "Resources", resourcePath + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            if (templates.TryGetValue(file, out GameObject cached) && cached != null)
            {
                return cached;
            }
            GameObject template = BuildPrefab(File.ReadAllText(file), null, false);
            template.isTemplate = true;
            templates[file] = template;
            return template;
        }

        internal static GameObject Instantiate(GameObject source, Transform parent)
        {
            GameObject copy;
            if (source.prefabJson != null)
            {
                copy = BuildPrefab(source.prefabJson, parent, true);
            }
            else
            {
                // Unity's Instantiate clones the source's components and children. Here, a source
                // without prefab JSON yields a new object that keeps only the source's name.
                copy = new GameObject(source.objName);
                if (parent != null)
                {
                    copy.transform.SetParent(parent, false);
                }
            }
            if (copy.activeInHierarchy)
            {
                Engine.Wake(copy);
            }
            return copy;
        }

        static GameObject BuildPrefab(string json, Transform parent, bool register)
        {
            var ctx = new Context { register = register, scene = parent != null ? parent.gameObject.scene : Engine.ActiveScene };
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                GameObject root = Build(doc.RootElement, parent, ctx, null);
                ctx.prefabRoot = root;
                root.prefabJson = json;
                Finish(ctx);
                return root;
            }
        }

        static GameObject NewObject(string name, Transform parent, Context ctx)
        {
            var go = new GameObject(name, ctx.register);
            go.scene = ctx.scene;
            if (parent != null)
            {
                go.transform.parentTr = parent;
                parent.children.Add(go.transform);
            }
            return go;
        }

        /// <summary>The object's own Transform for a Transform type, else a new component attached to it.</summary>
        static Component NewComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return go.transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            go.Attach(c);
            return c;
        }

        static GameObject Build(JsonElement spec, Transform parent, Context ctx, string defaultName)
        {
            string name = spec.TryGetProperty("name", out JsonElement n) ? n.GetString() : (defaultName ?? "GameObject");
            GameObject go = NewObject(name, parent, ctx);
            if (spec.TryGetProperty("tag", out JsonElement tag))
            {
                go.tag = tag.GetString();
            }
            if (spec.TryGetProperty("active", out JsonElement active) && active.ValueKind == JsonValueKind.False)
            {
                go.active = false;
            }
            foreach (JsonProperty p in spec.EnumerateObject())
            {
                if (Reserved.Contains(p.Name))
                {
                    continue;
                }
                ctx.pending.Add((NewComponent(go, ResolveType(p.Name)), p.Value));
            }
            if (spec.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    Build(child, go.transform, ctx, null);
                }
            }
            return go;
        }

        static void Finish(Context ctx)
        {
            for (int i = 0; i < ctx.pending.Count; i++)
            {
                var (comp, values) = ctx.pending[i];
                Apply(comp, values, comp.gameObject, ctx);
            }
            foreach (GameObject go in ctx.pending.Select(p => p.comp.gameObject).Distinct().ToList())
            {
                foreach (Component c in go.components.ToArray())
                {
                    Fill(c, go, ctx, 0);
                }
            }
        }

        static MemberInfo FindMember(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                MemberInfo m = (MemberInfo)t.GetField(name, flags) ?? t.GetProperty(name, flags);
                if (m != null)
                {
                    return m;
                }
            }
            throw new InvalidOperationException(type.Name + " has no field " + name);
        }

        static void Apply(object target, JsonElement values, GameObject owner, Context ctx)
        {
            if (values.ValueKind != JsonValueKind.Object)
            {
                return;
            }
            foreach (JsonProperty p in values.EnumerateObject())
            {
                MemberInfo m = FindMember(target.GetType(), p.Name);
                if (m is FieldInfo f)
                {
                    f.SetValue(target, FromJson(p.Value, f.FieldType, owner, p.Name, ctx));
                }
                else
                {
                    var prop = (PropertyInfo)m;
                    prop.SetValue(target, FromJson(p.Value, prop.PropertyType, owner, p.Name, ctx));
                }
            }
        }

        static GameObject FindPath(string path, Context ctx)
        {
            string[] parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            GameObject current = ctx.prefabRoot;
            int i = 0;
            if (current == null)
            {
                current = ctx.roots.FirstOrDefault(r => parts.Length > 0 && r.objName == parts[0]);
                i = 1;
            }
            for (; i < parts.Length && current != null; i++)
            {
                current = current.transform.children.Select(c => c.gameObject).FirstOrDefault(g => g.objName == parts[i]);
            }
            if (current == null)
            {
                throw new InvalidOperationException("no object at " + path);
            }
            return current;
        }

        static object FromJson(JsonElement v, Type type, GameObject owner, string name, Context ctx)
        {
            switch (v.ValueKind)
            {
                case JsonValueKind.Null:
                    return null;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return v.GetBoolean();
                case JsonValueKind.Number:
                    return Convert(v.GetDouble(), type);
                case JsonValueKind.String:
                    string s = v.GetString();
                    if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                    {
                        // "/a/b" is an object of the same file; any other path is a prefab in Resources/.
                        GameObject target = s.StartsWith("/") ? FindPath(s, ctx) : LoadTemplate(s);
                        return type == typeof(GameObject) ? target : target.components.FirstOrDefault(c => type.IsInstanceOfType(c));
                    }
                    return Convert(s, type);
                case JsonValueKind.Array:
                    Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    var items = v.EnumerateArray().Select((e, i) => FromJson(e, element, owner, name + i, ctx)).ToList();
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    if (type.IsArray)
                    {
                        return array;
                    }
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (object item in array)
                    {
                        list.Add(item);
                    }
                    return list;
            }
            if (type == typeof(GameObject))
            {
                return Build(v, owner.transform, ctx, name);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                Component c = NewComponent(NewObject(name, owner.transform, ctx), type);
                ctx.pending.Add((c, v));
                return c;
            }
            object instance = Activator.CreateInstance(type, true);
            Apply(instance, v, owner, ctx);
            if (!type.IsValueType)
            {
                Fill(instance, owner, ctx, 1);
            }
            return instance;
        }

        internal static object Convert(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type.IsEnum)
            {
                return value is string s ? Enum.Parse(type, s, true) : Enum.ToObject(type, System.Convert.ToInt64(value));
            }
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute)))
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField));
        }

        /// <summary>
        /// Gives every serialized field still null what the inspector would hold: a child object for an
        /// engine or plug-in type, a new instance for a [Serializable] game class, an empty string, array or list.
        /// The game's own components and art stay null.
        /// </summary>
        static void Fill(object target, GameObject owner, Context ctx, int depth)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || f.FieldType.IsValueType || f.GetValue(target) != null)
                    {
                        continue;
                    }
                    object value = FillValue(f.FieldType, f.Name, owner, ctx, depth);
                    if (value != null)
                    {
                        f.SetValue(target, value);
                    }
                }
            }
        }

        static object FillValue(Type type, string name, GameObject owner, Context ctx, int depth)
        {
            Assembly stubs = typeof(Object).Assembly;
            if (type == typeof(string))
            {
                return string.Empty;
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            // Unity leaves an unassigned GameObject, Transform or component reference null. This
            // stub instead makes a new child object named after the field, and for a non-abstract
            // component type from the stub assembly it also attaches that component to the child.
            if (type == typeof(GameObject))
            {
                return NewObject(name, owner.transform, ctx);
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return NewObject(name, owner.transform, ctx).transform;
            }
            if (typeof(Component).IsAssignableFrom(type) && type.Assembly == stubs && !type.IsAbstract)
            {
                GameObject child = NewObject(name, owner.transform, ctx);
                Component c = NewComponent(child, type);
                Fill(c, child, ctx, depth + 1);
                return c;
            }
            if (!typeof(Object).IsAssignableFrom(type) && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false)
                && type.Assembly != stubs && type.Assembly != typeof(object).Assembly && depth < 7)
            {
                object instance = Activator.CreateInstance(type, true);
                Fill(instance, owner, ctx, depth + 1);
                return instance;
            }
            return null;
        }
    }
}
