/*
 * Opens and closes the game's UI panels and keeps the on-screen score, best score and coin count
 * in step with GameManager. Each Show method hands a panel prefab to ShowPanel, which places a
 * copy under the UI canvas with the prefab's name and pushes that name onto panelNamesStack. Each
 * Close method passes the same name to ClosePanel, which finds the copy, destroys it and drops the
 * name. The pause and game-over panels also switch the main camera's grayscale effect, and the
 * score methods save totals to PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using UnityEngine.Analytics;

public class UIManager : Singleton<UIManager> {
	public GameObject bkgCamera;
	public GameObject uiCanvas;
	public GameObject weatherCanvas;
	public GameObject gameOver1Panel;
	public GameObject gameOver2Panel;
	public GameObject pausePanel;
	public GameObject tutorialPanel;
	public GameObject optionsPanel;
	public GameObject creditsPanel;
	public GameObject pickCharacterPanel;
	public GameObject freeGiftPanel;
	public GameObject dailyRewardPanel;
	public GameObject unlockCharacterPanel;
	public GameObject winPrizePanel;
	public GameObject sokobanChallengePanel;
	public GameObject challengesListPanel;
	public GameObject shopPanel;
	public GameObject thankYouPurchasingPanel;
	public GameObject polaroidSharePanel;
	public GameObject helpPanel;
	public GameObject loadingPanel;
	public GameObject ratePanel;

	public Text scoreText;
	public Text bestScoreText;
	public Button pauseButton;
	public Text numCoinsText;
	public Text resumeCountText;

	public GameObject mazeNumberText;
	public GameObject scoreStat;
	public GameObject coinStat;

	[HideInInspector]
	public List<String> panelNamesStack;

	public GameObject fireCrackerParticlePrefab;
	public GameObject hitParticlePrefab;
	public GameObject slashParticlePrefab;
	public GameObject targetLocationParticlePrefab;

	public GameObject coinImagePrefab;

	public UIManager () {

	}

	/// <summary>
	/// Every Close call is harmless when its panel is not open, because ClosePanel does nothing if
	/// the name is not found. The pause button is hidden last because CloseTutorial turns it back
	/// on.
	/// </summary>
	public void HideAll () {
		CloseTutorial ();
		CloseGameOver1 ();
		CloseGameOver2 ();
		ClosePickCharacter ();
		ClosePause ();
		CloseOptions ();
		CloseCredits ();
		CloseFreeGift ();
		CloseDailyReward ();
		CloseUnlockCharacter ();
		CloseWinPrize ();
		CloseSokobanChallenge ();
		CloseChallengesList ();
		CloseShop ();
		CloseThankYouPurchasing ();
		ClosePolaroidShare ();
		CloseHelp ();
		CloseLoading ();
		CloseRate ();
		HideStats ();
		pauseButton.gameObject.SetActive(false);
	}

	private GameObject ShowPanel(GameObject panelPrefab) {
		// Showing the panel already on top does nothing and returns null, so callers must check
		// the result; a panel lower in the stack can still be shown again.
		if (panelNamesStack.Count > 0 && panelNamesStack[panelNamesStack.Count - 1].Equals (panelPrefab.name)) {
			return null;
		}

		GameObject panelObject = Instantiate (panelPrefab);
		// Unity adds a suffix to an instantiated copy's name. Resetting the name to the prefab's
		// name is what lets ClosePanel find the copy by its plain name.
		panelObject.name = panelPrefab.name;
        panelObject.SetActive (true);
		panelObject.transform.SetParent (uiCanvas.transform, false);

        panelNamesStack.Add(panelObject.name);

        Debug.Log(panelObject.name);
        Analytics.CustomEvent(panelObject.name);

        return panelObject;
	}

	private void ClosePanel (string panelName) {
		// GameObject.Find sees only active objects, and the name must match the prefab's name
		// exactly, or nothing is closed.
		GameObject panelObject = GameObject.Find (panelName);
		if (panelObject != null) {
			Destroy (panelObject);
            // Remove drops the first matching name. The event then reports whichever panel is now
            // on top.
            panelNamesStack.Remove(panelName);
            if (panelNamesStack.Count > 0) {
                Debug.Log(panelNamesStack[panelNamesStack.Count - 1]);
                Analytics.CustomEvent(panelNamesStack[panelNamesStack.Count - 1]);
            }
		}
	}

	public void ShowTutorial () {
		ShowPanel (tutorialPanel);
		ShowStats ();

		var prevMazeNumberText = Instantiate (this.mazeNumberText);
		prevMazeNumberText.name = mazeNumberText.name;
		// Shows the number of the maze about to be played, so with 0 mazes finished the label
		// reads Maze 1.
		prevMazeNumberText.GetComponent<TextMesh> ().text = string.Format ("Maze {0}", Singleton<GameManager>.Instance.numMazesFinished + 1);
		// From makes the label start 3.2 units further along z and ease back to its own position.
		prevMazeNumberText.transform.DOLocalMoveZ (mazeNumberText.transform.localPosition.z + 3.2f, 0.5f).SetEase(Ease.OutBack).From ();
	}

	public void CloseTutorial () {
		ClosePanel ("TutorialPanel");
		pauseButton.gameObject.SetActive(true);

		// The label is found again by name, slides out along z, and is destroyed when the tween
		// completes.
		GameObject prevMazeNumberText = GameObject.Find (this.mazeNumberText.name);
		if (prevMazeNumberText != null) {
			prevMazeNumberText.transform.DOLocalMoveZ (mazeNumberText.transform.localPosition.z + 3.2f, 0.5f).SetEase(Ease.InBack).OnComplete(()=>{
					Destroy(GameObject.Find (this.mazeNumberText.name));
			});
		}
	}

	public void ShowPickCharacter () {
		ShowPanel (pickCharacterPanel);
	}

	public void ClosePickCharacter () {
		ClosePanel ("PickCharacterPanel");
	}
		
	public void ShowGameOver1 () {
		// The main camera's grayscale effect stays on while this panel is up; CloseGameOver1
		// switches it off.
		Camera.main.GetComponent<UnityStandardAssets.ImageEffects.Grayscale> ().enabled = true;
		ShowPanel (gameOver1Panel);
	}

	public void ShowGameOver2 () {
        Camera.main.GetComponent<UnityStandardAssets.ImageEffects.Grayscale>().enabled = true;
        ShowPanel (gameOver2Panel);
	}

	public void CloseGameOver1 () {
		Camera.main.GetComponent<UnityStandardAssets.ImageEffects.Grayscale> ().enabled = false;
		ClosePanel ("GameOver1Panel");
	}

	public void CloseGameOver2 () {
        Camera.main.GetComponent<UnityStandardAssets.ImageEffects.Grayscale>().enabled = false;
        ClosePanel("GameOver2Panel");
    }

	public void ShowPause () {
		Camera.main.GetComponent<UnityStandardAssets.ImageEffects.Grayscale> ().enabled = true;
		ShowPanel (pausePanel);
	}

	public void ClosePause () {
		Camera.main.GetComponent<UnityStandardAssets.ImageEffects.Grayscale> ().enabled = false;
		ClosePanel ("PausePanel");
	}

	public void ShowOptions () {
		ShowPanel (optionsPanel);
	}

	public void CloseOptions () {
		ClosePanel ("OptionsPanel");
	}

	public void ShowCredits () {
		ShowPanel (creditsPanel);
	}

	public void CloseCredits () {
		ClosePanel ("CreditsPanel");
	}

	public void ShowFreeGift () {
		ShowPanel (freeGiftPanel);
	}

	public void CloseFreeGift () {
		ClosePanel ("FreeGiftPanel");
	}

	public void ShowDailyReward () {
		ShowPanel (dailyRewardPanel);
	}

	public void CloseDailyReward () {
		ClosePanel ("DailyRewardPanel");
	}

	public void ShowUnlockCharacter (int characterIndex) {
		GameObject panelObject = ShowPanel (unlockCharacterPanel);
		if (panelObject != null) {
			// The index is set only when a new copy was created; if this panel is already on top,
			// the call changes nothing.
			panelObject.GetComponent<UnlockCharacterPanelController> ().characterToUnlockIndex = characterIndex;
		}
	}

	public void CloseUnlockCharacter () {
		ClosePanel ("UnlockCharacterPanel");
	}

    public void ShowWinPrize()
    {
        ShowPanel(winPrizePanel);
    }

    public void CloseWinPrize()
    {
        ClosePanel("WinPrizePanel");
    }

    public void ShowSokobanChallenge()
    {
        ShowPanel(sokobanChallengePanel);
    }

    public void CloseSokobanChallenge()
    {
        ClosePanel("SokobanChallengePanel");
    }


    public void ShowChallengesList()
    {
        ShowPanel(challengesListPanel);
    }

    public void CloseChallengesList()
    {
        ClosePanel("ChallengesListPanel");
    }


    public void ShowShop ()
    {
        ShowPanel(shopPanel);
    }

    public void CloseShop()
    {
        ClosePanel("ShopPanel");
    }

    public void ShowThankYouPurchasing (string purchasedProductId)
	{
		// The message is set on the source object itself, before ShowPanel makes the copy.
		thankYouPurchasingPanel.GetComponent<ThankYouPurchasingPanelController>().SetThankYouMessageForPurchasedProduct(purchasedProductId);
        ShowPanel(thankYouPurchasingPanel);
    }

	public void ShowThankYouWatchAd ()
	{
		// With 3 rewarded hints the message reads "3 hints has been added into your bank!".
		thankYouPurchasingPanel.GetComponent<ThankYouPurchasingPanelController>().SetThankYouMessage(
			Singleton<GameManager>.Instance.numRewardedHintsByWatchAd + " hints has been added into your bank!");
		ShowPanel(thankYouPurchasingPanel);
	}

    public void CloseThankYouPurchasing()
    {
        ClosePanel("ThankYouPurchasingPanel");
    }


    public void ShowPolaroidShare()
    {
        ShowPanel(polaroidSharePanel);
    }

    public void ClosePolaroidShare()
    {
        ClosePanel("PolaroidPanel");
    }


    public void ShowHelp ()
	{
        ShowPanel(helpPanel);
    }

    public void CloseHelp()
    {
        ClosePanel("HelpPanel");
    }

    public void ShowLoading ()
    {
        ShowPanel(loadingPanel);
    }

    public void CloseLoading()
    {
        ClosePanel("LoadingPanel");
    }

    public void ShowRate()
    {
        ShowPanel(ratePanel);
    }

    public void CloseRate()
    {
        ClosePanel("RatePanel");
    }

    public void ShowStats ()
	{
		ShowScoreStat ();
		ShowCoinStat ();
	}

	public void HideStats ()
	{
		HideScoreStat ();
		HideCoinStat ();
	}

	public void ShowScoreStat()
	{
		scoreStat.SetActive (true);
	}

	public void HideScoreStat()
	{
		scoreStat.SetActive (false);
	}

	public void ShowCoinStat()
	{
		coinStat.SetActive (true);
	}

	public void HideCoinStat()
	{
		coinStat.SetActive (false);
	}


	public void UpdateScore ()
	{
		if (scoreText != null) {
			scoreText.text = string.Empty + Singleton<GameManager>.Instance.score;
		}
	}

    public void UpdateBestScore () {
        if (bestScoreText != null) {
            bestScoreText.text = string.Empty + Singleton<GameManager>.Instance.bestScore;
        }
        // The best score is saved even when no text field is assigned.
        PlayerPrefs.SetInt(Constants.PrefKeyBestScore, Singleton<GameManager>.Instance.bestScore);
        PlayerPrefs.Save();
    }

    public void UpdateCoinScore () {
        if (numCoinsText != null) {
            numCoinsText.text = string.Empty + Singleton<GameManager>.Instance.numCoins;
        }
        PlayerPrefs.SetInt(Constants.PrefKeyNumCoins, Singleton<GameManager>.Instance.numCoins);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Flies up to 30 coin images into the coin counter, and each image adds one coin when it
    /// arrives; any reward above 30 is added at once. For 50 coins, 30 images spawn and 20 coins
    /// are added immediately, then the other 30 arrive over the next few seconds. A reward of zero
    /// or less spawns nothing and adds nothing.
    /// </summary>
    public void BurstCoins (int numRewardedCoins) {
        ShowCoinStat();

        var numPartsToShow = 30;

        var numVisibleParts = Mathf.Min(numRewardedCoins, numPartsToShow);
        for (var i = 0; i < numVisibleParts; i++) {
            var imgScale = UnityEngine.Random.Range(1.5f, 2f);
            var imgAngleIncrement = UnityEngine.Random.Range(0, 360);
            // Canvas-local units, up to 320 left or right and 240 up or down from the canvas
            // centre.
            var randomPos = new Vector3(UnityEngine.Random.Range(-320, 320), UnityEngine.Random.Range(-240, 240), 0);

            // coinImgObj is declared inside the loop, so each callback below refers to its own
            // image.
            var coinImgObj = Instantiate(coinImagePrefab);
            coinImgObj.transform.SetParent(uiCanvas.transform);
            coinImgObj.transform.localPosition = randomPos;
            coinImgObj.transform.localScale = new Vector3(imgScale, imgScale, imgScale);
            coinImgObj.transform.localEulerAngles = new Vector3(0, 0, imgAngleIncrement);
            coinImgObj.SetActive(false);

            var seq = DOTween.Sequence();
            // Timeline for each image: wait 0.1 to 0.5 s, show, hold 1 to 2 s, fly 0.25 to 0.5 s
            // to the counter, then add the coin, save, destroy the image and play the pickup
            // sound.
            seq.PrependInterval(UnityEngine.Random.Range(0.1f, 0.5f))
                .AppendCallback(() => {
                    coinImgObj.SetActive(true);
                })
                .AppendInterval(UnityEngine.Random.Range(1f, 2f))
                .Append(coinImgObj.transform.DOMove(numCoinsText.transform.position, UnityEngine.Random.Range(0.25f, 0.5f)).SetEase(Ease.InQuad))
                .AppendCallback(() => {
					Singleton<GameManager>.Instance.numCoins++;
					UpdateCoinScore();
                    Destroy(coinImgObj);
					Singleton<SoundManager>.Instance.PlaySfx (Singleton<SoundManager>.Instance.pickupCoinSound);
                });
        }

        if (numVisibleParts < numRewardedCoins) {
            Singleton<GameManager>.Instance.numCoins += (numRewardedCoins - numVisibleParts);
            // The counter text is set directly here; each arriving image then raises the total and
            // the text by one more.
            numCoinsText.text = string.Format("{0}", Singleton<GameManager>.Instance.numCoins);
        }
        // Saves the total including the immediate remainder; arriving images save again as they
        // land.
        UpdateCoinScore();
    }

    public void OnButtonShop () {
        ShowShop();
    }

}
