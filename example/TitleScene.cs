using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The "Title Screen" scene (build index 0) as the Unity editor would have saved it: the camera, the
/// persistent game manager with its sound manager, brick holder and game UI canvas, the title menu,
/// the title animation, the loading bar, the settings canvas and the analytics object.
/// </summary>
public static class TitleScene
{
    public static void Build()
    {
        MainCamera();
        BuildManager();

        GameObject mixpanel = new GameObject("MixpanelController");
        mixpanel.AddComponent<MixpanelController>().versionNumber = "1.0";

        // The title menu; Game_Manager_Script.tapStart hides it by name ("Title UI").
        GameObject titleUI = Wire.UI(null, "Title UI", typeof(Canvas));
        GameObject credits = Label(titleUI, "CreditsBoard", "CREDITS").gameObject;
        credits.SetActive(false);
        Title_Screen_Controller title = titleUI.AddComponent<Title_Screen_Controller>();
        Wire.Set(title, "creditsBoard", credits);
        Button(titleUI, "StartButton", title.start);
        Button(titleUI, "RecordsButton", title.LoadRecords);
        Button(titleUI, "SettingsButton", title.Settings);
        Button(titleUI, "CreditsButton", title.ToggleCredits);

        // The title art that TitleScreenAnim drops and shakes.
        GameObject titleScreen = new GameObject("Title Screen");
        GameObject drop = Wire.Child(titleScreen, "TitleDrop", typeof(SpriteRenderer));
        drop.transform.position = new Vector3(0.12f, 8f, 0f);
        GameObject shake = Wire.Child(titleScreen, "TitleShake", typeof(SpriteRenderer));
        shake.transform.position = new Vector3(0f, 1.5f, 0f);
        TitleScreenAnim anim = titleScreen.AddComponent<TitleScreenAnim>();
        anim.smashTitle = drop;
        anim.crusadersTitle = shake;
        anim.crusadersFrame2 = new Sprite("titleFrame2", new Vector2(8f, 2f));

        // The loading bar that Game_Manager_Script.AsyncLevelLoading fills.
        GameObject loading = Wire.UI(null, "LoadingScreen", typeof(Canvas));
        Img(loading, "Replay Overlay Final Slider Bar").fillAmount = 0f;

        BuildSettings();
    }

    /// <summary>
    /// The persistent manager and everything under it. When the title scene loads again this copy
    /// is made too, and PhaseLevelHandler.checkInstance destroys it (Unity's persistent-manager pattern).
    /// </summary>
    static void BuildManager()
    {
        GameObject root = new GameObject("Game_Manager");
        Game_Manager_Script gm = root.AddComponent<Game_Manager_Script>();
        root.AddComponent<AdManager>();
        PhaseLevelHandler phase = root.AddComponent<PhaseLevelHandler>();
        HostAssets.WirePhaseLevelHandler(phase);
        root.AddComponent<GameObjectScaling>();
        root.AddComponent<BrickDevlopmentSettings>();
        gm.minBallSpeed = 8f;
        gm.maxBallSpeed = 20f;
        gm.paddle_Speed = 10f;
        gm.paddle_Size = 3f;
        gm.swipe_On = false;

        Sound_Manager sound = BuildSoundManager(root);
        gm.Sound_Manager = sound.gameObject;
        gm.Brick_Manager = Wire.Child(root, "Brick_Manager");
        BuildGameUI(root, gm, sound);
    }

    static Sound_Manager BuildSoundManager(GameObject root)
    {
        GameObject go = Wire.Child(root, "Sound_Manager", typeof(AudioSource));
        Sound_Manager sm = go.AddComponent<Sound_Manager>();
        sm.audioSource = go.GetComponent<AudioSource>();
        sm.fireball = Wire.Child(go, "Fireball", typeof(AudioSource)).GetComponent<AudioSource>();
        sm.musicPlayer = Wire.Child(go, "MusicPlayer", typeof(AudioSource)).GetComponent<AudioSource>();
        sm.comboPlayer = Wire.Child(go, "ComboPlayer", typeof(AudioSource)).GetComponent<AudioSource>();
        sm.brickBreak = Wire.Child(go, "BrickBreak", typeof(AudioSource)).GetComponent<AudioSource>();
        sm.faceTransitionSource = Wire.Child(go, "FaceTransition", typeof(AudioSource)).GetComponent<AudioSource>();
        sm.explosionSource = Wire.Child(go, "Explosion", typeof(AudioSource)).GetComponent<AudioSource>();
        // Every clip field gets a blank clip named after the field.
        foreach (FieldInfo f in typeof(Sound_Manager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
        {
            if (f.FieldType == typeof(AudioClip))
            {
                f.SetValue(sm, new AudioClip(f.Name));
            }
        }
        AudioClip[] sounds = new AudioClip[16];
        for (int i = 0; i < sounds.Length; i++)
        {
            sounds[i] = new AudioClip("brickSound" + i);
        }
        Wire.Set(sm, "sounds", sounds);
        return sm;
    }

    /// <summary>
    /// The persistent game UI canvas "Game_UI". Child 17 must be the pause screen
    /// (Game_Manager_Script.Pause uses GetChild(17)); Game_UI_Manager is added after the children so
    /// their Start runs first (UI_Effects keeps the start scale).
    /// </summary>
    static void BuildGameUI(GameObject root, Game_Manager_Script gm, Sound_Manager sound)
    {
        GameObject ui = Wire.UI(root, "Game_UI", typeof(Canvas));

        // 0: the paddle buttons and the magnet button (found by name "ButtonUI").
        GameObject buttonUI = Wire.UI(ui, "ButtonUI", typeof(CanvasGroup));
        Pad(buttonUI, "LeftButton", gm.goLeftTouch, gm.goLeftRemove);
        Pad(buttonUI, "RightButton", gm.goRightTouch, gm.goRightRemove);
        Wire.UI(buttonUI, "MagnetButton", typeof(Image), typeof(Button), typeof(ButtonMessage)); // ButtonMessage adds its own listener
        // 1: the swipe area.
        GameObject swipe = Pad(ui, "SwipeArea", gm.setTrackTrue, gm.setTrackFalse);
        swipe.AddComponent<CanvasGroup>();
        // 2..16: the game HUD.
        Button pause = Button(ui, "PauseButton", gm.Pause);
        Text scoreLabel = Label(ui, "ScoreLabel", "SCORE");
        Text score = Label(ui, "ScoreText", "000000000");
        GameObject progressBar = Wire.UI(ui, "ProgressBar", typeof(Slider));
        Image progressHandle = Img(progressBar, "ProgressHandle");
        GameObject progressCrate = Wire.UI(progressBar, "ProgressCrate", typeof(Image), typeof(UI_Effects));
        Image progressIcon = Img(progressBar, "ProgressIcon");
        Text progress = Label(ui, "ProgressText", "");
        Image phaseImg = Img(ui, "PhaseImage");
        Text phase = Label(ui, "PhaseText", "");
        Text comboLabel = Label(ui, "ComboLabel", "COMBO");
        Text combo = Label(ui, "ComboCount", "");
        Image livesImg = Img(ui, "LivesIcon");
        livesImg.sprite = new Sprite("livesIcon", Vector2.one);
        Text livesDisplay = Label(ui, "LivesText", "");
        GameObject lives = Label(ui, "LivesPopup", "").gameObject;
        lives.AddComponent<CanvasGroup>().alpha = 0f;
        GameObject coolDown = Img(ui, "CoolDown").gameObject;
        Img(coolDown, "ComboBG", typeof(Animator));
        Img(coolDown, "CoolDownFill");
        GameObject paddlePowerUp = Img(ui, "PPowerupBG").gameObject;
        Img(paddlePowerUp, "PPowerupCoolDownFill");
        GameObject ballPowerUp = Img(ui, "BPowerupBG").gameObject;
        Img(ballPowerUp, "BPowerupCoolDownFill");
        // 17: the pause screen, hidden while playing and shown while paused by Pause().
        if (ui.transform.childCount != 17)
        {
            throw new InvalidOperationException("Game_UI: the pause screen must be child 17, not " + ui.transform.childCount);
        }
        Img(ui, "PauseScreen").gameObject.SetActive(false);

        // The pause menu.
        Img(ui, "PauseFade").color = new Color(0, 0, 0, 0);
        Label(ui, "PauseCounter", "");
        GameObject pauseText = Label(ui, "PauseText", "PAUSED").gameObject;
        pauseText.SetActive(false);
        Slider music = Slide(ui, "MusicVol", 0f, 1f, 1f);
        Slider sfx = Slide(ui, "SFXVol", 0f, 1f, 1f);
        music.onValueChanged.AddListener(v => sound.ValueChanged());
        sfx.onValueChanged.AddListener(v => sound.ValueChanged());
        GameObject xButton = Button(ui, "XButton", gm.Pause).gameObject;
        GameObject tapOut = Button(ui, "TapOut", gm.Pause).gameObject;
        Button adButton = Button(ui, "AdButton", null);
        Button restart = Button(ui, "RestartButton", null);
        Button home = Button(ui, "HomeButton", null);
        Button menu = Button(ui, "MenuButton", null);
        GameObject replay = Button(ui, "ReplayButton", gm.tapStart).gameObject;
        GameObject instructions = Img(ui, "Instructions", typeof(Animator)).gameObject;
        Label(instructions, "InstructionsText", "");

        // The tutorial pop-up (its Animator slides it away), and "Tutorial UI", the control hints
        // that the ball hides on launch.
        GameObject tutorialPopup = Wire.UI(ui, "TutorialPopup", typeof(Animator));
        Image tutorialImg = Img(tutorialPopup, "TutorialImage");
        Text tutorialText = Label(tutorialPopup, "TutorialText", "");
        GameObject tutorialUI = Wire.UI(ui, "Tutorial UI");
        GameObject leftHint = Wire.UI(tutorialUI, "LeftHint");
        GameObject rightHint = Wire.UI(tutorialUI, "RightHint");
        GameObject dragHint = Wire.UI(tutorialUI, "TutorialDragging");
        Tutorial_UI_Script hints = tutorialUI.AddComponent<Tutorial_UI_Script>();
        hints.Left = leftHint;
        hints.Right = rightHint;
        hints.Swipe = dragHint;

        // The release slider: a world object dragged with the mouse, kept below the play field.
        GameObject slide = Wire.Child(ui, "Slide", typeof(BoxCollider2D), typeof(Button_Slide_Script));
        slide.GetComponent<BoxCollider2D>().isTrigger = true;
        slide.transform.position = new Vector3(0f, -12f, 0f);

        // The transition face, the confirmation box, the bonus timer.
        Image faceFade = Img(ui, "TransitionFaceFade");
        faceFade.color = new Color(0, 0, 0, 0);
        faceFade.enabled = false;
        Image face = Img(ui, "TransitionFace");
        face.enabled = false;
        GameObject confirmation = Img(ui, "ConfirmationBox").gameObject;
        Label(confirmation, "ConfirmationText", "");
        Button yes = Button(ui, "YesButton", null);
        Button no = Button(ui, "NoButton", null);
        GameObject bonusTimer = Wire.UI(ui, "BonusTimer", typeof(Image), typeof(UI_Effects));
        Text timer = Label(bonusTimer, "BonusTimerText", "30");
        GameObject creditsButton = Wire.UI(ui, "GameCredits");

        Game_UI_Manager m = ui.AddComponent<Game_UI_Manager>();
        adButton.onClick.AddListener(m.showAdConfirmation);
        restart.onClick.AddListener(m.showRestartConfirmation);
        home.onClick.AddListener(m.showHomeConfirmation);
        menu.onClick.AddListener(m.backToMenu);
        yes.onClick.AddListener(m.yesButtonConfirmAction);
        no.onClick.AddListener(m.hideAdConfirmation);

        CanvasGroup controls = buttonUI.GetComponent<CanvasGroup>();
        Wire.Set(gm, "control_Buttons", controls);
        Wire.Set(gm, "GameUI", ui);
        Wire.Set(m, "control_Buttons", controls);
        m.Swipe = swipe.GetComponent<CanvasGroup>();
        m.menuButton = menu.gameObject;
        m.adButton = adButton.gameObject;
        m.XButton = xButton;
        m.tapOutButton = tapOut;
        m.pausebutton = pause;
        Wire.Set(m, "progressText", progress);
        Wire.Set(m, "scoreText", score);
        Wire.Set(m, "scoreLabelText", scoreLabel);
        Wire.Set(m, "phaseText", phase);
        Wire.Set(m, "ComboText", comboLabel);
        Wire.Set(m, "tutorialText", tutorialText);
        Wire.Set(m, "livesDisplay", livesDisplay);
        Wire.Set(m, "timerCountdown", timer);
        Wire.Set(m, "combo", combo);
        Wire.Set(m, "tutorialImg", tutorialImg);
        Wire.Set(m, "livesImg", livesImg);
        Wire.Set(m, "progressHandle", progressHandle);
        m.Lives = lives;
        Wire.Set(m, "pause", pause.gameObject);
        m.MusicVol = music.gameObject;
        m.SFXVol = sfx.gameObject;
        m.PauseText = pauseText;
        m.progressBar = progressBar;
        m.progressBarSlider = progressBar.GetComponent<Slider>();
        m.progressCrate = progressCrate;
        foreach (string s in new[] { "onPause", "onPlay", "creditsEnter", "creditsExit", "faceGame", "faceGameOver" })
        {
            Wire.Set(m, s, new Sprite(s, Vector2.one));
        }
        m.comboCool = coolDown;
        m.BallP = ballPowerUp;
        m.PaddleP = paddlePowerUp;
        m.progressObj = progressIcon.gameObject;
        m.phaseImg = phaseImg.gameObject;
        m.restart = restart.gameObject;
        m.home = home.gameObject;
        m.gameOverReplay = replay;
        m.tutorialUI = tutorialPopup;
        m.transitionFace = face.gameObject;
        m.transitionFaceFade = faceFade.gameObject;
        m.creditsButton = creditsButton;
        m.confirmationBoxBG = confirmation;
        m.yesThumb = yes.gameObject;
        m.noThumb = no.gameObject;
        m.bonusTimer = bonusTimer;
        m.instructions = instructions;
    }

    /// <summary>The settings canvas (Prototype_SettingsManager); its labels are matched by name.</summary>
    static void BuildSettings()
    {
        GameObject canvas = Wire.UI(null, "Settings", typeof(Canvas));
        GameObject swipe = Wire.UI(canvas, "SwipeToggle", typeof(Toggle));
        Slider speed = Slide(canvas, "PaddleSpeedSlider", 1f, 20f, 10f);
        Slider size = Slide(canvas, "PaddleSizeSlider", 1f, 6f, 3f);
        Slider ball = Slide(canvas, "BallSpeedSlider", 4f, 20f, 8f);
        GameObject[] labels =
        {
            Label(canvas, "Paddle_SpeedValue", "").gameObject,
            Label(canvas, "PaddleSizeValue", "").gameObject,
            Label(canvas, "Ball_SpeedValue", "").gameObject,
        };
        Prototype_SettingsManager settings = canvas.AddComponent<Prototype_SettingsManager>();
        Wire.Set(settings, "swipeOn", swipe);
        Wire.Set(settings, "paddleSpeed", speed.gameObject);
        Wire.Set(settings, "paddleSize", size.gameObject);
        Wire.Set(settings, "ballSize", ball.gameObject);
        Wire.Set(settings, "settingsValues", labels);
        Button(canvas, "SettingsStartButton", settings.startGame);
    }

    // ---- small builders shared with OtherScenes ----

    internal static Camera MainCamera()
    {
        GameObject go = new GameObject("Main Camera", typeof(Camera));
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0f, 0f, -10f);
        Camera cam = go.GetComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 6f;
        return cam;
    }

    internal static Text Label(GameObject parent, string name, string text)
    {
        Text t = Wire.UI(parent, name, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    internal static Image Img(GameObject parent, string name, params Type[] more)
    {
        Type[] all = new Type[more.Length + 1];
        all[0] = typeof(Image);
        more.CopyTo(all, 1);
        return Wire.UI(parent, name, all).GetComponent<Image>();
    }

    /// <summary>A button (Image + Button) whose onClick calls the handler, as the inspector wires it.</summary>
    internal static Button Button(GameObject parent, string name, UnityAction onClick)
    {
        Button b = Wire.UI(parent, name, typeof(Image), typeof(Button)).GetComponent<Button>();
        if (onClick != null)
        {
            b.onClick.AddListener(onClick);
        }
        return b;
    }

    internal static Slider Slide(GameObject parent, string name, float min, float max, float value)
    {
        Slider s = Wire.UI(parent, name, typeof(Slider)).GetComponent<Slider>();
        s.minValue = min;
        s.maxValue = max;
        s.value = value;
        return s;
    }

    /// <summary>A control with pointer down/up handlers (an EventTrigger in Unity).</summary>
    static GameObject Pad(GameObject parent, string name, Action down, Action up)
    {
        GameObject go = Wire.UI(parent, name, typeof(Image));
        Wire.Pointer(go, down, up);
        return go;
    }
}
