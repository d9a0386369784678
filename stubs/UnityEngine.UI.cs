// Stand-in for Unity's UI, EventSystems, Events and SceneManagement namespaces: the members the
// game's scripts call, as plain data the example host can show. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { }

    public class Text : Graphic
    {
        public string text = "";
        /// <summary>A plain measure: 20 units a character.</summary>
        public float preferredWidth { get { return text.Length * 20f; } }
    }

    public class Image : Graphic { public Sprite sprite; }

    public class RawImage : Graphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    /// <summary>
    /// value is a plain field here, with no clamping and no change event; Unity's Slider clamps it
    /// between minValue and maxValue and raises onValueChanged.
    /// </summary>
    public class Slider : MonoBehaviour { public float value; }
    public class Button : MonoBehaviour { public bool interactable = true; }

    public class GridLayoutGroup : MonoBehaviour
    {
        public int constraintCount = 1;
        public Vector2 cellSize, spacing;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { _Calls.Add(call); }
        public void Invoke() { foreach (var call in _Calls.ToList()) call(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return UnityHost.ActiveScene; }
        public static void LoadScene(string sceneName) { UnityHost.LoadScene(sceneName); }
    }
}
