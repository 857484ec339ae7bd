// Stand-in for Unity's UI, event system, scene manager and TextMesh Pro (not those packages): the components
// keep their values (text, color, fillAmount, interactable, isOn, value); nothing is laid out or drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Only activeInHierarchy is checked here, while Unity's UIBehaviour.IsActive is virtual
        /// and returns isActiveAndEnabled, so in this stub a disabled component on an active object
        /// still counts as active.
        /// </summary>
        public bool IsActive()
        {
            return gameObject.activeInHierarchy;
        }
    }

    public class BaseEventData
    {
        public GameObject selectedObject { get; set; }
    }

    /// <summary>
    /// Built here with no EventSystem, unlike Unity's, whose constructor takes one.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public GameObject pointerDrag { get; set; }
        public Vector2 position { get; set; }
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace UnityEngine.Events
{
    /// <summary>The game names this namespace in a using line only.</summary>
    internal static class Namespace
    {
    }
}

namespace UnityEngine.Networking
{
    /// <summary>The game names this namespace in a using line only.</summary>
    internal static class Namespace
    {
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public Material material { get; set; }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
        public bool fillClockwise { get; set; } = true;
        public bool preserveAspect { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;

        /// <summary>No font is measured here: a fixed advance per character and line.</summary>
        public float preferredWidth
        {
            // Width is the longest line's character count times 14; for a text of "ab", a line
            // break, then "cde", that is 3 × 14 = 42 wide, and preferredHeight gives 2 lines × 14
            // = 28.
            get { return (text ?? string.Empty).Split('\n').Max(l => l.Length) * 14f; }
        }

        public float preferredHeight
        {
            get { return (text ?? string.Empty).Split('\n').Length * 14f; }
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        /// <summary>
        /// A plain property here; setting isOn on Unity's Toggle also fires onValueChanged, which
        /// this stub does not.
        /// </summary>
        public bool isOn { get; set; }
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// Kept exactly as set; Unity's Slider clamps value to minValue..maxValue and fires
        /// onValueChanged, and this stub does neither.
        /// </summary>
        public float value { get; set; }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = string.Empty;
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class VertexHelper
    {
        readonly List<UIVertex> vertices;

        internal VertexHelper(List<UIVertex> vertices)
        {
            this.vertices = vertices;
        }

        public int currentVertCount { get { return vertices.Count; } }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = vertices[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            vertices[i] = vertex;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public struct Scene
    {
        internal Engine.SceneData data;

        public string name { get { return data.name; } }
    }

    /// <summary>
    /// Loads build the scene from Scenes/NAME.json within frames; while allowSceneActivation is false a load
    /// holds at progress 0.9. Single unloads the other scenes first.
    /// </summary>
    public static class SceneManager
    {
        public static int sceneCount { get { return Engine.scenes.Count; } }

        public static Scene GetSceneAt(int index)
        {
            return new Scene { data = Engine.scenes[index] };
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            System.Action step = null;
            step = () =>
            {
                op.progress = 0.9f;
                if (!op.allowSceneActivation)
                {
                    return;
                }
                Engine.pendingLoads.Remove(step);
                if (mode == LoadSceneMode.Single)
                {
                    foreach (Engine.SceneData other in Engine.scenes.ToList())
                    {
                        SceneLoader.UnloadScene(other);
                    }
                }
                SceneLoader.LoadScene(sceneName);
                op.progress = 1;
                op.done = true;
            };
            Engine.pendingLoads.Add(step);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            System.Action step = null;
            step = () =>
            {
                Engine.pendingLoads.Remove(step);
                Engine.SceneData scene = Engine.scenes.FirstOrDefault(s => s.name == sceneName);
                if (scene != null)
                {
                    SceneLoader.UnloadScene(scene);
                }
                op.progress = 1;
                op.done = true;
            };
            Engine.pendingLoads.Add(step);
            return op;
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
