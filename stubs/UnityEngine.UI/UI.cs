// Stand-in for UnityEngine.UI: the widgets the scripts read and write. Put them on UI objects
// (new GameObject(name, typeof(RectTransform))).
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text = "";
    }

    /// <summary>The value stays within 0..maxValue, as Unity's slider clamps it.</summary>
    public class Slider : MonoBehaviour
    {
        float _value;
        public float maxValue = 1;
        public float value { get { return _value; } set { _value = Mathf.Clamp(value, 0, maxValue); } }
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public RectOffset padding = new RectOffset();
    }
}

namespace UnityEngine
{
    /// <summary>A screen-space canvas: it covers the screen at scale 1.</summary>
    public class Canvas : Behaviour
    {
        public float scaleFactor = 1;
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
    }
}
