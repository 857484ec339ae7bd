// The host's part (what the Unity player does): boot the first scene with a data folder, run frames,
// press the mouse or a key, find live components, pause and resume, quit. Used by example/ and tests/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Starts a fresh run on the data folder, builds the first scene and runs its first frame.</summary>
        public static void Boot(string dataFolder, string firstScene = "scnCommon")
        {
            Engine.Reset();
            ResetGameStatics();
            Application.dataPath = dataFolder;
            Application.quitting = false;
            Application.openedUrls.Clear();
            PlayerPrefs.Reset();
            SceneLoader.LoadScene(firstScene);
            Engine.Frame(Engine.FrameTime);
        }

        /// <summary>A new start is a new process for the game: its static fields begin again from their initial values.</summary>
        static void ResetGameStatics()
        {
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Type type in Assembly.Load("Game").GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                foreach (FieldInfo field in type.GetFields(flags).Where(f => !f.IsLiteral && !f.IsInitOnly))
                {
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
                type.TypeInitializer?.Invoke(null, null);
            }
        }

        /// <summary>Advances the simulated clock by that many seconds, in frames of 1/30 s.</summary>
        public static void Advance(float seconds)
        {
            for (float t = 0; t < seconds - 0.0001f && !Application.quitting; t += Engine.FrameTime)
            {
                Engine.Frame(Engine.FrameTime);
            }
        }

        /// <summary>Presses the mouse there for the next frame.</summary>
        public static void PressMouse(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.next.Add(KeyCode.Mouse0);
        }

        public static void PressKey(KeyCode key)
        {
            Input.next.Add(key);
        }

        /// <summary>The live (active, in a loaded scene) components of that type, in the order they were built.</summary>
        public static List<Component> FindAll(Type type)
        {
            return Engine.objects.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).Where(type.IsInstanceOfType).ToList();
        }

        public static T Find<T>(int index = 0) where T : Component
        {
            List<Component> all = FindAll(typeof(T));
            return index < all.Count ? (T)all[index] : null;
        }

        /// <summary>The app goes to the background for that many seconds and comes back: OnApplicationPause(true), the
        /// real-time clock moves on with no frame run, then OnApplicationPause(false).</summary>
        public static void Pause(float seconds)
        {
            Engine.SendToAll("OnApplicationPause", true);
            Engine.realTime += seconds;
            Engine.SendToAll("OnApplicationPause", false);
        }

        /// <summary>A drag and drop as the event system delivers it: OnBeginDrag and OnDrag on the dragged object, OnDrop
        /// on the target, OnEndDrag on the dragged object.</summary>
        public static void Drag(GameObject dragged, GameObject target)
        {
            var drag = new EventSystems.PointerEventData { pointerDrag = dragged };
            dragged.SendMessage("OnBeginDrag", drag);
            dragged.SendMessage("OnDrag", drag);
            target.SendMessage("OnDrop", drag);
            dragged.SendMessage("OnEndDrag", drag);
        }

        /// <summary>A collision as the physics engine reports it: OnCollisionEnter2D to each of the two objects.</summary>
        public static void Collide(GameObject first, GameObject second)
        {
            first.SendMessage("OnCollisionEnter2D", new Collision2D(second));
            second.SendMessage("OnCollisionEnter2D", new Collision2D(first));
        }

        public static void Quit()
        {
            Application.Quit();
        }

        public static bool HasQuit { get { return Application.quitting; } }

        /// <summary>Exceptions thrown by the game's messages and coroutines (Unity logs them and goes on).</summary>
        public static IReadOnlyList<Exception> Errors { get { return Engine.errors; } }

        /// <summary>The addresses OpenURL was given.</summary>
        public static IReadOnlyList<string> OpenedUrls { get { return Application.openedUrls; } }
    }
}
