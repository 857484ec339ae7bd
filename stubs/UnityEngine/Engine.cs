// Stand-in for the Unity engine (not the engine): the frame loop, lifecycle messages, coroutines,
// Invoke, destroys and the simulated clock. The host drives it through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the simulated frame loop. Frame advances the clock by dt scaled by Time.timeScale, then
    /// runs pending scene loads, FixedUpdate in 0.02-second steps, Start and Update, tweens, due
    /// Invokes, coroutines and end-of-frame coroutines, and finally applies queued destroys.
    /// Messages are found by name through reflection, and exceptions go into errors so the rest of
    /// the frame still runs.
    /// </summary>
    internal static class Engine
    {
        internal sealed class SceneData
        {
            internal string name;
        }

        internal const float FrameTime = 1f / 30f;
        const float FixedStep = 0.02f;

        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string name, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Action> pendingLoads = new List<Action>();

        internal static int frame;
        internal static float time;
        internal static float realTime;
        static float fixedAccum;
        static bool inEndOfFrame;

        internal static SceneData ActiveScene { get { return scenes.Count > 0 ? scenes[0] : null; } }

        internal static void Reset()
        {
            scenes.Clear();
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            pendingLoads.Clear();
            errors.Clear();
            iTween.Reset();
            frame = 0;
            time = realTime = fixedAccum = 0;
            Time.timeScale = 1;
            Time.deltaTime = 0;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void MoveToScene(GameObject go, SceneData scene)
        {
            go.scene = scene;
            foreach (Transform child in go.transform.children)
            {
                MoveToScene(child.gameObject, scene);
            }
        }

        static IEnumerable<GameObject> Hierarchy(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
            {
                foreach (GameObject g in Hierarchy(child.gameObject))
                {
                    yield return g;
                }
            }
        }

        /// <summary>Awake (once) and OnEnable for each component of the objects that became active.</summary>
        internal static void Wake(GameObject root)
        {
            foreach (GameObject go in Hierarchy(root).ToList())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (go.activeInHierarchy)
                    {
                        WakeComponent(c);
                    }
                }
            }
        }

        internal static void WakeComponent(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                CallByName(mb, "Awake", null);
            }
            CallByName(mb, "OnEnable", null);
        }

        /// <summary>Deactivation stops the coroutines of the objects that went inactive.</summary>
        internal static void Sleep(GameObject root)
        {
            // Only coroutines are stopped here: Unity sends OnDisable to the behaviours of an
            // object that goes inactive, but this stub calls no OnDisable.
            var sleeping = new HashSet<GameObject>(Hierarchy(root));
            foreach (Coroutine co in coroutines)
            {
                if (sleeping.Contains(co.owner.gameObject))
                {
                    co.done = true;
                }
            }
        }

        /// <summary>After a change: Wake if the object became active in the hierarchy, Sleep if it stopped; before is its activeInHierarchy before the change.</summary>
        internal static void ActiveChanged(GameObject go, bool before)
        {
            bool after = go.activeInHierarchy;
            if (!before && after)
            {
                Wake(go);
            }
            else if (before && !after)
            {
                Sleep(go);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        /// <summary>Runs the coroutine to its next wait; a nested IEnumerator runs to its end before the outer one goes on.</summary>
        static void Step(Coroutine co)
        {
            co.wait = null;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception ex)
                {
                    co.done = true;
                    Fail(ex);
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = y;
                co.readyFrame = frame + 1;
                if (y is WaitForSeconds w)
                {
                    co.resumeAt = time + w.seconds;
                }
                if (y is WaitForEndOfFrame && !inEndOfFrame)
                {
                    co.readyFrame = frame;
                }
                return;
            }
        }

        static bool Alive(MonoBehaviour mb)
        {
            return mb != null && mb.gameObject != null && mb.gameObject.activeInHierarchy;
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.wait;
            if (w is WaitForEndOfFrame)
            {
                return endOfFrame && frame >= co.readyFrame;
            }
            if (endOfFrame || frame < co.readyFrame)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return time >= co.resumeAt;
            }
            if (w is AsyncOperation op)
            {
                return op.isDone;
            }
            if (w is WWW www)
            {
                return www.isDone;
            }
            if (w is Coroutine other)
            {
                return other.done;
            }
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            inEndOfFrame = endOfFrame;
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (!Alive(co.owner))
                {
                    co.done = true;
                    continue;
                }
                if (Ready(co, endOfFrame))
                {
                    Step(co);
                }
            }
            coroutines.RemoveAll(c => c.done);
            inEndOfFrame = false;
        }

        /// <summary>As in Unity, an exception in a message or coroutine is logged and the frame goes on; the host can read them.</summary>
        internal static readonly List<Exception> errors = new List<Exception>();

        static void Fail(Exception ex)
        {
            errors.Add(ex);
            Debug.LogError(ex);
        }

        internal static void Invoke(MonoBehaviour owner, string name, float delay)
        {
            invokes.Add((owner, name, time + delay));
        }

        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            }
            methodCache[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a method by name as Unity's messages do; a returned IEnumerator runs as a coroutine.</summary>
        internal static void CallByName(Component c, string name, object arg)
        {
            if (c == null)
            {
                return;
            }
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null)
            {
                return;
            }
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { SceneLoader.Convert(arg, ps[0].ParameterType) };
            object result;
            try
            {
                result = m.Invoke(c, args);
            }
            catch (TargetInvocationException ex)
            {
                Fail(ex.InnerException);
                return;
            }
            if (result is IEnumerator routine && c is MonoBehaviour mb)
            {
                StartCoroutine(mb, routine);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        /// <summary>
        /// Removes the objects and marks them destroyed without sending any message, whereas Unity
        /// calls OnDisable and OnDestroy on the behaviours it destroys. A Transform passed here is
        /// ignored silently, where Unity refuses it with an error.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (GameObject g in Hierarchy(go).ToList())
                {
                    g.destroyed = true;
                    foreach (Component c in g.components)
                    {
                        c.destroyed = true;
                    }
                    objects.Remove(g);
                }
                if (go.transform.parentTr != null)
                {
                    go.transform.parentTr.children.Remove(go.transform);
                }
            }
            else if (obj is Component c && !(c is Transform))
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            return objects.ToArray().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>();
        }

        internal static void SendToAll(string name, object arg)
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                CallByName(mb, name, arg);
            }
        }

        /// <summary>One frame: scene loads, FixedUpdate, Start and Update, tweens, Invoke, coroutines, end of frame.</summary>
        internal static void Frame(float dt)
        {
            frame++;
            realTime += dt;
            Time.deltaTime = dt * Time.timeScale;
            time += Time.deltaTime;
            Input.BeginFrame();

            foreach (Action load in pendingLoads.ToArray())
            {
                load();
            }

            fixedAccum += Time.deltaTime;
            while (fixedAccum >= FixedStep)
            {
                fixedAccum -= FixedStep;
                foreach (MonoBehaviour mb in LiveBehaviours())
                {
                    if (mb.started && !mb.destroyed && mb.gameObject.activeInHierarchy)
                    {
                        CallByName(mb, "FixedUpdate", null);
                    }
                }
            }

            MonoBehaviour[] live = LiveBehaviours().ToArray();
            foreach (MonoBehaviour mb in live)
            {
                if (!mb.started && mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    CallByName(mb, "Start", null);
                }
            }
            foreach (MonoBehaviour mb in live)
            {
                if (mb.started && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    CallByName(mb, "Update", null);
                }
            }

            iTween.Tick();

            foreach (var inv in invokes.ToArray())
            {
                if (time >= inv.at)
                {
                    invokes.Remove(inv);
                    if (Alive(inv.owner))
                    {
                        CallByName(inv.owner, inv.name, null);
                    }
                }
            }

            RunCoroutines(false);
            RunCoroutines(true);

            foreach (Object obj in pendingDestroy.ToArray())
            {
                DestroyNow(obj);
            }
            pendingDestroy.Clear();
            Input.EndFrame();
        }
    }
}
