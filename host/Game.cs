// The host's scenes: what Unity's scene and prefab files would hold, built in code with blank placeholder art.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;
using UnityEditor.Events;
using Type = System.Type;

/// <summary>
/// Builds both game scenes in code. Start resets the engine, registers a builder for index 0
/// (loading) and index 1 (game), and loads 0. Scenes creates scene objects with Obj and template
/// objects with Pre through Engine.CreatePrefab, then fills the game components' public fields with
/// them as an inspector would. BuildGame must first create the shared cube mesh and one-sample clip
/// that every later Art and Player call uses. It then fills UIManager with one template per panel
/// and fills the managers on a single GameManager object, including every MapManager component on
/// it.
/// </summary>
public static class Game
{
    // Scene 0 is the loading scene, scene 1 the game scene; scene 0 is loaded.
    public static void Start()
    {
        Engine.Reset();
        // The builder methods are stored here rather than called; each one runs when its scene
        // index is loaded.
        SceneManager.RegisterScene(0, "LoadingScene", Scenes.BuildLoading);
        SceneManager.RegisterScene(1, "GameScene", Scenes.BuildGame);
        SceneManager.LoadScene(0);
    }
}

static class Scenes
{
    /// <summary>
    /// These are assigned only at the start of BuildGame, so Art (which needs cube) and Player
    /// (which needs blankClip) rely on BuildGame having run that far.
    /// </summary>
    static Mesh cube;
    static AudioClip blankClip;

    // ---- small builders ----
    static GameObject Add(GameObject go, Type[] comps)
    {
        // Components are added in array order, which matters when a component needs another to be
        // present already, as BlinkingButton needs its RawImage.
        foreach (var t in comps) go.AddComponent(t);
        return go;
    }

    // A scene object, at the root or under a scene object.
    static GameObject Obj(string name, Transform parent, params Type[] comps)
    {
        var go = new GameObject(name);
        // With worldPositionStays false, the child keeps its own local position, rotation and
        // scale under the parent instead of keeping a world placement.
        if (parent != null) go.transform.SetParent(parent, false);
        return Add(go, comps);
    }

    // A prefab object: a new template root (parent null) or a child of one.
    static GameObject Pre(string name, Transform parent, params Type[] comps) => Add(Engine.CreatePrefab(name, parent), comps);

    /// <summary>
    /// The types in first always come before those in rest, which is how the builders below put
    /// required components ahead of extras.
    /// </summary>
    static Type[] With(Type[] first, Type[] rest) => first.Concat(rest).ToArray();

    // A UI element of a prefab (RectTransform).
    static GameObject Ui(Transform parent, string name, params Type[] comps) => Pre(name, parent, With(new[] { typeof(RectTransform) }, comps));

    static Text Txt(Transform parent, string name, string value = "")
    {
        // Texts start empty unless the caller gives a value.
        var t = Ui(parent, name, typeof(Text)).GetComponent<Text>();
        t.text = value;
        return t;
    }

    /// <summary>
    /// Every button is a RawImage followed by a Button, then any extra components.
    /// </summary>
    static GameObject Btn(Transform parent, string name, params Type[] comps) => Ui(parent, name, With(new[] { typeof(RawImage), typeof(Button) }, comps));

    // A button that can blink (BlinkingButton needs its RawImage first).
    static GameObject Blinking(Transform parent, string name)
    {
        // BlinkingButton is passed as an extra, so Btn has already added the RawImage it needs.
        var b = Btn(parent, name, typeof(BlinkingButton)).GetComponent<BlinkingButton>();
        b.blinkColor1 = Color.white;
        b.blinkColor2 = new Color(1f, 0.8f, 0.2f, 1f);
        b.blinkOnStart = false;
        return b.gameObject;
    }

    // A toggle as the scene sets it: its value, then its onValueChanged wired to the panel's handler.
    static Toggle Tog(Transform parent, string name, bool on, UnityEngine.Events.UnityAction handler)
    {
        var t = Ui(parent, name, typeof(RawImage), typeof(Toggle)).GetComponent<Toggle>();
        // isOn is set before the listener is added, so the initial value never calls the handler.
        t.isOn = on;
        // The void persistent listener calls the handler with no argument, whichever value the
        // toggle takes.
        UnityEventTools.AddVoidPersistentListener(t.onValueChanged, handler);
        return t;
    }

    // A horizontal scroll snap over a ScrollRect's content, its page events wired to the panel's handlers.
    static GameObject Snap(Transform parent, string name, out Transform content, UnityEngine.Events.UnityAction<int> changed,
        UnityEngine.Events.UnityAction<int> ended, params Type[] comps)
    {
        var go = Ui(parent, name, With(new[] { typeof(ScrollRect), typeof(HorizontalScrollSnap) }, comps));
        var rect = go.GetComponent<ScrollRect>();
        // The content is a child named "Content" and is assigned before the snap's events are
        // wired.
        rect.content = Ui(go.transform, "Content").GetComponent<RectTransform>();
        content = rect.content;
        var snap = go.GetComponent<HorizontalScrollSnap>();
        // Both events pass the page index as an int to the panel's handlers.
        UnityEventTools.AddPersistentListener(snap.OnSelectionPageChangedEvent, changed);
        UnityEventTools.AddPersistentListener(snap.OnSelectionChangeEndEvent, ended);
        return go;
    }

    // Blank placeholder art: a cube mesh.
    static GameObject Art(string name, Transform parent = null, params Type[] comps)
    {
        // Every piece of art shares the single cube mesh, which is created with no vertices.
        var go = Pre(name, parent, With(new[] { typeof(MeshFilter), typeof(MeshRenderer) }, comps));
        go.GetComponent<MeshFilter>().sharedMesh = cube;
        return go;
    }

    static GameObject Particle(string name, bool autoDestruct = true)
    {
        // Each particle template is a root with a 0.5-second duration. Those built with
        // autoDestruct false (star field, snow, rain, target location, show-up) get no
        // AutoDestructShuriken.
        var go = Pre(name, null, typeof(ParticleSystem));
        var main = go.GetComponent<ParticleSystem>().main;
        main.duration = 0.5f;
        if (autoDestruct) go.AddComponent<AutoDestructShuriken>();
        return go;
    }

    /// <summary>
    /// The collider's centre is raised by half its height so that its bottom sits at the object's
    /// origin: size (1, 0.5, 1) gives centre (0, 0.25, 0), spanning y 0 to 0.5. T is fetched rather
    /// than added, so the caller must have added it already.
    /// </summary>
    static T Box<T>(GameObject go, bool trigger, Vector3 size) where T : Component
    {
        var c = go.AddComponent<BoxCollider>();
        c.isTrigger = trigger;
        c.size = size;
        c.center = new Vector3(0, size.y / 2, 0);
        return go.GetComponent<T>();
    }

    /// <summary>
    /// A kinematic body without gravity is moved only by code, never by the physics solver.
    /// </summary>
    static void Kinematic(GameObject go)
    {
        var rb = go.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        rb.useGravity = false;
    }

    /// <summary>
    /// Each panel is a template root holding a CanvasGroup and its controller; p returns its
    /// transform for the panel's children.
    /// </summary>
    static T Panel<T>(string name, out Transform p) where T : Component
    {
        var go = Ui(null, name, typeof(CanvasGroup), typeof(T));
        p = go.transform;
        return go.GetComponent<T>();
    }

    // ---- scene 0 ----
    public static void BuildLoading()
    {
        // The MainCamera tag is what Unity's Camera.main looks for.
        Obj("Main Camera", null, typeof(Camera)).tag = "MainCamera";
        var go = Obj("LoadingScene", null, typeof(SceneLoader), typeof(LoadingScene));
        // The logo is a child of the LoadingScene object and is stored in LoadingScene's logo
        // field.
        go.GetComponent<LoadingScene>().logo = Obj("Logo", go.transform, typeof(MeshFilter), typeof(MeshRenderer)).transform;
    }

    // ---- scene 1 ----
    public static void BuildGame()
    {
        // Each BuildGame call makes a new mesh and a clip of 1 sample, 1 channel, at 44100 Hz, not
        // streamed.
        cube = new Mesh { name = "Cube" };
        blankClip = AudioClip.Create("blank", 1, 1, 44100, false);

        var cam = Obj("Main Camera", null, typeof(Camera), typeof(AudioListener), typeof(SmoothFollow), typeof(Grayscale), typeof(CameraShake));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(108, 14, 3);
        cam.transform.rotation = Quaternion.Euler(60, -90, 0);   // looks down toward -x: screen up is -x, screen right is +z
        // The Grayscale effect is present but starts switched off.
        cam.GetComponent<Grayscale>().enabled = false;
        var bkg = Obj("Background Camera", null, typeof(Camera), typeof(BackgroundController));
        bkg.GetComponent<BackgroundController>().starFieldParticlePrefab = Particle("StarField", false);

        var ui = Obj("UICanvas", null, typeof(RectTransform), typeof(Canvas));
        var weather = Obj("WeatherCanvas", null, typeof(RectTransform), typeof(Canvas));
        Obj("EventManager", null, typeof(EventManager));
        Obj("InputController", null, typeof(InputController));
        // Commands.During queues clicks and touches on this component; without it, they would run
        // at once, outside a frame.
        Obj("EventSystem", null, typeof(Commands.EventSystem));
        Obj("GCManager", null, typeof(Prime31.GCManager), typeof(Prime31.GCEventListener));

        var sound = Obj("SoundManager", null, typeof(SoundManager)).GetComponent<SoundManager>();
        sound.efxSource = Obj("EfxSource", sound.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        sound.musicSource = Obj("MusicSource", sound.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        // Type.GetFields returns only public fields. Each AudioClip field gets the blank clip and
        // each AudioClip[] field a two-element array of it, so no public sound field is left null.
        foreach (var f in typeof(SoundManager).GetFields())
        {
            if (f.FieldType == typeof(AudioClip)) f.SetValue(sound, blankClip);
            else if (f.FieldType == typeof(AudioClip[])) f.SetValue(sound, new[] { blankClip, blankClip });
        }

        var wm = Obj("WeatherManager", null, typeof(WeatherManager)).GetComponent<WeatherManager>();
        wm.snowParticlePrefab = Particle("SnowParticle", false);
        wm.rainParticlePrefab = Particle("RainParticle", false);
        // One chained assignment moves both weather templates to (0, 0, -100).
        wm.snowParticlePrefab.transform.position = wm.rainParticlePrefab.transform.position = new Vector3(0, 0, -100);

        BuildUI(Obj("UIManager", null, typeof(UIManager)).GetComponent<UIManager>(), ui, weather, bkg);
        BuildGameManager(Obj("GameManager", null, typeof(SokobanMapManager), typeof(GameManager), typeof(FreeGiftMapManager),
            typeof(PacmanMapManager), typeof(Purchaser), typeof(FreeHintManager), typeof(DailyRewardManager), typeof(GiftManager),
            typeof(ChallengeManager), typeof(TakeScreenshot), typeof(NativeShare)));
    }

    static void BuildUI(UIManager m, GameObject ui, GameObject weather, GameObject bkg)
    {
        m.bkgCamera = bkg;
        m.uiCanvas = ui;
        m.weatherCanvas = weather;
        var u = ui.transform;
        // The HUD pieces are scene objects under UICanvas, not templates; Commands.Show checks
        // whether CoinStat and ScoreStat are active before reading their texts.
        m.pauseButton = Obj("PauseButton", u, typeof(RectTransform), typeof(RawImage), typeof(Button)).GetComponent<Button>();
        m.scoreStat = Obj("ScoreStat", u, typeof(RectTransform));
        m.scoreText = Obj("ScoreText", m.scoreStat.transform, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        m.bestScoreText = Obj("BestScoreText", m.scoreStat.transform, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        m.coinStat = Obj("CoinStat", u, typeof(RectTransform));
        m.numCoinsText = Obj("NumCoinsText", m.coinStat.transform, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        m.resumeCountText = Obj("ResumeCountText", u, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        // The maze number is a 3D TextMesh template, placed at local (0, 3, -6).
        m.mazeNumberText = Pre("MazeNumberText", null, typeof(TextMesh));
        m.mazeNumberText.transform.localPosition = new Vector3(0, 3, -6);

        m.fireCrackerParticlePrefab = Particle("FireCrackerParticle");
        m.hitParticlePrefab = Particle("HitParticle");
        m.slashParticlePrefab = Particle("SlashParticle");
        m.targetLocationParticlePrefab = Particle("TargetLocationParticle", false);
        // CoinImage is a UI template root holding only a RawImage.
        m.coinImagePrefab = Ui(null, "CoinImage", typeof(RawImage));

        m.tutorialPanel = TutorialPanel();
        m.gameOver1Panel = GameOver1Panel();
        m.gameOver2Panel = GameOver2Panel();
        m.pausePanel = Panel<PausePanelController>("PausePanel", out var p).gameObject;
        // Buttons stored in no field exist only under their names, which Commands.Show lists; the
        // click command reaches component methods and toggles, not these buttons.
        Btn(p, "OptionsButton");
        m.optionsPanel = OptionsPanel();
        var credits = Panel<CreditsPanelController>("CreditsPanel", out p);
        credits.versionText = Txt(p, "VersionText");
        Btn(p, "CloseButton");
        m.creditsPanel = credits.gameObject;
        m.pickCharacterPanel = PickCharacterPanel();
        m.freeGiftPanel = FreeGiftPanel();
        m.dailyRewardPanel = DailyRewardPanel();
        m.unlockCharacterPanel = UnlockCharacterPanel();
        m.winPrizePanel = WinPrizePanel();
        m.sokobanChallengePanel = SokobanChallengePanel();
        m.challengesListPanel = ChallengesListPanel();
        m.shopPanel = ShopPanel();
        var thanks = Panel<ThankYouPurchasingPanelController>("ThankYouPurchasingPanel", out p);
        thanks.messageText = Txt(p, "MessageText");
        Btn(p, "ClaimButton");
        m.thankYouPurchasingPanel = thanks.gameObject;
        var polaroid = Panel<PolaroidSharePanelController>("PolaroidPanel", out p);
        polaroid.polaroidImage = Ui(p, "PolaroidImage", typeof(RawImage)).GetComponent<RawImage>();
        Btn(p, "ShareButton");
        Btn(p, "CloseButton");
        m.polaroidSharePanel = polaroid.gameObject;
        m.helpPanel = Panel<HelpPanelController>("HelpPanel", out p).gameObject;
        Txt(p, "HelpText", "Push every box onto a goal.");
        Btn(p, "CloseButton");
        var loading = Panel<LoadingPanel>("LoadingPanel", out p);
        loading.logo = Ui(p, "Logo", typeof(RawImage)).transform;
        m.loadingPanel = loading.gameObject;
        var rate = Panel<RatePanelController>("RatePanel", out p);
        rate.bkgPanel = Ui(p, "BkgPanel", typeof(RawImage)).transform;
        // The rate panel's reward is set to 10 here.
        rate.numRewardedHints = 10;
        // The OK button's text is a child of the button, and the button is a child of the panel's
        // background.
        rate.okButtonText = Txt(Btn(rate.bkgPanel, "OkButton").transform, "OkButtonText");
        Btn(rate.bkgPanel, "LaterButton");
        m.ratePanel = rate.gameObject;
    }

    static GameObject TutorialPanel()
    {
        var c = Panel<TutorialPanelController>("TutorialPanel", out var p);
        c.handImage = Ui(p, "HandImage", typeof(RawImage), typeof(CanvasGroup));
        c.tapImage = Ui(p, "TapImage", typeof(RawImage));
        c.leftButtonsGroup = Ui(p, "LeftButtons");
        c.rightButtonsGroup = Ui(p, "RightButtons");
        // The status tag is a blinking button in the left group, holding its StatusText as a
        // child.
        c.statusTag = Blinking(c.leftButtonsGroup.transform, "StatusTag");
        Txt(c.statusTag.transform, "StatusText");
        c.selectCharacterButton = Blinking(c.rightButtonsGroup.transform, "SelectCharacterButton");
        Btn(c.leftButtonsGroup.transform, "OptionsButton");
        Btn(c.rightButtonsGroup.transform, "ChallengesButton");
        return c.gameObject;
    }

    static GameObject GameOver1Panel()
    {
        var c = Panel<GameOver1PanelController>("GameOver1Panel", out var p);
        c.countDownText = Txt(p, "CountDownText");
        c.useCoinsButton = Btn(p, "UseCoinsButton");
        c.useCoinsButtonText = Txt(c.useCoinsButton.transform, "UseCoinsButtonText");
        c.watchAdButton = Btn(p, "WatchAdButton");
        // The game-over countdown is set to 9 here.
        c.numCountDown = 9;
        return c.gameObject;
    }

    static GameObject GameOver2Panel()
    {
        var c = Panel<GameOver2PanelController>("GameOver2Panel", out var p);
        c.scoreText = Txt(p, "ScoreText");
        c.bestScoreText = Txt(p, "BestScoreText");
        c.mazesText = Txt(p, "MazesText");
        c.dailyRewardButton = Blinking(p, "DailyRewardButton");
        c.dailyRewardTimeLeftLabel = Ui(p, "DailyRewardTimeLeftLabel");
        Txt(c.dailyRewardTimeLeftLabel.transform, "DailyRewardTimeLeftText");
        c.winPrizeButton = Blinking(p, "WinPrizeButton");
        c.watchAdButton = Blinking(p, "WatchAdButton");
        c.rateButton = Blinking(p, "RateButton");
        c.freeGiftButton = Blinking(p, "FreeGiftButton");
        c.freeGiftTimeLeftLabel = Ui(p, "FreeGiftTimeLeftLabel");
        Txt(c.freeGiftTimeLeftLabel.transform, "FreeGiftTimeLeftText");
        // The four bottom buttons are children of this group rather than of the panel itself.
        c.bottomButtonsGroup = Ui(p, "BottomButtons").transform;
        c.optionsButton = Btn(c.bottomButtonsGroup, "OptionsButton");
        c.shareButton = Btn(c.bottomButtonsGroup, "ShareButton");
        c.replayButton = Btn(c.bottomButtonsGroup, "ReplayButton");
        c.leaderboardButton = Btn(c.bottomButtonsGroup, "LeaderboardButton");
        c.polaroid = Ui(p, "Polaroid", typeof(RawImage));
        c.polaroidImage = Ui(c.polaroid.transform, "PolaroidImage", typeof(RawImage)).GetComponent<RawImage>();
        return c.gameObject;
    }

    static GameObject OptionsPanel()
    {
        var c = Panel<OptionsPanelController>("OptionsPanel", out var p);
        // Music, sound, shadows and weather effects start on and battery saving starts off; each
        // toggle calls its own controller method, without the bool, whenever it changes.
        c.musicToggle = Tog(p, "MusicToggle", true, c.OnToggleOptionMusic);
        c.soundToggle = Tog(p, "SoundToggle", true, c.OnToggleOptionSound);
        c.batterySavingToggle = Tog(p, "BatterySavingToggle", false, c.OnToggleBatterySaving);
        c.shadowToggle = Tog(p, "ShadowToggle", true, c.OnToggleShadow);
        c.weatherEffectsToggle = Tog(p, "WeatherEffectsToggle", true, c.OnToggleWeatherEffects);
        c.rateButton = Btn(p, "RateButton").GetComponent<Button>();
        c.restorePurchasesButton = Btn(p, "RestorePurchasesButton").GetComponent<Button>();
        foreach (var b in new[] { "CreditsButton", "HelpButton", "LeaderboardButton", "PrivacyPolicyButton", "RemoveAdsButton", "CloseButton" }) Btn(p, b);
        return c.gameObject;
    }

    static GameObject PickCharacterPanel()
    {
        var c = Panel<PickCharacterPanelController>("PickCharacterPanel", out var p);
        // The scroll content is written straight into the controller's field through out, and
        // ScrollSnap is added alongside the horizontal snap.
        c.charactersScrollSnap = Snap(p, "CharactersScrollSnap", out c.scrollSnapContent, c.OnItemChanged, c.OnItemChangedEnd, typeof(ScrollSnap));
        c.shareButton = Btn(p, "ShareButton");
        Btn(p, "WinPrizeButton");
        Btn(p, "CloseButton");
        // The list item template is its own root rather than a child of the panel, kept as
        // sampleCharacterListItem.
        var item = Ui(null, "CharacterListItem", typeof(CharacterListItem)).GetComponent<CharacterListItem>();
        var t = item.transform;
        item.nameText = Txt(t, "NameText");
        item.selectButton = Btn(t, "SelectButton").GetComponent<Button>();
        item.buyButton = Btn(t, "BuyButton").GetComponent<Button>();
        item.priceText = Txt(item.buyButton.transform, "PriceText");
        item.modelContainer = Ui(t, "ModelContainer").transform;
        // Shader.Find returns null when no shader of that name is available.
        item.normalShader = Shader.Find("Standard");
        item.grayscaleShader = Shader.Find("Grayscale");
        c.sampleCharacterListItem = item.gameObject;
        return c.gameObject;
    }

    static GameObject FreeGiftPanel()
    {
        var c = Panel<FreeGiftPanelController>("FreeGiftPanel", out var p);
        c.numCoinsRewardedContainer = Ui(p, "NumCoinsRewarded");
        Txt(c.numCoinsRewardedContainer.transform, "NumCoinsRewardedText");
        c.openGiftButton = Btn(p, "OpenGiftButton");
        c.continueButton = Btn(p, "ContinueButton");
        c.timeLeftText = Txt(p, "TimeLeftText").gameObject;
        return c.gameObject;
    }

    static GameObject DailyRewardPanel()
    {
        var c = Panel<DailyRewardPanelController>("DailyRewardPanel", out var p);
        // Three rows, each with a days text, a reward text and a coin image, laid out in the same
        // way.
        c.rows = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            var r = c.rows[i] = Ui(p, "Row" + i, typeof(RawImage), typeof(CanvasGroup));
            Txt(r.transform, "DaysInARowText");
            Txt(r.transform, "RewardValueText");
            Ui(r.transform, "CoinImage", typeof(RawImage));
        }
        c.closeButton = Btn(p, "CloseButton");
        c.collectButton = Btn(p, "CollectButton");
        c.continueButton = Btn(p, "ContinueButton");
        return c.gameObject;
    }

    static GameObject UnlockCharacterPanel()
    {
        var c = Panel<UnlockCharacterPanelController>("UnlockCharacterPanel", out var p);
        c.characterName = Txt(p, "CharacterName");
        c.characterContainer = Ui(p, "CharacterContainer");
        c.newText = Txt(p, "NewText", "NEW").gameObject;
        c.closeButton = Btn(p, "CloseButton");
        c.shareButton = Btn(p, "ShareButton");
        c.selectButton = Btn(p, "SelectButton");
        return c.gameObject;
    }

    static GameObject WinPrizePanel()
    {
        var c = Panel<WinPrizePanelController>("WinPrizePanel", out var p);
        c.closeButton = Btn(p, "CloseButton");
        c.openPrizeButton = Btn(p, "OpenPrizeButton");
        c.numCoinsToWinPrizeText = Txt(c.openPrizeButton.transform, "NumCoinsToWinPrizeText");
        // The Pokeball UI element gets a cube model child, stored in its pokeballModel field.
        c.pokeball = Ui(p, "Pokeball", typeof(Pokeball));
        c.pokeball.GetComponent<Pokeball>().pokeballModel = Art("PokeballModel", c.pokeball.transform).transform;
        return c.gameObject;
    }

    static GameObject SokobanChallengePanel()
    {
        var c = Panel<SokobanChallengePanelController>("SokobanChallengePanel", out var p);
        c.statContainer = Ui(p, "StatContainer");
        var s = c.statContainer.transform;
        c.challengeIdText = Txt(s, "ChallengeIdText");
        c.numMovesText = Txt(s, "NumMovesText");
        c.bestNumMovesText = Txt(s, "BestNumMovesText");
        c.handImage = Ui(p, "HandImage", typeof(RawImage), typeof(CanvasGroup));
        c.tapImage = Ui(p, "TapImage", typeof(RawImage));
        c.menuButtons = Ui(p, "MenuButtons");
        c.shopButton = Btn(c.menuButtons.transform, "ShopButton");
        foreach (var b in new[] { "OptionsButton", "CharactersButton", "ChallengesButton" }) Btn(c.menuButtons.transform, b);
        c.functionButtons = Ui(p, "FunctionButtons");
        foreach (var b in new[] { "UndoButton", "ResetButton", "HintButton" }) Btn(c.functionButtons.transform, b);
        c.hintStatusTag = Blinking(p, "HintStatusTag");   // not in a group that HideAll turns off: its timer reads it
        Txt(c.hintStatusTag.transform, "HintStatusText");
        c.gameOverButtons = Ui(p, "GameOverButtons");
        Btn(c.gameOverButtons.transform, "ContinueButton");
        c.wonShareButton = Btn(c.gameOverButtons.transform, "WonShareButton");
        c.polaroid = Ui(c.gameOverButtons.transform, "Polaroid", typeof(RawImage));
        c.polaroidImage = Ui(c.polaroid.transform, "PolaroidImage", typeof(RawImage)).GetComponent<RawImage>();
        c.wonText = Txt(p, "WonText", "Solved!");
        return c.gameObject;
    }

    static GameObject ChallengesListPanel()
    {
        var c = Panel<ChallengesListPanelController>("ChallengesListPanel", out var p);
        // Unlike the character snap, this one gets no extra ScrollSnap component.
        c.scrollSnap = Snap(p, "ScrollSnap", out c.scrollSnapContent, c.OnItemChanged, c.OnItemChangedEnd);
        Btn(p, "CloseButton");
        var item = Ui(null, "ChallengeListItem", typeof(ChallengeListItem)).GetComponent<ChallengeListItem>();
        var t = item.transform;
        item.idText = Txt(t, "IdText");
        item.selectButton = Btn(t, "SelectButton");
        item.newTag = Txt(t, "NewTag", "NEW").gameObject;
        item.newTag.SetActive(false);   // shown once a level is unlocked
        item.unlockButton = Btn(t, "UnlockButton");
        item.unlockButtonText = Txt(item.unlockButton.transform, "UnlockButtonText", "Unlock");
        item.mapPreviewContainer = Ui(t, "MapPreviewContainer").transform;
        // The order here is Summer, Autumn, Winter, Quantum, which differs from the themes array
        // in BuildGameManager.
        item.wallPrefabs = new[] { Art("PreviewWallSummer"), Art("PreviewWallAutumn"), Art("PreviewWallWinter"), Art("PreviewWallQuantum") };
        item.boxPrefab = Art("PreviewBox");
        c.sampleListItem = item.gameObject;
        return c.gameObject;
    }

    static GameObject ShopPanel()
    {
        var c = Panel<ShopPanelController>("ShopPanel", out var p);
        c.premiumButton = Btn(p, "PremiumButton").GetComponent<Button>();
        c.premiumPriceText = Txt(c.premiumButton.transform, "PremiumPriceText");
        c.premiumDescText = Txt(c.premiumButton.transform, "PremiumDescText", "Unlimited hints, no ads");
        c.removeAdsButton = Btn(p, "RemoveAdsButton").GetComponent<Button>();
        c.removeAdsPriceText = Txt(c.removeAdsButton.transform, "RemoveAdsPriceText");
        c.removeAdsDescText = Txt(c.removeAdsButton.transform, "RemoveAdsDescText", "Remove all ads");
        c.buyHintsPriceText = Txt(Btn(p, "BuyHintsButton").transform, "BuyHintsPriceText");
        c.watchAdButton = Btn(p, "WatchAdButton").GetComponent<Button>();
        c.adStatusText = Txt(c.watchAdButton.transform, "AdStatusText");
        Btn(p, "CloseButton");
        return c.gameObject;
    }

    // ---- the GameManager object and the map prefabs ----
    static void BuildGameManager(GameObject go)
    {
        // The prefabs from here to the helicopter are built once and shared by every MapManager on
        // the object.
        var logo = Art("Logo");
        var bird = Pre("Bird", null, typeof(Bird));
        Art("model", bird.transform);
        string[] themes = { "Summer", "Winter", "Autumn", "Quantum" };
        // Index 0 is Summer, 1 Winter, 2 Autumn and 3 Quantum, the order used by the assignments
        // below. Each theme gets one ground, a tree and a rock, and one road.
        var g = themes.Select(n => new[] { Art("Ground" + n) }).ToArray();
        var trees = themes.Select(n => new[] { Art("Tree" + n), Art("Rock" + n) }).ToArray();
        // Road names all start with "Road", which Commands.Glyph draws as an open cell.
        var roads = themes.Select(n => Art("Road" + n)).ToArray();
        var road = Art("Road");
        // The helicopter has blades and a model as cube children, a fly speed of 10, and a
        // self-destroying pickup particle.
        var heli = Pre("Helicopter", null, typeof(AudioSource), typeof(Helicopter));
        var h = heli.GetComponent<Helicopter>();
        h.flySpeed = 10f;
        h.blades = Art("Blades", heli.transform).transform;
        h.pickupParticlePrefab = Particle("PickupParticle");
        Art("model", heli.transform);

        // GetComponents<MapManager> returns each component on the object that is a MapManager, and
        // every one gets the same prefabs.
        foreach (var m in go.GetComponents<MapManager>())
        {
            m.logoPrefab = logo;
            m.birdPrefab = bird;
            m.summerGroundsPrefabs = g[0]; m.summerTreesPrefabs = trees[0]; m.summerRoadPrefab = roads[0];
            m.winterGroundsPrefabs = g[1]; m.winterTreesPrefabs = trees[1]; m.winterRoadPrefab = roads[1];
            m.autumnGroundsPrefabs = g[2]; m.autumnTreesPrefabs = trees[2]; m.autumnRoadPrefab = roads[2];
            m.quantumnGroundsPrefabs = g[3]; m.quantumnObjectsPrefabs = trees[3]; m.quantumnRoadPrefab = roads[3];
            m.roadPrefab = road;
        }

        var sokoban = go.GetComponent<SokobanMapManager>();
        // The box is tagged, kinematic and has a 1x1x1 trigger. Its two materials are brown and
        // gold. Commands.Glyph draws it as '$'.
        var box = Art("WoodBox", null, typeof(WoodBox));
        box.tag = "WoodBox";
        Kinematic(box);
        var wb = Box<WoodBox>(box, true, Vector3.one);
        wb.normalMaterial = new Material(Shader.Find("Standard")) { color = new Color(0.6f, 0.4f, 0.2f) };
        wb.onSwitchMaterial = new Material(Shader.Find("Standard")) { color = new Color(0.9f, 0.7f, 0.2f) };
        sokoban.woodBoxPrefab = box;
        // The switch has a flat trigger, 1 x 0.5 x 1, with a base and a button cube as children;
        // Commands.Glyph draws it as '.'.
        var sw = Pre("Switch", null, typeof(Switch));
        sw.tag = "Switch";
        var s = Box<Switch>(sw, true, new Vector3(1, 0.5f, 1));
        s.switchBase = Art("SwitchBase", sw.transform).transform;
        s.switchButton = Art("SwitchButton", sw.transform).transform;
        sokoban.switchPrefab = sw;
        // The same helicopter template serves as the Sokoban pickup plane and the free gift's
        // reward plane.
        sokoban.pickupPlane = heli;
        // The arrow model is a child that carries BackForthMovement, while the root carries
        // Follow; Commands.Map finds the Follow component and reads its rotation.
        var arrow = Pre("HintArrow", null, typeof(Follow));
        Art("Arrow", arrow.transform, typeof(BackForthMovement));
        sokoban.hintArrowPrefab = arrow;

        // Unlike the box and the characters, the gift's Rigidbody is not made kinematic, and its
        // collider is solid rather than a trigger.
        var gift = Pre("GiftBox", null, typeof(Rigidbody), typeof(GiftBox));
        var gb = Box<GiftBox>(gift, false, Vector3.one);
        gb.giftBoxModel = Art("GiftBoxModel", gift.transform);
        gb.boxMaterials = new[] { new Material(Shader.Find("Standard")) { color = Color.red }, new Material(Shader.Find("Standard")) { color = Color.blue } };
        var freeGift = go.GetComponent<FreeGiftMapManager>();
        freeGift.rewardPlane = heli;
        freeGift.giftBox = gift;

        // A single show-up particle template is shared by every character.
        var showUp = Particle("ShowUpParticle", false);

        var gm = go.GetComponent<GameManager>();
        // There are six characters, and the first three are unlocked by default. Each id apart
        // from "random_character" comes from a Purchaser constant.
        gm.playerPrefabs = new[]
        {
            Player("Random", "random_character", true, showUp),
            Player("Alien Woman", Purchaser.kProductIDUnlockAlienWoman, true, showUp),
            Player("Bear", Purchaser.kProductIDUnlockBear, true, showUp),
            Player("Chicken", Purchaser.kProductIDUnlockChicken, false, showUp),
            Player("Sun Flower", Purchaser.kProductIDUnlockSunFlower, false, showUp),
            Player("Zombie", Purchaser.kProductIDUnlockZombie, false, showUp),
        };
        go.GetComponent<FreeHintManager>().timeSpans = new[] { 5, 10, 30, 60 };
        go.GetComponent<DailyRewardManager>().daysInARowRewards = new[] { 20, 30, 40, 50 };
        var gifts = go.GetComponent<GiftManager>();
        gifts.freeGiftSpans = new[] { 0, 30, 60, 180 };
        gifts.freeGiftValues = new[] { 50, 60, 80, 100 };
        var challenges = go.GetComponent<ChallengeManager>();
        challenges.challengeSpans = new[] { 0, 5, 15, 30, 60 };
        challenges.rewardValues = new[] { 20, 25, 30, 40 };
    }

    // A character prefab: root with its script, kinematic body and trigger box, and a "model" child.
    static GameObject Player(string name, string id, bool unlocked, GameObject showUp)
    {
        // Each character root is tagged "Player", kinematic, and has a 0.8 x 1 x 0.8 trigger.
        var go = Pre(name, null, typeof(Player));
        go.tag = "Player";
        Kinematic(go);
        var p = Box<Player>(go, true, new Vector3(0.8f, 1, 0.8f));
        // The child must stay named "model", because the Blink setup below finds its renderer by
        // that name.
        Art("model", go.transform, typeof(Animator), typeof(AnimationEvents));
        p.showUpParticle = showUp;
        p.playerName = name;
        p.playerId = id;
        p.defaultUnlocked = unlocked;
        // The speak sounds are a single blank clip, which needs blankClip from BuildGame.
        p.speakSounds = new[] { blankClip };
        p.gameObject.AddComponent<Blink>().renderer2 = p.transform.Find("model").GetComponent<MeshRenderer>();
        return p.gameObject;
    }
}
