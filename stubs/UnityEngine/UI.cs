// Stand-in for Unity's UI (UnityEngine.UI): sliders, texts, images and buttons that hold their state; nothing is drawn.
namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        private float _minValue, _maxValue = 1, _value;

        public float minValue { get { return _minValue; } set { _minValue = value; this.value = _value; } }
        public float maxValue { get { return _maxValue; } set { _maxValue = value; this.value = _value; } }
        public float value { get { return _value; } set { _value = Mathf.Clamp(value, _minValue, _maxValue); } }
    }

    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.black;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}
