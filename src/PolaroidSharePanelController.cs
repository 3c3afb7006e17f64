/*
 * Shows the last saved screenshot in a polaroid panel and passes it to the native share sheet with
 * a caption about the level. Start loads the PNG only if the file exists, and it hides the banner
 * ad. Both buttons close the panel and show the banner again, so the banner stays hidden while the
 * panel is open.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

using DG.Tweening;

public class PolaroidSharePanelController : MonoBehaviour {
    public RawImage polaroidImage;

    // Use this for initialization
    void Start() {
        if (File.Exists(GameManager.Instance.GetComponent<TakeScreenshot>().savedScreenshotPath)) {
            Texture2D tex = MiscUtil.LoadPNG(GameManager.Instance.GetComponent<TakeScreenshot>().savedScreenshotPath);
            polaroidImage.texture = tex;
        }
        GameManager.Instance.HideAdmobBannerAd();
    }

    public void OnButtonShare() {
        int levelIndex = GameManager.Instance.playingLevelIndex;
        // A negative playing index is clamped to 0 so the levels lookup cannot go out of range,
        // and the caption then reads "Level 1".
        if (levelIndex < 0) {
            levelIndex = 0;
        }
        int levelBest = GameManager.Instance.playedLevelsCollection.levels[levelIndex].Best;
        // A best of 0 or less counts as no recorded best, so the sentence is dropped; a best of 12
        // gives "My best is 12 moves."
        string extraBestMessage = levelBest > 0 ? string.Format("My best is {0} moves.", levelBest) : string.Empty;

        string imagePath = GameManager.Instance.GetComponent<TakeScreenshot>().savedScreenshotPath;
        string text = string.Format("Level {0} in #pushyboxes! {1} Can you beat it?", levelIndex + 1, extraBestMessage);
        string url = "https://play.google.com/store/apps/details?id=com.example.pushyboxes";

        GameManager.Instance.GetComponent<NativeShare>().Share(text, imagePath, url, string.Empty);
        UIManager.Instance.ClosePolaroidShare();
        GameManager.Instance.ShowAdmobBannerAd();

        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }

    public void OnButtonClose() {
        UIManager.Instance.ClosePolaroidShare();
        GameManager.Instance.ShowAdmobBannerAd();

        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }
}
