/*
 * Saves a PNG screenshot under persistentDataPath/Screenshots, named from a prefix and the local
 * time to the second, and keeps its path for callers. ScreenCapture writes at the end of the
 * frame, so the file may not exist yet on return. Two captures with one prefix in the same second
 * share a name.
 */
using System;
using System.IO;
using UnityEngine;

public class TakeScreenshot : MonoBehaviour {

    [HideInInspector]
    public string savedScreenshotPath = string.Empty;

    public void TakeShareScreenshot() {
        Capture("share");
    }

    public void TakeCharacterScreenshot(string characterName) {
        Capture(characterName);
    }

    private void Capture(string fileName) {
        string folder = Path.Combine(Application.persistentDataPath, "Screenshots");
        if (!Directory.Exists(folder)) {
            Directory.CreateDirectory(folder);
        }
        savedScreenshotPath = Path.Combine(folder, string.Format("{0}_{1:yyyyMMddHHmmss}.png", fileName, DateTime.Now));
        ScreenCapture.CaptureScreenshot(savedScreenshotPath);
    }
}
