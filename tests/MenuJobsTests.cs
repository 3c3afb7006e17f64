/*
 * Drives the game through text commands via GameRun. Each test starts a fresh run, clicks buttons
 * by name, waits simulated seconds and reads the "show" dump of panels, texts and buttons. It then
 * checks the printed text and the PlayerPrefs values the menus saved. Pref returns -1 for a key
 * never written, so -1 means an action stored nothing. Purchases succeed only through Pay, which
 * hands Purchaser a purchase event directly; the store buttons print a decline. Two tests call
 * Game.Start again without GameRun.Start, so the new run reads the same saved data.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// Pick character, the unlock panel, shop, options, polaroid and leaderboard, pause and tutorial panels and purchases
// through the host's scenes. Only a test pays: it calls Purchaser's ProcessPurchase as a paying store would.
public class MenuJobsTests
{
    static GameManager GM => GameManager.Instance;
    /// <summary>
    /// The -1 default tells an unwritten key apart from the 0 and 1 the game stores.
    /// </summary>
    static int Pref(string key) => PlayerPrefs.GetInt(key, -1);

    static string Pay(string productId)
    {
        // Pay calls ProcessPurchase on the Purchaser component of GameManager's object. The
        // following one-second wait lets the panel opened by the grant appear before "show".
        GM.GetComponent<Purchaser>().ProcessPurchase(new PurchaseEventArgs(new Product(productId)));
        return GameRun.Do("wait 1", "show");
    }

    [Fact]
    public void PickCharacterSelectsUnlockedOnesLeavesLockedOnesToTheStoreSharesAndOpensThePrize()
    {
        GameRun.Start();
        // Screen 3 of the character list shows the locked Chicken with its store price and buy
        // button.
        string screen = GameRun.Do("click OnButtonCharactersList", "click GoToScreen 3", "show");
        Assert.Contains("NameText: Chicken", screen);
        Assert.Contains("PriceText: XXX 0", screen);
        Assert.Contains("buttons: BuyButton, WinPrizeButton", screen);
        // The store declines the purchase, so the unlock pref stays unwritten.
        Assert.Contains("purchase of unlock_chicken declined", GameRun.Do("click CharacterListItem#4.OnBuyButton"));
        Assert.Equal(-1, Pref(Purchaser.kProductIDUnlockChicken));

        screen = GameRun.Do("click GoToScreen 2", "show");
        Assert.Contains("NameText: Bear", screen);
        Assert.Contains("buttons: SelectButton, ShareButton, WinPrizeButton", screen);
        // The click name and the saved index differ: list item #3 is Bear, saved as index 2.
        screen = GameRun.Do("click CharacterListItem#3.OnSelectButton", "wait 1", "show");
        Assert.Contains("panels: SokobanChallengePanel\n", screen);
        Assert.Contains("player: Bear", screen);
        Assert.Equal(2, Pref(Constants.PrefKeyCharacterIndex));

        // Sharing from screen 1 also selects that character, Alien Woman, stored as index 1.
        string shared = GameRun.Do("click OnButtonCharactersList", "click GoToScreen 1", "click OnButtonShare", "wait 3");
        Assert.Contains("would share text \"Alien Woman in #pushyboxes!\"", shared);
        Assert.Equal(1, Pref(Constants.PrefKeyCharacterIndex));

        screen = GameRun.Do("click OnButtonCharactersList", "click OnButtonWinPrize", "show");
        Assert.Contains("panels: SokobanChallengePanel > WinPrizePanel", screen);
    }

    [Fact]
    public void ThePlayerIsTheChosenCharacterOrARandomUnlockedOne()
    {
        GameRun.Start();
        PlayerPrefs.SetInt(Purchaser.kProductIDUnlockZombie, 1);
        // Both index 0 and index 9 are expected to give a random pick. Forty draws should cover
        // every unlocked character: Alien Woman and Bear by default, plus Zombie through its pref.
        foreach (int index in new[] { 0, 9 })
        {
            PlayerPrefs.SetInt(Constants.PrefKeyCharacterIndex, index);
            var picked = Enumerable.Range(0, 40).Select(_ => GM.GetPlayerPrefab().name).Distinct().OrderBy(n => n);
            Assert.Equal(new[] { "Alien Woman", "Bear", "Zombie" }, picked);
        }
        PlayerPrefs.SetInt(Constants.PrefKeyCharacterIndex, 4);
        // Index 4 names one fixed character, Sun Flower.
        Assert.Equal("Sun Flower", GM.GetPlayerPrefab().name);
    }

    [Fact]
    public void TheUnlockPanelSaysNewOnlyForACharacterNotUnlockedBeforeAndShareOrSelectKeepsIt()
    {
        GameRun.Start();
        // Showing the panel for index 3 unlocks Chicken, which is list item #4 on the character
        // list.
        UIManager.Instance.ShowUnlockCharacter(3);
        string screen = GameRun.Do("wait 1", "show");
        Assert.Contains("CharacterName: Chicken", screen);
        Assert.Contains("NewText: NEW", screen);
        Assert.Equal(1, Pref(Purchaser.kProductIDUnlockChicken));
        GameRun.Do("click OnButtonShare", "click OnButtonClose");
        Assert.Equal(3, Pref(Constants.PrefKeyCharacterIndex));

        // On the second pass, index 3 is no longer new and index 2 was never locked, so neither
        // shows NEW. Selecting on each pass leaves index 2 saved.
        foreach (int index in new[] { 3, 2 })   // unlocked before; unlocked by default
        {
            UIManager.Instance.ShowUnlockCharacter(index);
            Assert.DoesNotContain("NewText", GameRun.Do("wait 1", "show"));
            GameRun.Do("click OnButtonSelect", "click OnButtonClose");
        }
        Assert.Equal(2, Pref(Constants.PrefKeyCharacterIndex));
        // One arrow key is one move, so the move count reads 1.
        screen = GameRun.Do("key DownArrow", "show");   // closing it goes on playing, as the chosen one
        Assert.Contains("panels: SokobanChallengePanel\n", screen);
        Assert.Contains("NumMovesText: 1", screen);
        Assert.Contains("player: Bear", screen);
    }

    [Fact]
    public void ShopShowsStorePricesGivesHintsForAnAdAndItsPurchasesAreAnsweredUnpaid()
    {
        GameRun.Start();
        string screen = GameRun.Do("click OnButtonShop", "show");
        Assert.Contains("PremiumPriceText: XXX 0", screen);
        Assert.Contains("RemoveAdsPriceText: XXX 0", screen);
        Assert.Contains("BuyHintsPriceText: XXX 0", screen);
        Assert.Contains("AdStatusText: +5 Hints", screen);
        Assert.Contains("coins: 0", screen);

        screen = GameRun.Do("click OnButtonWatchAd", "show");
        Assert.Contains("panels: SokobanChallengePanel > ThankYouPurchasingPanel", screen);
        Assert.Contains("MessageText: 5 hints has been added into your bank!", screen);
        // 55 is a starting bank of 50 plus the ad's 5.
        Assert.Equal(55, Pref(Constants.PrefKeyCurrentNumHints));
        GameRun.Do("click OnButtonClaimPurchase");

        foreach (string buy in new[] { "OnButtonBuyPremium", "OnButtonBuyRemoveAds", "OnButtonBuyHints" })
        {
            Assert.Contains("declined (no paying store)", GameRun.Do("click OnButtonShop", "click " + buy));
        }
        // After three declines the bank is still 55 and neither flag pref was written, so a
        // declined purchase grants nothing.
        Assert.Contains("HintStatusText: 55", GameRun.Do("show"));
        Assert.Equal(-1, Pref(Constants.PrefKeyIsPremium));
        Assert.Equal(-1, Pref(Constants.PrefKeyIsRemoveAds));
    }

    [Fact]
    public void OptionsAreSavedAndAppliedAndTheirButtonsAnswer()
    {
        GameRun.Start();
        var sound = SoundManager.Instance;
        Assert.True(sound.musicSource.isPlaying);
        // Each toggle flips its default. Music off stops the music source, shadows off stores 0,
        // and battery saving sets vSyncCount to 2.
        string screen = GameRun.Do("click OnButtonOptions", "click MusicToggle", "click SoundToggle", "click BatterySavingToggle", "click ShadowToggle", "show");
        Assert.Contains("MusicToggle: off", screen);
        Assert.Contains("SoundToggle: off", screen);
        Assert.Contains("BatterySavingToggle: on", screen);
        Assert.Contains("ShadowToggle: off", screen);
        Assert.False(sound.musicSource.isPlaying);
        Assert.Equal(0, Pref(Constants.PrefKeyShadow));
        Assert.Equal(2, QualitySettings.vSyncCount);

        Assert.Contains("VersionText: Version " + Application.version, GameRun.Do("click OnButtonCredits", "show"));
        Assert.Contains("HelpText:", GameRun.Do("click CreditsPanelController.OnButtonClose", "click OnButtonHelp", "show"));
        string said = GameRun.Do("click HelpPanelController.OnButtonClose", "click OnButtonRate", "click OnButtonRestorePurchases",
            "click OnButtonLeaderboard", "click OnButtonPrivacyPolicy", "click OnButtonRemoveAds", "click OnButtonCloseOptions");
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.pushyboxes", said);
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform", said);
        Assert.Contains("PlayGameServices: leaderboard", said);
        Assert.Contains("privacy_policy.html", said);
        Assert.Contains("remove_ads declined (no paying store)", said);

        // Without GameRun.Start the data path and prefs stay, so this run must read the options
        // back. Music stays off until it is toggled on again, which restarts the source.
        Game.Start();   // the next run with the saved options
        GameRun.Do("wait 6");
        Assert.False(SoundManager.Instance.musicSource.isPlaying);
        screen = GameRun.Do("click OnButtonOptions", "click MusicToggle", "click ShadowToggle", "show");
        Assert.Contains("MusicToggle: on", screen);
        Assert.Contains("SoundToggle: off", screen);
        Assert.True(SoundManager.Instance.musicSource.isPlaying);
        Assert.Equal(1, Pref(Constants.PrefKeyShadow));
    }

    // Plays on (key N) up to max levels until rain or snow falls.
    static bool NextLevelsShowWeather(int max)
    {
        // Returns at the first level whose dump contains "weather:", after up to max "N" keys.
        for (int i = 0; i < max; i++)
        {
            if (GameRun.Do("key N", "show").Contains("weather:")) return true;
        }
        return false;
    }

    [Fact]
    public void WeatherEffectsOffStopRainAndSnowNowAndOnLaterLevelsAndAreReadBackNextRun()
    {
        GameRun.Start();
        // Weather is expected within 30 levels with default options. With the toggle off, the next
        // 10 levels must show none.
        Assert.True(NextLevelsShowWeather(30));
        string screen = GameRun.Do("click OnButtonOptions", "click WeatherEffectsToggle", "show");
        Assert.Contains("WeatherEffectsToggle: off", screen);
        Assert.DoesNotContain("weather:", screen);
        GameRun.Do("click OnButtonCloseOptions");
        Assert.False(NextLevelsShowWeather(10));

        Game.Start();   // the next run with the saved options
        GameRun.Do("wait 6");
        Assert.Contains("WeatherEffectsToggle: off", GameRun.Do("click OnButtonOptions", "show"));
        GameRun.Do("click WeatherEffectsToggle", "click OnButtonCloseOptions");
        Assert.True(NextLevelsShowWeather(30));
    }

    [Fact]
    public void PolaroidSharesAPictureAndTheLeaderboardOpens()
    {
        GameRun.Start();
        string screen = GameRun.Do("click OnButtonShare", "wait 1", "show");
        Assert.Contains("panels: SokobanChallengePanel > PolaroidPanel", screen);
        Assert.Contains("PolaroidImage: picture", screen);
        GameRun.Do("click OnButtonClose");

        // After the stored solution is played, eight seconds pass before the won-level share
        // button is clicked.
        GameRun.Solve();
        screen = GameRun.Do("wait 8", "click OnButtonWonShare", "show");
        Assert.Contains("panels: SokobanChallengePanel > PolaroidPanel", screen);
        string shared = GameRun.Do("click PolaroidSharePanelController.OnButtonShare", "show");
        // The share names the level, a PNG file and the store link, then the polaroid panel
        // closes.
        Assert.Contains("NativeShare: would share text \"Level ", shared);
        Assert.Contains(".png, url https://play.google.com", shared);
        Assert.Contains("panels: SokobanChallengePanel\n", shared);
        Assert.Contains("leaderboard \"YOUR_SHOW_LEADERBOARD_ID\"", GameRun.Do("click OnButtonOptions", "click OnButtonLeaderboard"));
    }

    [Fact]
    public void TutorialPanelLeadsToTheMenusAndItsCloseShowsThePauseButtonThatPauses()
    {
        GameRun.Start();
        string screen = GameRun.Do("click ShowTutorial", "show");
        Assert.Contains("panels: SokobanChallengePanel > TutorialPanel", screen);
        // The tutorial status is a time in minutes and seconds.
        Assert.Matches("StatusText: \\d+m \\d+s", screen);
        // A panel opened from the tutorial stacks above it, shown as "> TutorialPanel > ..." in
        // the panels line.
        Assert.Contains("> PickCharacterPanel", GameRun.Do("click OnButtonPickCharacter", "show"));
        Assert.Contains("> TutorialPanel > OptionsPanel", GameRun.Do("click PickCharacterPanelController.OnButtonClose", "click OnButtonOptions", "show"));
        Assert.Contains("> TutorialPanel > ChallengesListPanel", GameRun.Do("click OnButtonCloseOptions", "click OnButtonChallengesList", "show"));

        GameRun.Do("click CloseChallengesList", "click CloseTutorial");
        // Closing the tutorial shows the pause button. Pausing turns on the Grayscale effect on
        // the main camera, and OnTapToResume leaves only the challenge panel.
        Assert.True(UIManager.Instance.pauseButton.gameObject.activeSelf);
        Assert.Contains("panels: SokobanChallengePanel > PausePanel", GameRun.Do("click ShowPause", "show"));
        Assert.True(Camera.main.GetComponent<UnityStandardAssets.ImageEffects.Grayscale>().enabled);
        Assert.Contains("> PausePanel > OptionsPanel", GameRun.Do("click OnButtonOptions", "show"));
        Assert.Contains("panels: SokobanChallengePanel\n", GameRun.Do("click OnButtonCloseOptions", "click OnTapToResume", "show"));
    }

    [Fact]
    public void APayingStoreGrantsACharacterPremiumNoAdsAndHintsWithTheirPanels()
    {
        GameRun.Start();
        GameRun.Do("click OnButtonCharactersList");
        string screen = Pay(Purchaser.kProductIDUnlockChicken);
        Assert.Contains("panels: SokobanChallengePanel > UnlockCharacterPanel", screen);
        Assert.Contains("CharacterName: Chicken", screen);
        Assert.Equal(1, Pref(Purchaser.kProductIDUnlockChicken));
        screen = GameRun.Do("click OnButtonClose", "click OnButtonCharactersList", "click GoToScreen 3", "show");
        // Once Chicken is paid for, its list item offers only SelectButton.
        Assert.Contains("buttons: SelectButton", screen);
        Assert.Contains("player: Chicken", GameRun.Do("click CharacterListItem#4.OnSelectButton", "wait 1", "show"));

        screen = Pay(Purchaser.kProductIDPremium);
        Assert.Contains("panels: SokobanChallengePanel > ThankYouPurchasingPanel", screen);
        Assert.Contains("unlimited hints", screen);
        Assert.Equal(1, Pref(Constants.PrefKeyIsPremium));
        // Premium removes the hint counter from the dump.
        Assert.DoesNotContain("HintStatusText", GameRun.Do("click OnButtonClaimPurchase", "show"));

        Assert.Contains("All ads are now permanently removed!", Pay(Purchaser.kProductIDRemoveAds));
        Assert.Equal(1, Pref(Constants.PrefKeyIsRemoveAds));
        GameRun.Do("click OnButtonClaimPurchase");
        Assert.Contains("More 100 hints have been added", Pay(Purchaser.kProductIDBuyHints));
        // 150 is the starting 50 plus the 100 bought.
        Assert.Equal(150, Pref(Constants.PrefKeyCurrentNumHints));

        screen = GameRun.Do("click OnButtonClaimPurchase", "click OnButtonShop", "show");
        // The shop disables the premium and no-ads buttons once each has been bought.
        Assert.Contains("PremiumButton (disabled)", screen);
        Assert.Contains("PremiumDescText: Purchased", screen);
        Assert.Contains("RemoveAdsButton (disabled)", screen);
        Assert.Contains("RemoveAdsDescText: Purchased", screen);
    }
}
