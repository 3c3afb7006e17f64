/*
 * Builds the character picker. Awake fills the scroll-snap content with one list item per
 * GameManager player prefab. Start moves the scroller to the stored character index, hides the
 * banner ad and subscribes to Purchaser unlock events, which OnDisable removes. Scroll callbacks
 * focus the centred item and keep only the settled item rotating, and a successful unlock purchase
 * scrolls to and unlocks the matching item. The share button saves the settled index as the chosen
 * character and starts a new game at the current level.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;
using Prime31;

public class PickCharacterPanelController : MonoBehaviour {

    public GameObject charactersScrollSnap;
    public Transform scrollSnapContent;
    public GameObject sampleCharacterListItem;
    public GameObject shareButton;

    int currentSelectedItemIndex;

	// Use this for initialization
	void Awake () {
        // Items are created here, so they exist before Start sets the starting page.
        PopulateList();
    }

    // Use this for initialization
    void Start()
    {
        int currentItemIndex = PlayerPrefs.GetInt(Constants.PrefKeyCharacterIndex, 0);
        // The stored index is used as a page number. This works because page order equals prefab
        // order.
        charactersScrollSnap.GetComponent<HorizontalScrollSnap>().StartingScreen = currentItemIndex;

        Singleton<GameManager>.Instance.HideAdmobBannerAd();

        // unlock character handlers
        Singleton<GameManager>.Instance.GetComponent<Purchaser>().OnIAPPurchasedUnlockSuccessfully += OnPurchasedUnlockCharacter;
    }

    void OnDisable() {
        // Start runs only once per component, so after a disable and re-enable the purchase
        // handler stays unsubscribed.
        if (Singleton<GameManager>.Instance != null) {
            Singleton<GameManager>.Instance.GetComponent<Purchaser>().OnIAPPurchasedUnlockSuccessfully -= OnPurchasedUnlockCharacter;
        }
    }

    public void OnItemChanged(int itemIndex)
    {
        // change share button
        GameObject playerPref = Singleton<GameManager>.Instance.playerPrefabs[itemIndex];
        // Unlock state is read from PlayerPrefs under the player's id, falling back to
        // defaultUnlocked when no key is stored. For example, a default-unlocked character with no
        // key reads 1.
        bool isUnlocked = PlayerPrefs.GetInt(playerPref.GetComponent<Player>().playerId, playerPref.GetComponent<Player>().defaultUnlocked ? 1 : 0) == 1 ? true : false;

        // Item 0 never gets the share button, even when unlocked.
        if (isUnlocked && itemIndex > 0)
        {
            shareButton.SetActive(true);
        }
        else
        {
            shareButton.SetActive(false);
        }

        foreach (Transform child in scrollSnapContent)
        {
            CharacterListItem item = child.GetComponent<CharacterListItem>();
            // Sibling index equals the prefab index because PopulateList appends items in prefab
            // order.
            if (itemIndex == child.GetSiblingIndex())
            {
                item.SetFocus(true);
            } else
            {
                item.SetFocus(false);
            }
        }
    }

    public void OnItemChangedEnd(int itemIndex)
    {
        // Only the settled index is remembered. OnButtonShare stores this one, not the index
        // passed to OnItemChanged while scrolling.
        currentSelectedItemIndex = itemIndex;

        foreach (Transform child in scrollSnapContent)
        {
            CharacterListItem item = child.GetComponent<CharacterListItem>();
            if (itemIndex == child.GetSiblingIndex())
            {
                item.SetKeepRotating(true);
            }
            else
            {
                item.SetKeepRotating(false);
            }
        }
    }

    void PopulateList() {
        int numItems = Singleton<GameManager>.Instance.playerPrefabs.Length;
        
        for (int i = 0; i < numItems; i++) {
            GameObject playerPref = Singleton<GameManager>.Instance.playerPrefabs[i];
           
            GameObject item = Instantiate(sampleCharacterListItem);
            
            // SetParent keeps the world position by default, so the local scale is reset to one
            // right after.
            item.transform.SetParent(scrollSnapContent);

            CharacterListItem characterListItem = item.GetComponent<CharacterListItem>();
            characterListItem.transform.localScale = Vector3.one;

            characterListItem.nameText.text = playerPref.GetComponent<Player>().playerName;
            characterListItem.isUnlocked = PlayerPrefs.GetInt(playerPref.GetComponent<Player>().playerId, playerPref.GetComponent<Player>().defaultUnlocked ? 1 : 0) == 1 ? true : false;
            characterListItem.itemIndex = i;
            characterListItem.playerId = playerPref.GetComponent<Player>().playerId;

            // Only the prefab's child named "model" is copied. It is parented without keeping
            // world position, so it sits at the origin of modelContainer.
            characterListItem.playerModel = Instantiate(playerPref.transform.Find("model").gameObject, Vector3.zero, Quaternion.identity);
            characterListItem.playerModel.transform.SetParent(characterListItem.modelContainer, false);
        }
    }

    void OnPurchasedUnlockCharacter(string playerId) {
        UnlockPlayer(playerId);
    }

    public void UnlockPlayer(string playerId) {
        foreach (Transform child in scrollSnapContent) {
            CharacterListItem item = child.GetComponent<CharacterListItem>();
            if (string.Equals(item.playerId, playerId)) {
               
                // Every item whose id matches is scrolled to and unlocked; with duplicate ids, the
                // last match ends up as the shown page.
                charactersScrollSnap.GetComponent<ScrollSnap>().ChangePage(child.GetSiblingIndex());

                item.Unlock();
            }
        }
    }

    public void OnButtonClose() {
        Singleton<UIManager>.Instance.ClosePickCharacter();
        Singleton<GameManager>.Instance.ShowAdmobBannerAd();
        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }

    public void OnButtonShare() {
        // Saves the last settled item as the chosen character before the new game starts.
        PlayerPrefs.SetInt(Constants.PrefKeyCharacterIndex, currentSelectedItemIndex);
        PlayerPrefs.Save();

        // Starts a new game at the level already being played.
        GameManager.Instance.NewSokobanGameAndShare(Singleton<GameManager>.Instance.playingLevelIndex);
    }

    public void OnButtonWinPrize() {
        Singleton<UIManager>.Instance.ClosePickCharacter();
        Singleton<UIManager>.Instance.ShowWinPrize();
        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
    }
}
