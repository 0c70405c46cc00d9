// Stand-in for Unity's UI package (UnityEngine.UI): Image, Text and Slider as plain components that keep what
// they are given; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        public string text = "";
        public Color color = new Color(0.196f, 0.196f, 0.196f, 1f);
    }

    public class Slider : Behaviour
    {
        [SerializeField] float current;
        // Kept within the slider's range, 0 to 1.
        public float value { get => current; set => current = Mathf.Clamp01(value); }
    }
}
