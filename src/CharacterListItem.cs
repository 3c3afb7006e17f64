using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using DG.Tweening;

public class CharacterListItem : MonoBehaviour
{
    public Text nameText;
    public Button selectButton;
    public Button buyButton;
    public Text priceText; 
    public Transform modelContainer;

    public Shader normalShader;
    public Shader grayscaleShader;

    [HideInInspector]
    public GameObject playerModel;

    [HideInInspector]
    public int itemIndex;
    [HideInInspector]
    public bool isUnlocked;
    [HideInInspector]
    public string playerId;

    // Use this for initialization
    void Start()
    {
        // Set layer to HUD
        MiscUtil.SetLayer(playerModel, 5);

        // Set initial state of select and buy buttons
        if (isUnlocked)
        {
            selectButton.gameObject.SetActive(true);
            buyButton.gameObject.SetActive(false);
        }
        else
        {
            selectButton.gameObject.SetActive(false);
            buyButton.gameObject.SetActive(true);

            if(Singleton<GameManager>.Instance.GetComponent<Purchaser>().IsInitialized())
            {
                string id = playerId;

                Product prod = Singleton<GameManager>.Instance.GetComponent<Purchaser>().GetProduct(id);
                string priceStr = (prod == null) ? string.Empty : (prod.metadata.localizedPrice).ToString();
                string currencySymbol = (prod == null) ? string.Empty : MiscUtil.GetCurrencySymbol(prod.metadata.isoCurrencyCode);

                buyButton.interactable = true;
                priceText.text = string.Format("{0} {1}", currencySymbol, priceStr);
            }
            else
            {
                buyButton.interactable = false;
                priceText.text = "N/A";
            }

        }

        // Set initial state of player model
        playerModel.GetComponent<Animator>().enabled = false;

        Rotator rotator = playerModel.AddComponent<Rotator>();
        rotator.speed = 0.25f;
        rotator.StopRotating();



        // Set focus state at Start
        int selectedPlayerIndex = PlayerPrefs.GetInt(Constants.PrefKeyCharacterIndex, 0);
        if (itemIndex == selectedPlayerIndex)
        {
            // If the current selected player index is the same with this item,
            // then apply the focused state properties
            SetFocus(true);
        }
        else
        {
            SetFocus(false);
        }

        Singleton<GameManager>.Instance.GetComponent<Purchaser>().OnIAPInitialized += OnIAPInitialized;
    }

    void OnDisable()
    {
        if(Singleton<GameManager>.Instance != null)
            Singleton<GameManager>.Instance.GetComponent<Purchaser>().OnIAPInitialized -= OnIAPInitialized;
    }

    // Set properties and states to display in focus
    public void SetFocus(bool enable)
    {
        // Set visibility of player name and buttons
        nameText.gameObject.SetActive(enable);
        selectButton.gameObject.SetActive(enable);
        buyButton.gameObject.SetActive(enable);

        // Set Color of the model: if locked, use grayscale
        if (!isUnlocked)
        {
            if (enable)
            {
                selectButton.gameObject.SetActive(false);
                buyButton.gameObject.SetActive(true); 
            }

            // locked
            MiscUtil.SetChildrenShader(playerModel, grayscaleShader);
        }
        else
        {
            if (enable)
            {
                selectButton.gameObject.SetActive(true);
                buyButton.gameObject.SetActive(false);
            }

            // unlocked
            MiscUtil.SetChildrenShader(playerModel, normalShader);
        }


        // Set scaling of player model
        float charScale = enable ? 2.5f : 1f;

        playerModel.transform.localScale = new Vector3(charScale, charScale, charScale);

        // Set Z position of player model to negative value while ListItem is on focus state, so it won't block the collision of button
        modelContainer.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0.0f, -60f, enable ? -400 : -200);

        if (enable)
        {
            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.countSound);
        }
    }

    public void SetKeepRotating(bool enable)
    {
        if (enable)
        {
            if (playerModel.GetComponent<Rotator>() != null)
            {
                playerModel.GetComponent<Rotator>().StartRotating();
            }
        }
        else
        {
            if (playerModel.GetComponent<Rotator>() != null)
            {
                playerModel.GetComponent<Rotator>().StopRotating();
            }
        }
    }

    public void OnSelectButton()
    {
        if (isUnlocked)
        {
            PlayerPrefs.SetInt(Constants.PrefKeyCharacterIndex, this.itemIndex);
            PlayerPrefs.Save();

            Singleton<GameManager>.Instance.NewSokobanGame(Singleton<GameManager>.Instance.playingLevelIndex);

            Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.buttonClickSound);
        }
    }

    public void OnBuyButton()
    {
        if (!isUnlocked)
        {
            string id = playerId;

            Singleton<GameManager>.Instance.GetComponent<Purchaser>().BuyProductID(id);
        }
    }

    public void Unlock()
    {
        // Show the fire fraker effect
        GameObject go = Instantiate(Singleton<UIManager>.Instance.fireCrackerParticlePrefab);
        go.transform.parent = this.transform;

        // punch scale and rotation for player model
        Sequence sequence = DOTween.Sequence();
        sequence.Append(playerModel.transform.DOPunchRotation(new Vector3(0, 200, 0), 2f, 10, 1));
        sequence.Join(playerModel.transform.DOPunchScale(new Vector3(1, 1, 1), 1f, 10, 1));
        
        // change the color of player model from grayscale to normal
        MiscUtil.SetChildrenShader(playerModel, normalShader);

        // Update UI
        buyButton.gameObject.SetActive(false);
        selectButton.gameObject.SetActive(true);

        // Save to the playerPrefs
        PlayerPrefs.SetInt(playerId, 1);
        PlayerPrefs.Save();

        // Play sound
        Singleton<SoundManager>.Instance.PlaySfx(Singleton<SoundManager>.Instance.unlockSound);
    }

    private void OnIAPInitialized()
    {
        if (!isUnlocked)
        {
            string id = playerId;

            Product prod = Singleton<GameManager>.Instance.GetComponent<Purchaser>().GetProduct(id);
            priceText.text = string.Format("{0} {1}", prod.metadata.isoCurrencyCode, (prod.metadata.localizedPrice).ToString());
        }
    }
}
