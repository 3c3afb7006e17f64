/*
 * Runs the shop panel for the three in-app products and the rewarded video. Start fills the price
 * labels from store metadata and disables the video button when no ad is ready. It also greys out
 * products already recorded as bought in PlayerPrefs and hides the banner ad. Each button starts
 * its purchase or ad through GameManager and closes the shop straight away. Only the close button
 * brings the banner back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

public class ShopPanelController : MonoBehaviour {
    public Text premiumPriceText;
    public Text removeAdsPriceText;
    public Text buyHintsPriceText;
    public Button watchAdButton;
    public Text adStatusText;

    public Button premiumButton;
    public Button removeAdsButton;
    public Text premiumDescText;
    public Text removeAdsDescText;

    // Use this for initialization
    void Start () {
        UIManager.Instance.ShowCoinStat();

        // Prices are read only once the purchaser reports it is initialized. Otherwise all three
        // labels show "N/A" and no product metadata is touched.
        if (GameManager.Instance.GetComponent<Purchaser>().IsInitialized() == true) {
            Product premiumProduct = GameManager.Instance.GetComponent<Purchaser>().GetProduct(Purchaser.kProductIDPremium);
            string localizedPrice = premiumProduct.metadata.localizedPrice.ToString();
            string localizedCurrencySymbol = MiscUtil.GetCurrencySymbol(premiumProduct.metadata.isoCurrencyCode);
            // Each label is the currency symbol mapped from the ISO code, a space, then the
            // localized price as stored in the metadata.
            premiumPriceText.text = string.Format("{0} {1}", localizedCurrencySymbol, localizedPrice);

            Product removeAdsProduct = GameManager.Instance.GetComponent<Purchaser>().GetProduct(Purchaser.kProductIDRemoveAds);
            localizedPrice = removeAdsProduct.metadata.localizedPrice.ToString();
            localizedCurrencySymbol = MiscUtil.GetCurrencySymbol(removeAdsProduct.metadata.isoCurrencyCode);
            removeAdsPriceText.text = string.Format("{0} {1}", localizedCurrencySymbol, localizedPrice);

            Product buyHintsProduct = GameManager.Instance.GetComponent<Purchaser>().GetProduct(Purchaser.kProductIDBuyHints);
            localizedPrice = buyHintsProduct.metadata.localizedPrice.ToString();
            localizedCurrencySymbol = MiscUtil.GetCurrencySymbol(buyHintsProduct.metadata.isoCurrencyCode);
            buyHintsPriceText.text = string.Format("{0} {1}", localizedCurrencySymbol, localizedPrice);
        } else {
            premiumPriceText.text = "N/A";
            removeAdsPriceText.text = "N/A";
            buyHintsPriceText.text = "N/A";
        }

        // When no rewarded video is ready, the watch button is disabled and greyed, so
        // OnButtonWatchAd cannot fire. Otherwise the label shows how many hints a watched ad
        // grants.
        if (!GameManager.Instance.IsRewardedAdAvailable()) {
            watchAdButton.interactable = false;
            watchAdButton.GetComponent<RawImage>().color = Color.gray;

            adStatusText.text = "No Video Available!";
        } else {
            adStatusText.text = string.Format("+{0} Hints", GameManager.Instance.numRewardedHintsByWatchAd);
        }

        // premium status
        bool isPremium = PlayerPrefs.GetInt(Constants.PrefKeyIsPremium, 0) == 1 ? true : false;
        // Each flag counts as set only when the stored value is exactly 1; a missing key reads as
        // 0.
        bool isRemoveAds = PlayerPrefs.GetInt(Constants.PrefKeyIsRemoveAds, 0) == 1 ? true : false;
        // A bought product's button is disabled, greyed and labelled "Purchased". A product not
        // yet bought keeps its button as set up in the editor.
        if (isPremium == true) {
            premiumButton.interactable = !isPremium;
            premiumButton.GetComponent<RawImage>().color = Color.gray;
            premiumDescText.text = "Purchased";
        }
        if (isRemoveAds == true) {
            removeAdsButton.interactable = !isRemoveAds;
            removeAdsButton.GetComponent<RawImage>().color = Color.gray;
            removeAdsDescText.text = "Purchased";
        }

        // The banner stays hidden while the shop is open. Only OnButtonClose shows it again; the
        // buy and watch buttons leave it hidden.
        GameManager.Instance.HideAdmobBannerAd();
    }


    public void OnButtonBuyPremium() {
        // The shop closes right after the purchase request without waiting for a result. Success
        // comes back through the purchaser's events, which the level panel listens to.
        GameManager.Instance.GetComponent<Purchaser>().BuyProductID(Purchaser.kProductIDPremium);
        UIManager.Instance.CloseShop();

        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }

    public void OnButtonBuyRemoveAds() {
        GameManager.Instance.GetComponent<Purchaser>().BuyProductID(Purchaser.kProductIDRemoveAds);
        UIManager.Instance.CloseShop();

        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }

    public void OnButtonBuyHints() {
        GameManager.Instance.GetComponent<Purchaser>().BuyProductID(Purchaser.kProductIDBuyHints);
        UIManager.Instance.CloseShop();

        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }

    public void OnButtonWatchAd() {
        GameManager.Instance.ShowRewardedAd();
        UIManager.Instance.CloseShop();

        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }

    public void OnButtonClose() {
        UIManager.Instance.CloseShop();
        GameManager.Instance.ShowAdmobBannerAd();

        SoundManager.Instance.PlaySfx(SoundManager.Instance.buttonClickSound);
    }
}
