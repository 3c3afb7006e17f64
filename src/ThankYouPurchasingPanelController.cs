/*
 * Sets the thank-you text for a finished purchase by comparing the product id, as an exact ordinal
 * match, with the purchaser's three ids. An unknown id leaves the earlier text unchanged.
 * SetThankYouMessage takes any text instead. Claiming closes the panel and keeps the banner
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class ThankYouPurchasingPanelController : MonoBehaviour {
    public Text messageText;

    public void SetThankYouMessageForPurchasedProduct(string productId) {
        if (string.Equals(productId, Purchaser.kProductIDPremium, System.StringComparison.Ordinal)) {
            messageText.text = "Thank you for purchasing!\n\nYou now have unlimited hints and\nall ads have been removed!";
        } else if (string.Equals(productId, Purchaser.kProductIDRemoveAds, System.StringComparison.Ordinal)) {
            messageText.text = "Thank you for purchasing!\n\nAll ads are now permanently removed!";
        } else if (string.Equals(productId, Purchaser.kProductIDBuyHints, System.StringComparison.Ordinal)) {
            messageText.text = "Thank you for purchasing!\n\nMore 100 hints have been added into your bank!";
        }
    }

    public void SetThankYouMessage(string message) {
        messageText.text = message;
    }

    public void OnButtonClaimPurchase() {
        UIManager.Instance.CloseThankYouPurchasing();
        GameManager.Instance.HideAdmobBannerAd();
    }
}
