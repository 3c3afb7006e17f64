// Stand-in for Unity's UnityEngine.ScreenCapture (nothing is drawn): the screen is a blank white placeholder of Screen's size.
using System.IO;

namespace UnityEngine
{
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename, int superSize = 1)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(filename));
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(filename, CaptureScreenshotAsTexture(superSize).EncodeToPNG());
        }

        public static Texture2D CaptureScreenshotAsTexture(int superSize = 1)
        {
            int s = superSize < 1 ? 1 : superSize;
            return Texture2D.White(Screen.width * s, Screen.height * s);
        }
    }
}
