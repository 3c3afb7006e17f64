// Stand-in for Unity's Standard Assets image effect Grayscale (nothing is drawn): its enabled flag is its only state.
namespace UnityStandardAssets.ImageEffects
{
    public class Grayscale : UnityEngine.MonoBehaviour { }
}
