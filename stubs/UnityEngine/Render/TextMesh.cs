// Stand-in for Unity's UnityEngine.TextMesh (nothing is drawn): the text is kept as state.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text = "";
    }
}
