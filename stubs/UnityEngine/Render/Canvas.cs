// Stand-in for Unity's UnityEngine.Canvas and CanvasGroup (nothing is drawn): a UI root marker and a group's alpha.
namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}
