/*
 * Runs the game as a singleton. At start it loads saved coins, best score and the finished-levels
 * collection, then opens the latest finished level as a Sokoban map. It reacts to swipe, key,
 * next-game and unlock events from EventManager. It also picks the player prefab from saved
 * choices and shows the game-over panels after DOTween delays, saving the best score. Unity Ads
 * interstitials and rewarded videos (a finished video adds hints) and a Google Mobile Ads banner
 * are handled here; the interstitial and banner are skipped for premium or ad-free players. Update
 * maps several keys to shortcuts such as next level, random level and unlocking a character.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Linq;
using System.Collections.Generic;

public class GameManager : Singleton<GameManager>
{
	public int numCoinsToWinPrize = 100;
    public int numCoinsRewardedForWatchAd = 10;
    public int numCoinsToUnlockNextSokobanChallenge = 100;
    public int numGameOverToShowInterstitialAd = 1;
    public int numRewardedHintsByDefault = 50;
    public int numRewardedHintsByWatchAd = 5;
    public int numRewardedHintsByWaiting = 10;
    [HideInInspector] public int allTimeReplayCount = 0;
    [HideInInspector] public int sessionReplayCount = 0;
    [HideInInspector] public int score = 0;
    [HideInInspector] public int bestScore = 0;
    [HideInInspector] public int numMazesFinished = 0;
    [HideInInspector] public int numCoins = 0;
    [HideInInspector] public int mapDotsCollected = 0;
    [HideInInspector] public int mapDotsTotal = 1;
    [HideInInspector] public bool isGameOver = false;
    [HideInInspector] public bool isPaused = false;
    [HideInInspector] public bool isStarted = false;
    [HideInInspector] public SokobanLevels playedLevelsCollection;
    [HideInInspector] public int playingLevelIndex;
    public GameObject[] playerPrefabs;
    [HideInInspector] public SokobanMapManager sokobanMapManager;
    [HideInInspector] public GoogleMobileAds.Api.BannerView admobBannerView;
    [HideInInspector] public bool isFirstGameOver = true;
    [HideInInspector] public bool isShowingHint = false;

    protected override void AwakeSingleton()
    {
        // The SokobanMapManager on this same GameObject builds the maps and receives the movement
        // input.
        sokobanMapManager = GetComponent<SokobanMapManager>();
    }

    void Start()
	{
        // InitGame has to run first: it loads playedLevelsCollection and sets playingLevelIndex,
        // which NewSokobanGame reads.
        InitGame();
        NewSokobanGame(playingLevelIndex);
        RequestAdmobBanner();
        // The Purchaser on this object reports purchases; OnDisable removes this handler.
        Singleton<GameManager>.Instance.GetComponent<Purchaser>().OnIAPPurchasedUnlockSuccessfully += OnPurchasedUnlockCharacter;
    }

    void OnEnable()
    {
        // Swipes and keys share one handler, which receives the direction as an int and casts it
        // to Character.Direction.
        EventManager.StartListening("OnSwipe", OnSwipeOrKey);
        EventManager.StartListening("OnKey", OnSwipeOrKey);
        EventManager.StartListening("NextGame", NextGame);
        EventManager.StartListening("UnlockRandomCharacter", OnUnlockRandomCharacter);
    }

    void OnDisable()
    {
        Singleton<GameManager>.Instance.GetComponent<Purchaser>().OnIAPPurchasedUnlockSuccessfully -= OnPurchasedUnlockCharacter;
        EventManager.StopListening("OnSwipe", OnSwipeOrKey);
        EventManager.StopListening("OnKey", OnSwipeOrKey);
        EventManager.StopListening("NextGame", NextGame);
        EventManager.StopListening("UnlockRandomCharacter", OnUnlockRandomCharacter);
    }

    void OnSwipeOrKey(int direction)
    {
        // Input is forwarded only when "SokobanChallengePanel" is on top of UIManager's panel
        // stack, so input while other panels cover it is ignored.
        if (Singleton<UIManager>.Instance.panelNamesStack.Count > 0)
        {
            string topPanel = Singleton<UIManager>.Instance.panelNamesStack[Singleton<UIManager>.Instance.panelNamesStack.Count - 1];
            if (topPanel == "SokobanChallengePanel")
            {
                sokobanMapManager.OnSwipeOrKey((Character.Direction)direction);
            }
        }
    }

    public GameObject GetPlayerPrefab()
    {
        // Index 0 means "random". The loop starts at 1, so slot 0 is never in the random pool.
        // Each unlock flag is read from PlayerPrefs by playerId and falls back to defaultUnlocked.
        int usedCharIndex = PlayerPrefs.GetInt(Constants.PrefKeyCharacterIndex, 0);
        var unlockedPlayerPrefabs = new List<GameObject>();
        for(int i = 1; i < playerPrefabs.Length; i++)
        {
            bool isUnlocked = PlayerPrefs.GetInt(playerPrefabs[i].GetComponent<Player>().playerId, playerPrefabs[i].GetComponent<Player>().defaultUnlocked ? 1 : 0) == 1 ? true : false;
            if(isUnlocked == true)
            {
                unlockedPlayerPrefabs.Add(playerPrefabs[i]);
            }
        }
        // A saved index out of range is treated as 0, the random choice.
        if(usedCharIndex < 0 || usedCharIndex >= playerPrefabs.Length)
        {
            usedCharIndex = 0;
        }
        if(usedCharIndex == 0)
        {
            // The int overload of Random.Range excludes its upper bound, so any unlocked prefab
            // can be picked.
            int randomIndex = UnityEngine.Random.Range(0, unlockedPlayerPrefabs.Count);
            return unlockedPlayerPrefabs[randomIndex];
        }
        else
        {
            return playerPrefabs[usedCharIndex];
        }
    }

    private void InitGame()
    {
        // ------- Animate to smooth
        Application.targetFrameRate = 60;
        numCoins = PlayerPrefs.GetInt(Constants.PrefKeyNumCoins, 0);
        bestScore = PlayerPrefs.GetInt(Constants.PrefKeyBestScore, 0);
        Singleton<UIManager>.Instance.UpdateCoinScore();
        //--------- QUALITY AUTO
        if (PlayerPrefs.GetInt(Constants.PrefKeyShadow, 1) == 1)
        {
            // The shadow setting (default 1) selects quality level 6; any other value selects 7.
            QualitySettings.SetQualityLevel(6);
        }
        else
        {
            QualitySettings.SetQualityLevel(7);
        }
        //--------- LOAD ALL TIME PLAY COUNT
        allTimeReplayCount = PlayerPrefs.GetInt(Constants.PrefKeyAllTimePlayCount, 0);
        playedLevelsCollection = PuzzleLoader.GetFinishedLevelsCollection();
        // The last finished level is played first. An empty collection gives -1, which makes
        // NewSokobanGame return at once.
        playingLevelIndex = playedLevelsCollection.levels.Length - 1;

    }
    
    public void NextGame()
    {
        NewSokobanGame(playingLevelIndex);
    }

    public void NewSokobanGame(int levelIndex)
    {
        // Indices outside the collection leave the current state untouched.
        if(levelIndex < 0 || levelIndex > playedLevelsCollection.levels.Length - 1)
        {
            return; // nothing to play
        }
        isGameOver = false;
        isPaused = false;
        isStarted = false;
        isShowingHint = false;
        sessionReplayCount ++;      // this is a must
        allTimeReplayCount ++;      // this is a must
        
        // Save All Time Play Count
        PlayerPrefs.SetInt(Constants.PrefKeyAllTimePlayCount, allTimeReplayCount);
        // The all-time count is saved on every new game, so it survives a restart.
        PlayerPrefs.Save();
        Singleton<UIManager>.Instance.HideAll();
        Singleton<UIManager>.Instance.ShowSokobanChallenge();
        ShowAdmobBannerAd();
        // playingLevelIndex is set before NewSokobanMap, which reads it.
        playingLevelIndex = levelIndex;
        NewSokobanMap();
    }

    public void NewSokobanGameAndShare(int levelIndex)
    {
        NewSokobanGame(levelIndex);
        // The 2-second delay lets the new map show up before the screenshot is taken.
        Sequence s = DOTween.Sequence();
        s.AppendInterval(2f);
        s.AppendCallback(() =>
        {
            // delete old screenshots
            if (System.IO.Directory.Exists(Application.persistentDataPath + "/Screenshots"))
            {
                // The old screenshot folder and its contents are deleted first.
                System.IO.Directory.Delete(Application.persistentDataPath + "/Screenshots", true);
            }
            Player player = GetComponent<SokobanMapManager>().player;
            GetComponent<TakeScreenshot>().TakeCharacterScreenshot(player.playerName);
            // This reads the path that TakeCharacterScreenshot stores on the component.
            string path = Singleton<GameManager>.Instance.GetComponent<TakeScreenshot>().savedScreenshotPath;
            string text = string.Format("{0} in #pushyboxes!", player.playerName);
            string url = "https://play.google.com/store/apps/details?id=com.example.pushyboxes";

        
            // now call native share
            GetComponent<NativeShare>().Share(text, path, url);
        });
    }

    public void GameOver1()
    {
        Sequence s = DOTween.Sequence();
        // PrependInterval on an empty sequence gives a 1-second delay before the callback, as in
        // GameOver2. This path saves no score.
        s.PrependInterval(1f);
        s.AppendCallback(() =>
        {
            Singleton<UIManager>.Instance.HideAll();
            Singleton<UIManager>.Instance.ShowGameOver1();
            // isGameOver turns true only after the delay.
            isGameOver = true;
        });
    }

    public void GameOver2()
    {
        Sequence s = DOTween.Sequence();
        s.AppendInterval(1f);
        s.AppendCallback(() =>
        {
            Singleton<UIManager>.Instance.HideAll();
          
            Singleton<UIManager>.Instance.ShowGameOver2();
            
            // Save Best Score
            int tmpBestScore = PlayerPrefs.GetInt(Constants.PrefKeyBestScore, 0);
            if (score > tmpBestScore)
            {
                bestScore = score;
                PlayerPrefs.SetInt(Constants.PrefKeyBestScore, score);
                PlayerPrefs.Save();
            }
            // The score is reported on every game over, whether or not it is a new best.
            Singleton<Prime31.GCManager>.Instance.ReportScore(score);
            isGameOver = true;
        });
    }

    public void RateGame()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.pushyboxes");
    }

	public void NewSokobanMap()
	{
        // The level's lines are joined with newlines into one string. An empty result skips map
        // creation and the sound.
        string level = string.Join("\n", playedLevelsCollection.levels[playingLevelIndex].lines);
        string solution = playedLevelsCollection.levels[playingLevelIndex].Solution;
        if (level == string.Empty)
            return;
        sokobanMapManager.NewMap(level, solution);
        Singleton<SoundManager>.Instance.PlayRandomizeSfx(Singleton<SoundManager>.Instance.showUpSounds);
    }

	public void Share(string shareText, string imagePath, string url, string subject = "")
	{
		GetComponent<NativeShare>().Share(shareText, imagePath, url);

	}

    // ------------------------- UNLOCK CHARACTER ---------------

    private void OnPurchasedUnlockCharacter(string purchasedPlayerId)
    {
        Singleton<UIManager>.Instance.ClosePickCharacter();
        // The purchased id is matched against each prefab's playerId. The pick-character panel
        // closes even when nothing matches.
        for (int i = 0; i < playerPrefabs.Length; i++)
        {
            string playerId = playerPrefabs[i].GetComponent<Player>().playerId;
            if (purchasedPlayerId.Equals(playerId))
            {
                Singleton<UIManager>.Instance.ShowUnlockCharacter(i);
                break;
            }
        }
    }

    void OnUnlockRandomCharacter()
    {
        // A lower bound of 1 keeps slot 0, the random slot, out of the pick.
        Singleton<UIManager>.Instance.ShowUnlockCharacter(UnityEngine.Random.Range(1, playerPrefabs.Length));    
    }

    // ---------------------- UNITY ADS --------------------

    public void ShowInterstitialAd()
    {
        // An interstitial plays only when both flags are 0 and an ad is ready.
        if (PlayerPrefs.GetInt(Constants.PrefKeyIsPremium, 0) == 0 && PlayerPrefs.GetInt(Constants.PrefKeyIsRemoveAds, 0) == 0 && UnityEngine.Advertisements.Advertisement.IsReady()) {
            UnityEngine.Advertisements.Advertisement.Show();
        }
    }

    public void ShowRewardedAd()
    {

        // If no rewarded video is ready, nothing is shown and no callback runs.
        if (UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo"))
        {
            var options = new UnityEngine.Advertisements.ShowOptions { resultCallback = HandleRewardedAdShowResult };
            UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", options);
        }
    }

    public bool IsRewardedAdAvailable()
    {
        return UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo");
    }

    private void HandleRewardedAdShowResult(UnityEngine.Advertisements.ShowResult result)
    {
        switch (result)
        {
            case UnityEngine.Advertisements.ShowResult.Finished:
                Debug.Log("Video completed. Offer a reward to the player.");
                // A missing hint count starts from numRewardedHintsByDefault, so by default 50 + 5
                // saves 55.
                int numHints = PlayerPrefs.GetInt(Constants.PrefKeyCurrentNumHints, GameManager.Instance.numRewardedHintsByDefault);
                numHints += numRewardedHintsByWatchAd;
                PlayerPrefs.SetInt(Constants.PrefKeyCurrentNumHints, numHints);
                PlayerPrefs.Save();
                Singleton<UIManager>.Instance.ShowThankYouWatchAd();
                break;
            // Skipped and failed videos give no hints.
            case UnityEngine.Advertisements.ShowResult.Skipped:
                Debug.LogWarning("Video was skipped.");
                break;
            case UnityEngine.Advertisements.ShowResult.Failed:
                Debug.LogError("Video failed to show.");
                break;
        }
    }

    // ---------------------- ADMOB ON PROGRESS --------------------

    private void RequestAdmobBanner()
    {
        // For premium or ad-free players no banner is created, so Show/HideAdmobBannerAd do
        // nothing because of their null checks.
        if (PlayerPrefs.GetInt(Constants.PrefKeyIsPremium, 0) == 1 || PlayerPrefs.GetInt(Constants.PrefKeyIsRemoveAds, 0) == 1)
        {
            return;
        }
        string unitId = "YOUR_ADMOB_BANNER_UNIT_ID";
        // The banner uses the standard banner size at the top of the screen; both load events only
        // print messages.
        admobBannerView = new GoogleMobileAds.Api.BannerView(unitId, GoogleMobileAds.Api.AdSize.Banner, GoogleMobileAds.Api.AdPosition.Top);        // NOTE THIS !!!!
        // Register for ad events.
        admobBannerView.OnAdLoaded += OnAdmobBannerAdLoaded;
        admobBannerView.OnAdFailedToLoad += OnAdmobBannerAdFailedToLoad;

        // Load a banner ad.NOTE THIS TOO !!!
        GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder()
            .AddTestDevice(GoogleMobileAds.Api.AdRequest.TestDeviceSimulator)       // Test Unity Simulator.
            .AddTestDevice("YOUR_TEST_DEVICE_ID")                        // Test device ID
            .Build();
        admobBannerView.LoadAd(request);
    }

    public void ShowAdmobBannerAd()
    {
        // Stays null until RequestAdmobBanner has created the banner.
        if (admobBannerView != null)
        {
            admobBannerView.Show();
        }
    }

    public void HideAdmobBannerAd()
    {
        if (admobBannerView != null)
        {
            admobBannerView.Hide();
        }
    }

    public void OnAdmobBannerAdLoaded(object sender, EventArgs args)
    {
        print("OnAdmobBannerAdLoaded event received.");
    }

    public void OnAdmobBannerAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
    {
        print("OnAdmobBannerAdFailedToLoad event received.");

    }


    // ------------------------- Misc ------------------------

    void OnApplicationPause(bool paused)
    {
    }


    void Update()
	{
        // Keyboard shortcuts, checked in order so that only the first matching key acts in a
        // frame.
        if (Input.GetKeyDown(KeyCode.N))
        {
            NextGame();
        }
        else if (Input.GetKeyDown(KeyCode.U))
        {
            // Runs the purchase-success handler with the Purchaser.kProductIDUnlockSunFlower id,
            // without a purchase.
            OnPurchasedUnlockCharacter(Purchaser.kProductIDUnlockSunFlower);
        }
        else if (Input.GetKeyDown(KeyCode.R))
        {
        }
        else if (Input.GetKeyDown(KeyCode.D))
        {
            // Create fake days in a row
            int fakeDaysInARow = UnityEngine.Random.Range(2, 42);
            // The int overload of Random.Range gives a streak of 2 to 41, which is saved before
            // the daily reward panel opens.
            PlayerPrefs.SetInt(Constants.PrefKeyLastDailyRewardDaysInARow, fakeDaysInARow);
            Singleton<UIManager>.Instance.ShowDailyReward();
            Debug.Log("Days In A Row: " + fakeDaysInARow);
        }
        else if (Input.GetKeyDown(KeyCode.L))
        {
            Singleton<UIManager>.Instance.ShowUnlockCharacter(UnityEngine.Random.Range(1, playerPrefabs.Length));
        }
        else if (Input.GetKeyDown(KeyCode.K))
        {
            int numLevels = playedLevelsCollection.levels.Length;
            // Starts a random level from the finished collection.
            int rndLevel = UnityEngine.Random.Range(0, numLevels);
            NewSokobanGame(rndLevel);
        }
        else if (Input.GetKeyDown(KeyCode.P))
        {
            Singleton<UIManager>.Instance.ShowWinPrize();
        }
        else if (Input.GetKeyDown(KeyCode.S))
        {
            // Calls PuzzleLoader.LoadNextSokobanLevel without starting a new game.
            PuzzleLoader.LoadNextSokobanLevel();
        }
	}

}
