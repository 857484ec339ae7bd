// Stand-in for the Unity engine (not the engine): engine objects, GameObject, Component, Transform and
// MonoBehaviour, with the hierarchy, destroyed-is-null and the lifecycle the game relies on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Models engine objects whose destroyed flag makes them compare equal to null, plus
    /// GameObjects with component lists and a Transform hierarchy. Activation and parent changes go
    /// to Engine to wake the affected objects or stop their coroutines.
    /// </summary>
    public class Object
    {
        internal string objName = string.Empty;
        internal bool destroyed;

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        /// <summary>
        /// Gives the bare name, while Unity's Object.ToString also appends the type in parentheses.
        /// </summary>
        public override string ToString()
        {
            return objName;
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            GameObject copy = SceneLoader.Instantiate(source, parent);
            if (original is GameObject)
            {
                return copy as T;
            }
            foreach (Component c in copy.components)
            {
                if (c.GetType() == original.GetType())
                {
                    return c as T;
                }
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isTemplate;
        internal Engine.SceneData scene;
        internal string prefabJson;
        internal bool active = true;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool register)
        {
            objName = name;
            // Every new object gets a RectTransform, where Unity gives a plain Transform to
            // objects made with this constructor.
            var tr = new RectTransform();
            tr.owner = this;
            components.Add(tr);
            if (register)
            {
                scene = Engine.ActiveScene;
                Engine.Register(this);
            }
        }

        public GameObject gameObject { get { return this; } }

        public Transform transform { get { return (Transform)components[0]; } }

        /// <summary>
        /// Any string is accepted, while Unity throws when the tag is not defined in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!active || isTemplate || destroyed)
                {
                    return false;
                }
                Transform p = transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool before = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, before);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Attach(c);
            if (activeInHierarchy)
            {
                Engine.WakeComponent(c);
            }
            return c;
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        /// <summary>Calls the method of that name, public or private, on every component of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
            {
                Engine.CallByName(c, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner.transform; } }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        internal Transform parentTr;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; } = Quaternion.Euler(0, 0, 0);

        public Vector3 position
        {
            // Only parent positions are summed, so unlike Unity, parent rotation and scale do not
            // affect the world position.
            get { return parentTr == null ? localPosition : parentTr.position + localPosition; }
            set { localPosition = parentTr == null ? value : Vector3.Difference(value, parentTr.position); }
        }

        public Vector3 eulerAngles { get { return rotation.euler; } }

        public Vector3 forward
        {
            get
            {
                float x = rotation.euler.x * Mathf.Deg2Rad, y = rotation.euler.y * Mathf.Deg2Rad;
                return new Vector3((float)(Math.Sin(y) * Math.Cos(x)), (float)-Math.Sin(x), (float)(Math.Cos(y) * Math.Cos(x)));
            }
        }

        public Transform parent { get { return parentTr; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetAsLastSibling()
        {
            if (parentTr != null)
            {
                parentTr.children.Remove(this);
                parentTr.children.Add(this);
            }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            bool before = gameObject.activeInHierarchy;
            if (parentTr != null)
            {
                parentTr.children.Remove(this);
            }
            parentTr = p;
            if (p != null)
            {
                p.children.Add(this);
                Engine.MoveToScene(gameObject, p.gameObject.scene);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            Engine.ActiveChanged(gameObject, before);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Invoke(this, methodName, time);
        }
    }

    /// <summary>A coroutine handle.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int readyFrame;
        internal float resumeAt;
        internal bool done;
    }
}
