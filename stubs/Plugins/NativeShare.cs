// Stand-in for the NativeShare plug-in (the phone's share sheet): prints what would be shared.
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    public void Share(string body, string filePath = null, string url = null, string subject = "") =>
        Debug.Log($"NativeShare: would share text \"{body}\", file {filePath}, url {url}, subject \"{subject}\"");
}
