// Stand-in for Unity's UnityEngine.UI.ScrollRect (no scrolling): the content whose children are a scroll snap's pages.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
    }
}
