/*
 * Closes the help panel through UIManager and plays the click sound.
 */
using UnityEngine;

public class HelpPanelController : MonoBehaviour {

	public void OnButtonClose() {
        Singleton<UIManager>.Instance.CloseHelp();
        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }
}
