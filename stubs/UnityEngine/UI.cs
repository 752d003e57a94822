// Stand-in for Unity's UI components (UnityEngine.UI), written from this game's callers; it is not Unity.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    //its image is the Image on its object
    public class Button : Behaviour
    {
        public bool interactable = true;
        public Image image => GetComponent<Image>();
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}
