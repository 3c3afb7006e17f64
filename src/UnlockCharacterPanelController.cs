/*
 * Shows a character being unlocked. On start it spawns the prefab at characterToUnlockIndex from
 * GameManager.playerPrefabs, poses it in the container for a UI render camera and shows its name.
 * The NEW label appears only if PlayerPrefs does not yet mark that character unlocked, and the
 * character is then marked unlocked. A fire-cracker effect and sound play even when no character
 * was found. Share and Select both store the index as the chosen character, and Close goes on
 * playing with the chosen character.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UnlockCharacterPanelController : MonoBehaviour
{
    public Text characterName;
    public GameObject characterContainer;
    public GameObject newText;
    public GameObject closeButton;
    public GameObject shareButton;
    public GameObject selectButton;

    // character index from IAP product
    public int characterToUnlockIndex = 0;

    // Use this for initialization
    void Start()
    {
        // Null when the index is outside playerPrefabs, which skips all the setup below.
        GameObject characterGameObject = GetCharacter(characterToUnlockIndex);

        if (characterGameObject != null)
        {
            // The local pose is set right after parenting, so its values are relative to the
            // container.
            characterGameObject.transform.SetParent(characterContainer.transform);

            // Rotate so it looks better when the scene is rendered to texture
            characterGameObject.transform.localRotation = Quaternion.Euler(-20, 45, -20);
            characterGameObject.transform.localScale = new Vector3(200, 200, 200);
            characterGameObject.transform.localPosition = new Vector3(0, -100, -200);

            // Change layer so it can be rendered by the camera that renders the character to UI ImageView
            int newLayer = 5;
            // Layer 5 is Unity's built-in UI layer. Only the root and its direct child "model"
            // change layer. If no such child exists, Find returns null and the next line throws.
            characterGameObject.layer = newLayer;
            characterGameObject.transform.Find("model").gameObject.layer = newLayer;

            // Set the name of character
            characterName.text = characterGameObject.GetComponent<Player>().playerName;

            // Check if this character has been unlocked before or is new
            bool playerUnlockedPreviously = (PlayerPrefs.GetInt(characterGameObject.GetComponent<Player>().playerId,
                                                           characterGameObject.GetComponent<Player>().defaultUnlocked ? 1 : 0) == 1) ? true : false;

            // The pref defaults to defaultUnlocked. A default character with no saved pref
            // therefore counts as unlocked before and gets no NEW label.
            if (playerUnlockedPreviously)
            {
                // If this char has been unlocked before, remove the new text
                newText.SetActive(false);
            }
            else
            {
                // Show new text
                newText.SetActive(true);
            }

            // Save new player so we know the player has been unlocked from now
            PlayerPrefs.SetInt(characterGameObject.GetComponent<Player>().playerId, 1);

            // Save prefs immediately so when app closes character unlock is still saved
            PlayerPrefs.Save();

            // Play sound when new character is shown
            SoundManager.Instance.PlaySfx(SoundManager.Instance.unlockSound);
        }

        // Fire cracker particle effect
        GameObject fireCrackersGameObject = Instantiate(UIManager.Instance.fireCrackerParticlePrefab);
        // Assigning parent keeps the instance's world position, so the effect is placed where its
        // prefab puts it.
        fireCrackersGameObject.transform.parent = characterContainer.transform;

        // Play sound when firecracker poppers explode
        SoundManager.Instance.PlaySfx(SoundManager.Instance.boomSound);
    }

    /// <summary>
    /// The bounds check reads the field while the lookup uses the argument. Start passes the field,
    /// so they match, and -1 or Length yields null.
    /// </summary>
    private GameObject GetCharacter(int characterIndex)
    {
        GameObject characterObject = null;

        int numCharacters = GameManager.Instance.playerPrefabs.Length;

        if (characterToUnlockIndex >= 0 && characterToUnlockIndex < numCharacters)
        {
            GameObject characterPrefab = GameManager.Instance.playerPrefabs[characterIndex];
            characterObject = Instantiate(characterPrefab);
        }

        return characterObject;
    }

    // UI EVENTS
    public void OnButtonShare()
    {
        // Share and Select store the same pref and both save it at once.
        PlayerPrefs.SetInt(Constants.PrefKeyCharacterIndex, characterToUnlockIndex);
        PlayerPrefs.Save();

        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }

    public void OnButtonSelect()
    {
        PlayerPrefs.SetInt(Constants.PrefKeyCharacterIndex, characterToUnlockIndex);
        PlayerPrefs.Save();

        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }

    public void OnButtonClose()
    {
        UIManager.Instance.CloseUnlockCharacter();
        GameManager.Instance.NextGame();

        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }
}
