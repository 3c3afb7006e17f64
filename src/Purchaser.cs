/*
 * Registers every in-app product with Unity IAP under a cross-store ID plus App Store, Google Play
 * and Windows Store IDs, starts purchases, and applies their results to PlayerPrefs. Start calls
 * InitializePurchasing, which hands the catalog to UnityPurchasing.Initialize with this object as
 * listener. OnInitialized then stores the controller and extension provider in static fields, and
 * the buy, lookup and restore methods check those fields first. Purchases finish asynchronously in
 * ProcessPurchase, which picks the reward by product ID, saves it, raises the matching instance
 * event and reports an analytics transaction. Initialization and purchase failures are only
 * logged.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Cross-store IDs are used to register products and to match them in BuyProductID and
    /// ProcessPurchase. These fields are static but not readonly: a reassignment before
    /// InitializePurchasing changes what gets registered, and one made afterwards changes what
    /// ProcessPurchase compares against.
    /// </summary>
    public static string kProductIDPremium = "com.alvino.pushy.boxes.premium";
    public static string kProductIDRemoveAds = "com.alvino.pushy.boxes.remove_ads";
    public static string kProductIDBuyHints = "com.alvino.pushy.boxes.buy_hints";

    /// <summary>
    /// Each unlock has one field here and one in each of the three store groups below. Adding an
    /// unlock therefore needs a field in every group, an AddProduct call and a clause in
    /// ProcessPurchase's unlock condition. ProcessPurchase also uses these IDs directly as
    /// PlayerPrefs keys.
    /// </summary>
    public static string kProductIDUnlockAlienWoman = "unlock_alien_woman";
    public static string kProductIDUnlockMadBird = "unlock_mad_bird";
    public static string kProductIDUnlockBatBoy = "unlock_bat_boy";
    public static string kProductIDUnlockBear = "unlock_bear";
    public static string kProductIDUnlockBull = "unlock_bull";
    public static string kProductIDUnlockChicken = "unlock_chicken";
    public static string kProductIDUnlockCow = "unlock_cow";
    public static string kProductIDUnlockCrocodile = "unlock_crocodile";
    public static string kProductIDUnlockDeer = "unlock_deer";
    public static string kProductIDUnlockDog = "unlock_dog";
    public static string kProductIDUnlockDuck = "unlock_duck";
    public static string kProductIDUnlockElephant = "unlock_elephant";
    public static string kProductIDUnlockJumpyBird = "unlock_jumpy_bird";
    public static string kProductIDUnlockFox = "unlock_fox";
    public static string kProductIDUnlockFrog = "unlock_frog";
    public static string kProductIDUnlockGiraffe = "unlock_giraffe";
    public static string kProductIDUnlockHippo = "unlock_hippo";
    public static string kProductIDUnlockLion = "unlock_lion";
    public static string kProductIDUnlockMonkey = "unlock_monkey";
    public static string kProductIDUnlockPanda = "unlock_panda";
    public static string kProductIDUnlockPeaShooter = "unlock_pea_shooter";
    public static string kProductIDUnlockPig = "unlock_pig";
    public static string kProductIDUnlockRabbit = "unlock_rabbit";
    public static string kProductIDUnlockRaccoon = "unlock_raccoon";
    public static string kProductIDUnlockRooster = "unlock_rooster";
    public static string kProductIDUnlockSheep = "unlock_sheep";
    public static string kProductIDUnlockSunFlower = "unlock_sun_flower";
    public static string kProductIDUnlockSuperBoy = "unlock_super_boy";
    public static string kProductIDUnlockTiger = "unlock_tiger";
    public static string kProductIDUnlockZebra = "unlock_zebra";
    public static string kProductIDUnlockZombie = "unlock_zombie";
    public static string kProductIDUnlockFunkyBoy = "unlock_funky_boy";


    /// <summary>
    /// App Store IDs, paired with the cross-store IDs under AppleAppStore.Name. Unity IAP sends
    /// only the ID for the store the app is running on.
    /// </summary>
    private static string kProductNameApplePremium = "com.alvino.pushy.boxes.premium";
    private static string kProductNameAppleRemoveAds = "com.alvino.pushy.boxes.remove_ads";
    private static string kProductNameAppleBuyHints = "com.alvino.pushy.boxes.buy_hints";

    public static string kProductNameAppleUnlockAlienWoman = "ios_unlock_alien_woman";
    public static string kProductNameAppleUnlockMadBird = "ios_unlock_mad_bird";
    public static string kProductNameAppleUnlockBatBoy = "ios_unlock_bat_boy";
    public static string kProductNameAppleUnlockBear = "ios_unlock_bear";
    public static string kProductNameAppleUnlockBull = "ios_unlock_bull";
    public static string kProductNameAppleUnlockChicken = "ios_unlock_chicken";
    public static string kProductNameAppleUnlockCow = "ios_unlock_cow";
    public static string kProductNameAppleUnlockCrocodile = "ios_unlock_crocodile";
    public static string kProductNameAppleUnlockDeer = "ios_unlock_deer";
    public static string kProductNameAppleUnlockDog = "ios_unlock_dog";
    public static string kProductNameAppleUnlockDuck = "ios_unlock_duck";
    public static string kProductNameAppleUnlockElephant = "ios_unlock_elephant";
    public static string kProductNameAppleUnlockJumpyBird = "ios_unlock_jumpy_bird";
    public static string kProductNameAppleUnlockFox = "ios_unlock_fox";
    public static string kProductNameAppleUnlockFrog = "ios_unlock_frog";
    public static string kProductNameAppleUnlockGiraffe = "ios_unlock_giraffe";
    public static string kProductNameAppleUnlockHippo = "ios_unlock_hippo";
    public static string kProductNameAppleUnlockLion = "ios_unlock_lion";
    public static string kProductNameAppleUnlockMonkey = "ios_unlock_monkey";
    public static string kProductNameAppleUnlockPanda = "ios_unlock_panda";
    public static string kProductNameAppleUnlockPeaShooter = "ios_unlock_pea_shooter";
    public static string kProductNameAppleUnlockPig = "ios_unlock_pig";
    public static string kProductNameAppleUnlockRabbit = "ios_unlock_rabbit";
    public static string kProductNameAppleUnlockRaccoon = "ios_unlock_raccoon";
    public static string kProductNameAppleUnlockRooster = "ios_unlock_rooster";
    public static string kProductNameAppleUnlockSheep = "ios_unlock_sheep";
    public static string kProductNameAppleUnlockSunFlower = "ios_unlock_sun_flower";
    public static string kProductNameAppleUnlockSuperBoy = "ios_unlock_super_boy";
    public static string kProductNameAppleUnlockTiger = "ios_unlock_tiger";
    public static string kProductNameAppleUnlockZebra = "ios_unlock_zebra";
    public static string kProductNameAppleUnlockZombie = "ios_unlock_zombie";
    public static string kProductNameAppleUnlockFunkyBoy = "ios_unlock_funky_boy";


    /// <summary>
    /// Google Play IDs, paired under GooglePlay.Name in the same way as the App Store group.
    /// </summary>
    private static string kProductNameGooglePlayPremium = "com.alvino.pushyboxes.premium";
    private static string kProductNameGooglePlayRemoveAds = "com.alvino.pushyboxes.remove_ads";
    private static string kProductNameGooglePlayBuyHints = "com.alvino.pushyboxes.buy_hints";

    public static string kProductNameGooglePlayUnlockAlienWoman = "unlock_alien_woman";
    public static string kProductNameGooglePlayUnlockMadBird = "unlock_mad_bird";
    public static string kProductNameGooglePlayUnlockBatBoy = "unlock_bat_boy";
    public static string kProductNameGooglePlayUnlockBear = "unlock_bear";
    public static string kProductNameGooglePlayUnlockBull = "unlock_bull";
    public static string kProductNameGooglePlayUnlockChicken = "unlock_chicken";
    public static string kProductNameGooglePlayUnlockCow = "unlock_cow";
    public static string kProductNameGooglePlayUnlockCrocodile = "unlock_crocodile";
    public static string kProductNameGooglePlayUnlockDeer = "unlock_deer";
    public static string kProductNameGooglePlayUnlockDog = "unlock_dog";
    public static string kProductNameGooglePlayUnlockDuck = "unlock_duck";
    public static string kProductNameGooglePlayUnlockElephant = "unlock_elephant";
    public static string kProductNameGooglePlayUnlockJumpyBird = "unlock_jumpy_bird";
    public static string kProductNameGooglePlayUnlockFox = "unlock_fox";
    public static string kProductNameGooglePlayUnlockFrog = "unlock_frog";
    public static string kProductNameGooglePlayUnlockGiraffe = "unlock_giraffe";
    public static string kProductNameGooglePlayUnlockHippo = "unlock_hippo";
    public static string kProductNameGooglePlayUnlockLion = "unlock_lion";
    public static string kProductNameGooglePlayUnlockMonkey = "unlock_monkey";
    public static string kProductNameGooglePlayUnlockPanda = "unlock_panda";
    public static string kProductNameGooglePlayUnlockPeaShooter = "unlock_pea_shooter";
    public static string kProductNameGooglePlayUnlockPig = "unlock_pig";
    public static string kProductNameGooglePlayUnlockRabbit = "unlock_rabbit";
    public static string kProductNameGooglePlayUnlockRaccoon = "unlock_raccoon";
    public static string kProductNameGooglePlayUnlockRooster = "unlock_rooster";
    public static string kProductNameGooglePlayUnlockSheep = "unlock_sheep";
    public static string kProductNameGooglePlayUnlockSunFlower = "unlock_sun_flower";
    public static string kProductNameGooglePlayUnlockSuperBoy = "unlock_super_boy";
    public static string kProductNameGooglePlayUnlockTiger = "unlock_tiger";
    public static string kProductNameGooglePlayUnlockZebra = "unlock_zebra";
    public static string kProductNameGooglePlayUnlockZombie = "unlock_zombie";
    public static string kProductNameGooglePlayUnlockFunkyBoy = "unlock_funky_boy";


    /// <summary>
    /// Windows Store IDs, registered under WinRT.Name.
    /// </summary>
    private static string kProductNameWindowsStorePremium = "com.alvino.loopymazes.premium";
    private static string kProductNameWindowsStoreRemoveAds = "com.alvino.loopymazes.remove_ads";
    private static string kProductNameWindowsStoreBuyHints = "com.alvino.loopymazes.buy_hints";

    public static string kProductNameWindowsStoreUnlockAlienWoman = "com.alvino.loopymazes.unlock_alien_woman";
    public static string kProductNameWindowsStoreUnlockMadBird = "com.alvino.loopymazes.unlock_mad_bird";
    public static string kProductNameWindowsStoreUnlockBatBoy = "com.alvino.loopymazes.unlock_bat_boy";
    public static string kProductNameWindowsStoreUnlockBear = "com.alvino.loopymazes.unlock_bear";
    public static string kProductNameWindowsStoreUnlockBull = "com.alvino.loopymazes.unlock_bull";
    public static string kProductNameWindowsStoreUnlockChicken = "com.alvino.loopymazes.unlock_chicken";
    public static string kProductNameWindowsStoreUnlockCow = "com.alvino.loopymazes.unlock_cow";
    public static string kProductNameWindowsStoreUnlockCrocodile = "com.alvino.loopymazes.unlock_crocodile";
    public static string kProductNameWindowsStoreUnlockDeer = "com.alvino.loopymazes.unlock_deer";
    public static string kProductNameWindowsStoreUnlockDog = "com.alvino.loopymazes.unlock_dog";
    public static string kProductNameWindowsStoreUnlockDuck = "com.alvino.loopymazes.unlock_duck";
    public static string kProductNameWindowsStoreUnlockElephant = "com.alvino.loopymazes.unlock_elephant";
    public static string kProductNameWindowsStoreUnlockJumpyBird = "com.alvino.loopymazes.unlock_jumpy_bird";
    public static string kProductNameWindowsStoreUnlockFox = "com.alvino.loopymazes.unlock_fox";
    public static string kProductNameWindowsStoreUnlockFrog = "com.alvino.loopymazes.unlock_frog";
    public static string kProductNameWindowsStoreUnlockGiraffe = "com.alvino.loopymazes.unlock_giraffe";
    public static string kProductNameWindowsStoreUnlockHippo = "com.alvino.loopymazes.unlock_hippo";
    public static string kProductNameWindowsStoreUnlockLion = "com.alvino.loopymazes.unlock_lion";
    public static string kProductNameWindowsStoreUnlockMonkey = "com.alvino.loopymazes.unlock_monkey";
    public static string kProductNameWindowsStoreUnlockPanda = "com.alvino.loopymazes.unlock_panda";
    public static string kProductNameWindowsStoreUnlockPeaShooter = "com.alvino.loopymazes.unlock_pea_shooter";
    public static string kProductNameWindowsStoreUnlockPig = "com.alvino.loopymazes.unlock_pig";
    public static string kProductNameWindowsStoreUnlockRabbit = "com.alvino.loopymazes.unlock_rabbit";
    public static string kProductNameWindowsStoreUnlockRaccoon = "com.alvino.loopymazes.unlock_raccoon";
    public static string kProductNameWindowsStoreUnlockRooster = "com.alvino.loopymazes.unlock_rooster";
    public static string kProductNameWindowsStoreUnlockSheep = "com.alvino.loopymazes.unlock_sheep";
    public static string kProductNameWindowsStoreUnlockSunFlower = "com.alvino.loopymazes.unlock_sun_flower";
    public static string kProductNameWindowsStoreUnlockSuperBoy = "com.alvino.loopymazes.unlock_super_boy";
    public static string kProductNameWindowsStoreUnlockTiger = "com.alvino.loopymazes.unlock_tiger";
    public static string kProductNameWindowsStoreUnlockZebra = "com.alvino.loopymazes.unlock_zebra";
    public static string kProductNameWindowsStoreUnlockZombie = "com.alvino.loopymazes.unlock_zombie";
    public static string kProductNameWindowsStoreUnlockFunkyBoy = "com.alvino.loopymazes.unlock_funky_boy";

    /// <summary>
    /// Static, so every Purchaser instance shares it, and it stays set after the instance that
    /// received it is destroyed. Only OnInitialized assigns it.
    /// </summary>
    private static IStoreController m_StoreController;
    /// <summary>
    /// Only RestorePurchases reads this, to fetch the Apple extension.
    /// </summary>
    private static IExtensionProvider m_StoreExtensionProvider;


    /// <summary>
    /// Each delegate/event pair below is raised from a Unity IAP callback on the instance passed to
    /// UnityPurchasing.Initialize. Unlike the static store fields, the events belong to each
    /// instance, so subscribers on any other Purchaser are never notified.
    /// </summary>
    public delegate void IAPInitialized();

    /// <summary>
    /// Raised after the controller is stored, so handlers can call GetProduct or BuyProductID right
    /// away.
    /// </summary>
    public event IAPInitialized OnIAPInitialized;

    public delegate void IAPPurchasedPremiumSuccessfully();

    /// <summary>
    /// Raised after the premium flag has been saved.
    /// </summary>
    public event IAPPurchasedPremiumSuccessfully OnIAPPurchasedPremiumSuccessfully;

    public delegate void IAPPurchasedBuyHintsSuccessfully();

    /// <summary>
    /// Raised after the new hint count has been saved.
    /// </summary>
    public event IAPPurchasedBuyHintsSuccessfully OnIAPPurchasedBuyHintsSuccessfully;

    public delegate void IAPPurchasedRemoveAdsSuccessfully();

    public event IAPPurchasedRemoveAdsSuccessfully OnIAPPurchasedRemoveAdsSuccessfully;

    public delegate void IAPPurchasedUnlockSuccessfully(string playerId);

    /// <summary>
    /// The string handed to handlers is the cross-store product ID of the unlock that was bought.
    /// </summary>
    public event IAPPurchasedUnlockSuccessfully OnIAPPurchasedUnlockSuccessfully;

    /// <summary>
    /// Once any instance has received OnInitialized, the static controller is set and later
    /// instances skip initialization.
    /// </summary>
    void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Builds the catalog and starts asynchronous initialization. It returns at once, and the
    /// outcome arrives later in OnInitialized or OnInitializeFailed.
    /// </summary>
    public void InitializePurchasing()
    {
        // Returns early once OnInitialized has stored both the controller and the provider.
        if (IsInitialized())
        {
            return;
        }

        // StandardPurchasingModule supplies the store implementation for the platform the app runs
        // on.
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // AddProduct pairs one cross-store ID with a per-store ID keyed by store name.
        // NonConsumable marks a one-time purchase that the store keeps as owned.
        builder.AddProduct(kProductIDPremium, ProductType.NonConsumable, new IDs
        {
            { kProductNameApplePremium, AppleAppStore.Name },
            { kProductNameGooglePlayPremium, GooglePlay.Name },
            { kProductNameWindowsStorePremium, WinRT.Name }
        });
        builder.AddProduct(kProductIDRemoveAds, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleRemoveAds, AppleAppStore.Name },
            { kProductNameGooglePlayRemoveAds, GooglePlay.Name },
            { kProductNameWindowsStoreRemoveAds, WinRT.Name }
        });
        // The only Consumable product, so it can be bought again and again, and each purchase
        // reaches ProcessPurchase.
        builder.AddProduct(kProductIDBuyHints, ProductType.Consumable, new IDs
        {
            { kProductNameAppleBuyHints, AppleAppStore.Name },
            { kProductNameGooglePlayBuyHints, GooglePlay.Name },
            { kProductNameWindowsStoreBuyHints, WinRT.Name }
        });
        // From here on, every product is a NonConsumable unlock, registered in the same order as
        // the field groups.
        builder.AddProduct(kProductIDUnlockAlienWoman, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockAlienWoman, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockAlienWoman, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockAlienWoman, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockMadBird, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockMadBird, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockMadBird, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockMadBird, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockBatBoy, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockBatBoy, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockBatBoy, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockBatBoy, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockBear, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockBear, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockBear, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockBear, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockBull, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockBull, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockBull, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockBull, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockChicken, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockChicken, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockChicken, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockChicken, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockCow, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockCow, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockCow, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockCow, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockCrocodile, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockCrocodile, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockCrocodile, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockCrocodile, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockDeer, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockDeer, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockDeer, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockDeer, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockDog, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockDog, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockDog, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockDog, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockDuck, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockDuck, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockDuck, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockDuck, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockElephant, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockElephant, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockElephant, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockElephant, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockJumpyBird, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockJumpyBird, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockJumpyBird, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockJumpyBird, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockFox, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockFox, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockFox, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockFox, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockFrog, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockFrog, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockFrog, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockFrog, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockGiraffe, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockGiraffe, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockGiraffe, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockGiraffe, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockHippo, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockHippo, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockHippo, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockHippo, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockLion, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockLion, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockLion, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockLion, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockMonkey, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockMonkey, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockMonkey, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockMonkey, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockPanda, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockPanda, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockPanda, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockPanda, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockPeaShooter, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockPeaShooter, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockPeaShooter, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockPeaShooter, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockPig, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockPig, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockPig, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockPig, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockRabbit, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockRabbit, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockRabbit, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockRabbit, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockRaccoon, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockRaccoon, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockRaccoon, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockRaccoon, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockRooster, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockRooster, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockRooster, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockRooster, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockSheep, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockSheep, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockSheep, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockSheep, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockSunFlower, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockSunFlower, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockSunFlower, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockSunFlower, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockSuperBoy, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockSuperBoy, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockSuperBoy, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockSuperBoy, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockTiger, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockTiger, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockTiger, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockTiger, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockZebra, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockZebra, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockZebra, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockZebra, WinRT.Name }
        });
        builder.AddProduct(kProductIDUnlockZombie, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockZombie, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockZombie, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockZombie, WinRT.Name }
        });
        // Last registration. An unlock left out of this list is unknown to the store, so
        // BuyProductID logs it as not found.
        builder.AddProduct(kProductIDUnlockFunkyBoy, ProductType.NonConsumable, new IDs
        {
            { kProductNameAppleUnlockFunkyBoy, AppleAppStore.Name },
            { kProductNameGooglePlayUnlockFunkyBoy, GooglePlay.Name },
            { kProductNameWindowsStoreUnlockFunkyBoy, WinRT.Name }
        });

        // Passing this makes the instance the IStoreListener, so all four callbacks below arrive
        // on it. The call has to follow every AddProduct because it hands the finished builder to
        // Unity IAP.
        UnityPurchasing.Initialize(this, builder);
    }

    public bool IsInitialized()
    {
        // Needs both fields. After OnInitializeFailed both stay null, so every caller keeps taking
        // its not-initialized branch.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// These wrappers return nothing useful. The result arrives in ProcessPurchase or
    /// OnPurchaseFailed.
    /// </summary>
    public void BuyPremium()
    {
        BuyProductID(kProductIDPremium);
    }

    public void BuyRemoveAds()
    {
        BuyProductID(kProductIDRemoveAds);
    }

    /// <summary>
    /// ProcessPurchase adds 100 to the stored hint count for each purchase of this product.
    /// </summary>
    public void Buy1000Hints()
    {
        BuyProductID(kProductIDBuyHints);
    }

    /// <summary>
    /// Starts a purchase for a registered cross-store ID. When the store is not ready, the product
    /// is missing, or the product is unavailable, it only logs, so callers learn nothing from the
    /// return.
    /// </summary>
    public void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                // Looks up the product registered in InitializePurchasing and yields null when
                // none matches.
                Product product = m_StoreController.products.WithID(productId);

                // A missing product and one the store marks unavailable both end in the log
                // branch, and no event is raised.
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // Asynchronous: success arrives in ProcessPurchase and failure or cancellation
                    // in OnPurchaseFailed, usually on a later frame.
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            // Any exception from the store calls is logged and swallowed here, so it never reaches
            // the caller.
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    /// <summary>
    /// Returns the registered product so callers can read its details. The result is null when the
    /// store is not initialized, the ID is unknown, the product is unavailable, or an exception
    /// occurs, so callers must check for null.
    /// </summary>
    public Product GetProduct(string productId)
    {
        // If Purchasing has been initialized ...
        try
        {
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);

                // Uses the same availability filter as BuyProductID, so a registered but
                // unavailable product also returns null.
                if (product != null && product.availableToPurchase)
                {
                    return product;
                }
                else
                {
                    Debug.Log("GetProductPrice: FAIL. Either is not found or is not available for purchase");
                    return null;
                }
            }
            else
            {
                Debug.Log("GetProductPrice FAIL. Not initialized.");
                return null;
            }
        }
        catch (Exception e)
        {
            Debug.Log("GetProductPrice: FAIL. Exception during purchase. " + e);
            return null;
        }
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google.
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // Before OnInitialized has run, nothing is restored and no callback follows.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // Only the iOS and macOS players reach this branch.
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var appleKitExtensions = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            appleKitExtensions.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            // Every other runtime platform, including the editor, only logs here.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    /// <summary>
    /// Called by Unity IAP when initialization succeeds. Storing both objects makes IsInitialized
    /// true for every instance, and it happens before the event so handlers can buy or query at
    /// once.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        // The null check skips raising when nobody has subscribed; invoking an event with no
        // subscribers would throw NullReferenceException.
        if (OnIAPInitialized != null)
        {
            OnIAPInitialized();
        }
    }

    /// <summary>
    /// Only logs. The static fields stay null, OnIAPInitialized is never raised, and later buy,
    /// query and restore calls take their not-initialized branches.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Called once for each successful purchase. It picks the reward by comparing the product's
    /// cross-store ID with the fields using ordinal comparison, so case and spelling must match
    /// exactly. Each branch logs, saves the reward to PlayerPrefs, raises its event and reports
    /// analytics, and every path returns Complete.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (String.Equals(args.purchasedProduct.definition.id, kProductIDPremium, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            // The flag is written and saved before the event is raised, so handlers that read
            // PlayerPrefs already see 1.
            PlayerPrefs.SetInt(Constants.PrefKeyIsPremium, 1);
            // Save writes the preferences to storage now rather than only when the application
            // quits.
            PlayerPrefs.Save();

            if (OnIAPPurchasedPremiumSuccessfully != null)
            {
                OnIAPPurchasedPremiumSuccessfully();
            }

            // Reports a fixed amount in USD, not the price the store charged in the buyer's
            // currency.
            UnityEngine.Analytics.Analytics.Transaction(kProductIDPremium, 1.99m, "USD");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDRemoveAds, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            // Same order as the premium branch: write, save, then raise the event.
            PlayerPrefs.SetInt(Constants.PrefKeyIsRemoveAds, 1);
            PlayerPrefs.Save();

            if (OnIAPPurchasedRemoveAdsSuccessfully != null)
            {
                OnIAPPurchasedRemoveAdsSuccessfully();
            }

            UnityEngine.Analytics.Analytics.Transaction(kProductIDRemoveAds, 0.99m, "USD");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDBuyHints, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            // When the key is absent, the count starts from the GameManager default. For example,
            // a default of 3 becomes 103 after one purchase and 203 after a second.
            int currNumHints = PlayerPrefs.GetInt(Constants.PrefKeyCurrentNumHints,
                GameManager.Instance.numRewardedHintsByDefault);
            currNumHints += 100;
            // Overwrites the stored count with the increased value, so hints spent elsewhere must
            // already be saved under the same key for the sum to be right.
            PlayerPrefs.SetInt(Constants.PrefKeyCurrentNumHints, currNumHints);
            PlayerPrefs.Save();

            if (OnIAPPurchasedBuyHintsSuccessfully != null)
            {
                OnIAPPurchasedBuyHintsSuccessfully();
            }

            UnityEngine.Analytics.Analytics.Transaction(kProductIDBuyHints, 0.99m, "USD");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockAlienWoman, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockMadBird, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockBatBoy, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockBear, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockBull, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockChicken, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockCow, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockCrocodile, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockDeer, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockDog, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockDuck, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockElephant, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockJumpyBird, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockFox, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockFrog, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockGiraffe, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockHippo, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockLion, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockMonkey, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockPanda, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockPeaShooter, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockPig, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockRabbit, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockRaccoon, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockRooster, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockSheep, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockSunFlower, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockSuperBoy, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockTiger, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockZebra, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockZombie, StringComparison.Ordinal) ||
            String.Equals(args.purchasedProduct.definition.id, kProductIDUnlockFunkyBoy, StringComparison.Ordinal))
        {

            // All unlock IDs share this branch, so only the product ID itself tells which unlock
            // was bought.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            // Handlers run before the PlayerPrefs flag below is written, so a handler that reads
            // PlayerPrefs under this ID still sees the earlier value.
            if (OnIAPPurchasedUnlockSuccessfully != null)
            {
                OnIAPPurchasedUnlockSuccessfully(args.purchasedProduct.definition.id);
            }

            // The key is the cross-store product ID: buying "unlock_bear" stores 1 under
            // "unlock_bear". Code checking ownership must read that same key.
            PlayerPrefs.SetInt(args.purchasedProduct.definition.id, 1);
            PlayerPrefs.Save();

            // Every unlock is reported with the same fixed amount.
            UnityEngine.Analytics.Analytics.Transaction(args.purchasedProduct.definition.id, 0.99m, "USD");
        }
        else
        {
            // An unknown ID grants nothing, but execution still falls through to return Complete.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Complete tells Unity IAP the purchase is finished, so it is not delivered to
        // ProcessPurchase again.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Called when a purchase fails, for example on cancellation or a payment error. It only logs
    /// the store-specific ID and reason, so no event reaches subscribers.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
