// Stand-in for Unity's UnityEngine.UI Graphic, Text and RawImage (nothing is drawn): colour, text and texture as state.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }
}
