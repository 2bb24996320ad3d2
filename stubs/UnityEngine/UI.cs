// Stand-in for the Unity engine, so that the game's scripts run outside it: the UI components and
// pointer events that the scripts use. Nothing is drawn; the host program reads their state.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public enum Type
        {
            Simple
        }

        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public bool preserveAspect { get; set; }
        public Color color { get; set; } = Color.white;
        public float fillAmount { get; set; } = 1f;
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color disabledColor { get; set; }
    }

    public class Button : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        /// <summary>
        /// The engine's default tints: a disabled button is drawn at half alpha.
        /// </summary>
        public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white, disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) };

        public bool IsInteractable()
        {
            return interactable;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

// The scripts import these two namespaces and use nothing from them; a type is what makes a
// namespace exist for them.
namespace UnityEngine.Networking
{
    internal static class Unused
    {
    }
}

namespace UnityEngine.Video
{
    internal static class Unused
    {
    }
}
