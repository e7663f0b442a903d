/*
 * Runs the game's canvas: it shows and hides groups of HUD, pause, game-over, tutorial and
 * confirmation widgets, and each frame it refreshes the progress, phase, score, lives, combo,
 * bonus-timer and power-up cooldown displays. It reads shared state from the Game_Manager_Script
 * and PhaseLevelHandler singletons, which must exist before Start caches them. The public scene
 * handlers (titleScreenLoad, gameSceneLoaded, gameOverLoaded, achievementsLoaded) rearrange the
 * widgets for each scene. Scene changes go through showTransition, which tweens a face sprite and
 * a fade and then loads the stored scene name. The next scene's handler calls hideTransition after
 * a one-second real-time countdown whenever replayFaceShowing is set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/**
Game_UI_Manager
This script will go hand in hand with the Game_Manager_Script for setting the active UI elements in the scene.
*/
public class Game_UI_Manager : MonoBehaviour {
    /// <summary>
    /// Hidden by setting alpha 0 and turning off raycasts when swipe input is on. disableSwipe
    /// turns raycasts back on but leaves the alpha unchanged.
    /// </summary>
    [SerializeField] CanvasGroup control_Buttons;
    /// <summary>
    /// Its blocksRaycasts flag decides whether the swipe area receives touches.
    /// </summary>
    public CanvasGroup Swipe;

    /// <summary>
    /// These four buttons are shown together by pauseGame and hidden together by play.
    /// </summary>
    [SerializeField] public GameObject menuButton;
    [SerializeField] public GameObject adButton;
    [SerializeField] public GameObject XButton;
    [SerializeField] public GameObject tapOutButton;
    public Button pausebutton;
    [SerializeField] Text progressText;
    [SerializeField] Text scoreText;
    [SerializeField] Text scoreLabelText;
    [SerializeField] Text phaseText;
    [SerializeField] Text ComboText;
    [SerializeField] Text tutorialText;
    [SerializeField] Text livesDisplay;
    [SerializeField] Text timerCountdown;
    [SerializeField] Text combo;
    [SerializeField] Image tutorialImg;
    [SerializeField] Image livesImg;
    [SerializeField] Image progressHandle;
    Image faceFadeImg;
    Image progressImg;
    private Animator tutorialAnim;
    private Animator progressAnim;
    /// <summary>
    /// Seconds left in the bonus stage. Update counts it down with scaled time while
    /// PhaseLevelHandler.bonus is true, and HideBonusTimer puts it back to 30.
    /// </summary>
    private float timerNum = 30;
    /// <summary>
    /// Text on the Lives object. It mirrors livesDisplay in both text and colour.
    /// </summary>
    Text livesParticle;
    public GameObject Lives;
    [SerializeField] GameObject pause;
    public GameObject MusicVol;
    public GameObject SFXVol;
    public GameObject PauseText;
    public GameObject progressBar;
    public Slider progressBarSlider;
    public GameObject progressCrate;

    [SerializeField] Sprite onPause;
    [SerializeField] Sprite onPlay;
    [SerializeField] Sprite creditsEnter;
    [SerializeField] Sprite creditsExit;
    [SerializeField] Sprite faceGame;
    [SerializeField] Sprite faceGameOver;

    RectTransform comboTextRect;
    RectTransform comboCoolRect;
    RectTransform BallRect;
    RectTransform PaddleRect;
    RectTransform menuRect;
    RectTransform PPowerUpDown;
    RectTransform BPowerUpDown;
    /// <summary>
    /// Power-up timers: a negative value counts up toward zero while the power is active, and -10
    /// is the idle value set in Start. The fill images use InverseLerp, which clamps, so any
    /// negative value shows as an empty fill.
    /// </summary>
    [HideInInspector] public float ballpowerUpTimer;
    [HideInInspector] public float paddlepowerUpTimer;
    /// <summary>
    /// Upper bounds for the cooldown fill. They are read here but never assigned in this class.
    /// </summary>
    [HideInInspector] public float maxPaddleTimer;
    [HideInInspector] public float maxBallTimer;

    [SerializeField] public GameObject comboCool;
    [SerializeField] public GameObject BallP;
    [SerializeField] public GameObject PaddleP;
    [SerializeField] public GameObject progressObj;
    [SerializeField] public GameObject phaseImg;
    [SerializeField] public GameObject restart;
    [SerializeField] public GameObject home;
    [SerializeField] public GameObject gameOverReplay;
    [SerializeField] public GameObject tutorialUI;
    [SerializeField] public GameObject transitionFace;
    [SerializeField] public GameObject transitionFaceFade;
    [SerializeField] public GameObject creditsButton;
    [SerializeField] public GameObject confirmationBoxBG;
    [SerializeField] public GameObject yesThumb;
    [SerializeField] public GameObject noThumb;
    [SerializeField] public GameObject bonusTimer;
    [SerializeField] public GameObject dialog;
    public GameObject instructions;

    Game_Manager_Script gameManager;
    PhaseLevelHandler phaseScript;
    Ball_Behaviour ballScript;
    Paddle_Movement_Script paddleScript;
    Sound_Manager soundManager;
    /// <summary>
    /// Tells which action the confirmation box is asking about. The show*Confirmation methods set
    /// it, and showConfirmationBox and yesButtonConfirmAction read it.
    /// </summary>
    ButtonPress currentState;
    /// <summary>
    /// Box position captured just before it slides out. hideAdElements restores it so the next
    /// MoveFrom starts from the same spot.
    /// </summary>
    Vector3 startPositionAdCnfrm;
    /// <summary>
    /// Scene name stored by showTransition so that the loadScene tween callback, which takes no
    /// arguments, knows what to load.
    /// </summary>
    string sceneLoad;
    bool speedOn = false;
    /// <summary>
    /// False means the ball power-up has expired but its effect has not yet been undone.
    /// powerUpCoolDown sets it true again once it calls the matching reset.
    /// </summary>
    bool ballReset = false;
    bool showCredits = false;
    bool bonusTutorialOnce = false;
    bool halfwayTutorial = false;
    bool fiveLeftTutorial = false;
    /// <summary>
    /// Last score drawn. Update redraws only when the manager's score differs, so a score that
    /// stays at 0 is never redrawn after Start.
    /// </summary>
    int lastScore = 0;

    /// <summary>
    /// The three actions the shared confirmation box can confirm.
    /// </summary>
    enum ButtonPress : int { Ad, Restart, Home };
    
    /// <summary>
    /// Caches the singletons and puts every widget in its hidden or default state before any scene
    /// handler runs.
    /// </summary>
    void Start() 
    {
        //Fetching the needed scripts from the scene & getting the UI elements we want to hide/show
        gameManager = Game_Manager_Script.instance;
        phaseScript = PhaseLevelHandler.instance;
        // Replaced with null further down. gameSceneLoaded later assigns the ball from
        // Game_Assets.
        ballScript = gameManager.ballScript;        
        soundManager = gameManager.soundMngr;

        Game_Assets.PauseCounter.GetComponent<Text>().text = string.Empty;
        Game_Assets.PauseFade.GetComponent<Image>().color = new Color(0, 0, 0, 0);

        MusicVol.GetComponent<Slider>().value = 1;
        SFXVol.GetComponent<Slider>().value = 1;

        progressBarSlider = progressBar.GetComponent<Slider>();
        // Slider range is the points still needed for this phase, for example 20 transition points
        // with progress 0 gives a maxValue of 20. Update then sets the value to progress.
        progressBarSlider.maxValue = phaseScript.pointsForTransition - gameManager.progress;
        progressBar.SetActive(false);

        MusicVol.SetActive(false);
        SFXVol.SetActive(false);
        XButton.SetActive(false);
        tapOutButton.SetActive(false);
        adButton.SetActive(false);

        menuButton.SetActive(false);
        creditsButton.SetActive(false);
        showCredits = false;

        livesDisplay.gameObject.SetActive(false);
        livesImg.gameObject.SetActive(false);
        creditsButton.SetActive(false);
        pause.SetActive(false);
        restart.SetActive(false);
        home.SetActive(false);
        tutorialUI.SetActive(false);
        phaseImg.SetActive(false);
        progressHandle.gameObject.SetActive(false);

        // -10 is the idle value for both timers, so neither cooldown runs until other code sets a
        // timer.
        ballpowerUpTimer = -10;
        paddlepowerUpTimer = -10;

        progressText.gameObject.SetActive(false);
        phaseText.gameObject.SetActive(false);
        ComboText.gameObject.SetActive(false);
        scoreText.gameObject.SetActive(false);
        scoreLabelText.gameObject.SetActive(false);

        comboTextRect = combo.GetComponent<RectTransform>();
        comboCoolRect = comboCool.GetComponent<RectTransform>();
        BallRect = BallP.GetComponent<RectTransform>();
        PaddleRect = PaddleP.GetComponent<RectTransform>();
        menuRect = menuButton.GetComponent<RectTransform>();
        bonusTimer.SetActive(false);

        // The Game-scene branch of Update, and spawn, need ballScript, and gameSceneLoaded
        // supplies it before either runs.
        ballScript = null;
        paddleScript = null;
        ballReset = true;
        gameOverReplay.SetActive(false);
        livesParticle = Lives.GetComponent<Text>();

        faceFadeImg = transitionFaceFade.GetComponent<Image>();
        progressImg = progressObj.GetComponent<Image>();
        tutorialAnim = tutorialUI.GetComponent<Animator>();
        yesThumb.SetActive(false);
        noThumb.SetActive(false);
        confirmationBoxBG.SetActive(false);
        // The box defaults to the ad question until a show*Confirmation call picks another.
        currentState = ButtonPress.Ad;

        lastScore = 0;
    }

    /// <summary>
    /// Refreshes the HUD text every frame, syncs SFX volume, redraws the score when it changes and
    /// drives the bonus countdown.
    /// </summary>
    void Update() 
    {
        // Updated UI to reflect current score and current viewing level
        progressText.text = gameManager.progress.ToString() + "/" + phaseScript.pointsForTransition.ToString();
        phaseText.text = gameManager.phases.ToString();
        progressBarSlider.value = gameManager.progress;
        // Combo, lives and cooldowns read ballScript, so they update only in the scene named
        // "Game".
        if (SceneManager.GetActiveScene().name == "Game") {
            powerUpCoolDown();
            combo.text = ballScript.comboStreak.ToString() + "x";
            displayLives();
        }
        // The SFX slider sets the volume of two audio sources every frame. The music slider is not
        // read here.
        soundManager.comboPlayer.volume = SFXVol.GetComponent<Slider>().value;
        soundManager.brickBreak.volume = SFXVol.GetComponent<Slider>().value;

        //Update score if the score has changed.
        if (lastScore != Game_Manager_Script.instance.numericScore)
        {
            lastScore = Game_Manager_Script.instance.numericScore;
            DisplayScore(Game_Manager_Script.instance.numericScore);
        }
        if (PhaseLevelHandler.instance.bonus == true)
        {
            // The displayed number is the truncated timer, so 29.4 shows as "29". Because
            // Time.deltaTime is scaled, the countdown stops while timeScale is 0.
            if (timerNum >= 0)
            {
                timerNum -= Time.deltaTime;
                timerCountdown.text = ((int)timerNum).ToString();
            }
            else if (timerNum < 0)
            {
                // On expiry bonusBricks becomes pointsForTransition + progress + 1 (20 + 12 + 1 =
                // 33), progress is forced to the transition total, and monitorPoints is called.
                // This repeats each frame until bonus is cleared or HideBonusTimer resets
                // timerNum.
                PhaseLevelHandler.instance.bonusBricks = PhaseLevelHandler.instance.pointsForTransition + Game_Manager_Script.instance.progress + 1;
                Game_Manager_Script.instance.progress = PhaseLevelHandler.instance.pointsForTransition;
                PhaseLevelHandler.instance.monitorPoints();
            }
        }
    }

    /// <summary>
    /// Runs the paddle and ball power-up cooldowns. Each timer counts up from a negative value, and
    /// crossing zero triggers the matching reset. For example, a paddle timer set to -5 reaches
    /// above 0 after about five seconds of frames, and the next frame takes the reset branch.
    /// </summary>
    void powerUpCoolDown()
    {
        //Controls paddle cool down timer when using the paddle power up
        if (paddlepowerUpTimer < 0 && ballScript.paddlePowerEnable == true)
        {
            //Set timer to increase and has a limit to count to and then reset
            paddlepowerUpTimer += Time.deltaTime;
            //Display cool down light until in use
            Game_Assets.ppcoolDown.enabled = true;
            Game_Assets.ppcoolDownBG.enabled = true;
        }
        else if(paddlepowerUpTimer > 0)
        {
            // Expiry turns off the lights, returns the timer to -10, restores the paddle size and
            // clears the enable flag, so this branch runs once per use.
            Game_Assets.ppcoolDown.enabled = false;
            Game_Assets.ppcoolDownBG.enabled = false;
            paddlepowerUpTimer = -10;
            paddleScript.SizeReset();
            ballScript.paddlePowerEnable = false;
        }
        //Display lerp image from filling in to empty to symbolize timer
        Game_Assets.ppcoolDown.fillAmount = Mathf.InverseLerp(0, maxPaddleTimer, paddlepowerUpTimer);

        //Controls ball cool down timer when using the ball power up
        if (ballpowerUpTimer < 0 && ballScript.ballPowerEnable == true)
        {
            //Set timer to increase and has a limit to count to and then reset
            ballpowerUpTimer += Time.deltaTime;
            //Display cool down light until in use
            Game_Assets.bpcoolDown.enabled = true;
            Game_Assets.bpcoolDownBG.enabled = true;
        }
        else if (ballpowerUpTimer > 0 && ballScript.ballPowerEnable == true)
        {
            ballReset = false;
            ballScript.ballPowerEnable = false;
            Game_Assets.bpcoolDown.enabled = false;
            Game_Assets.bpcoolDownBG.enabled = false;
        }    
        else if (ballReset == false)
        {
            print("Reset Speed");
            ballReset = true;
            // The effect to undo is chosen by a string: "speed" restores speed, "fireball" turns
            // fire off, and any other value does nothing.
            switch (ballScript.powerUpType)
            {
                case "speed":
                    ballScript.SpeedReset();
                    break;
                case "fireball":
                    ballScript.disableFire();
                    break;
                default:
                    break;
            }
        }
        else if (ballScript.ballPowerEnable == false)
        {
            Game_Assets.bpcoolDown.enabled = false;
            Game_Assets.bpcoolDownBG.enabled = false;
        }
        //Display lerp image from filling in to empty to symbolize timer
        Game_Assets.bpcoolDown.fillAmount = Mathf.InverseLerp(0, maxBallTimer, ballpowerUpTimer);
    }

    //Turns off UI buttons and turns on Control buttons
    void enableSwipe() 
    {
        // Swipe mode makes the swipe area receive touches and hides the control buttons.
        Swipe.blocksRaycasts = true;
        disableCanvasObject(control_Buttons);
        Game_Manager_Script.instance.button_UI.SetActive(false);
    }

    //Turns off Control buttons and turns on UI buttons
    void disableSwipe() 
    {
        // Button mode stops the swipe area and lets the control buttons receive touches again.
        Swipe.blocksRaycasts = false;
        control_Buttons.blocksRaycasts = true;
        Game_Manager_Script.instance.button_UI.SetActive(true);
    }

    /// <summary>
    /// Besides hiding the game widgets, it resets the manager's lives to 5 and progress to 0, so a
    /// new run starts fresh from the title screen.
    /// </summary>
    public void titleScreenLoad()
    {
        //Shows & Hides various UI objects on the scene load of Title create by Game_Manager_Script
        pausebutton.GetComponent<Image>().sprite = onPlay;
        SetGameUIVisible(false);
        SetGameOverUIVisible(false);

        instructions.GetComponent<Image>().raycastTarget = false;

        Swipe.blocksRaycasts = false;
        control_Buttons.blocksRaycasts = false;

        XButton.SetActive(false);
        adButton.SetActive(false);
        MusicVol.SetActive(false);
        SFXVol.SetActive(false);
        tapOutButton.SetActive(false);

        Game_Manager_Script.instance.lives = 5;
        Lives.GetComponent<CanvasGroup>().alpha = 0;
        Game_Manager_Script.instance.progress = 0;
        Game_Assets.PauseFade.GetComponent<Image>().color = new Color(0, 0, 0, 0f);

        // replayFaceShowing is set by showTransition. After one real second the face is tweened
        // away to reveal this scene.
        if (Game_Manager_Script.instance.replayFaceShowing)
        {
            StartCoroutine(countdown(1.0f, hideTransition));
        }
    }

    /// <summary>
    /// Prepares the Game scene. It grabs the ball and paddle scripts first, because Update's Game
    /// branch and spawn use them.
    /// </summary>
    public void gameSceneLoaded() 
    {
        Game_Manager_Script.instance.progress = 0;
        pausebutton.GetComponent<Image>().sprite = onPause;
        ballScript = Game_Assets.Ball.GetComponent<Ball_Behaviour>();
        paddleScript = Game_Assets.paddle.GetComponent<Paddle_Movement_Script>();

        Lives.GetComponent<CanvasGroup>().alpha = 0;
        instructions.GetComponent<Image>().raycastTarget = true;

        SetGameUIVisible(true);
        SetGameOverUIVisible(false);

        //If swiping is disabled then enable buttons using disableSwipe method
        //Else enable swipe using the enableSwipe method.
        if (!Game_Manager_Script.instance.swipe_On) {
            disableSwipe();
        } else if (Game_Manager_Script.instance.swipe_On) {
            enableSwipe();
        }

        if (Game_Manager_Script.instance.replayFaceShowing)
        {
            StartCoroutine(countdown(1.0f, hideTransition));
        }
    }

    /// <summary>
    /// Zeroing both timers stops both cooldown branches, since 0 is neither below nor above zero.
    /// The paddle size goes back to 3 and the tutorial animator is told to hide.
    /// </summary>
    public void gameOverLoaded() 
    {
        ballpowerUpTimer = 0;
        paddlepowerUpTimer = 0;
        Game_Manager_Script.instance.paddle_Size = 3f;
        ResetTutorialPosition();

        SetGameUIVisible(false);
        //Sets active UI elements needed for this scene for displaying the level the player got up to & displaying the menu and Replay buttons
        SetGameOverUIVisible(true);
        Lives.GetComponent<CanvasGroup>().alpha = 0;
        Swipe.blocksRaycasts = false;
    }

    /// <summary>
    /// Same reset as gameOverLoaded but without the game-over buttons.
    /// </summary>
    public void achievementsLoaded() 
    {
        ballpowerUpTimer = 0;
        paddlepowerUpTimer = 0;
        Game_Manager_Script.instance.paddle_Size = 3f;
        ResetTutorialPosition();

        SetGameUIVisible(false);
        Lives.GetComponent<CanvasGroup>().alpha = 0;
        Swipe.blocksRaycasts = false;
    }

    /// <summary>
    /// defaultSize chooses between two fixed pixel sizes for the progress crate: 34 by 32, or 21 by
    /// 34.
    /// </summary>
    public void ChangeCrateUI(Sprite newCrate, bool defaultSize)
    {
        progressCrate.GetComponent<Image>().sprite = newCrate;

        if (defaultSize)
        {
            progressCrate.GetComponent<RectTransform>().sizeDelta = new Vector2(34f, 32f);
        }
        else
            progressCrate.GetComponent<RectTransform>().sizeDelta = new Vector2(21f,34f);
    }

    /// <summary>
    /// Only the main cooldown indicator follows visible. Both power-up cooldown lights and the
    /// progress handle are always forced off here, and powerUpCoolDown turns them back on when
    /// needed.
    /// </summary>
    void SetGameUIVisible(bool visible) 
    {
        //Sets main game UI elements visible
        //Used for switching beteen game, home, replay scenes
        Game_Assets.coolDown.enabled = visible;
        Game_Assets.coolDownBG.enabled = visible;
        Game_Assets.ppcoolDown.enabled = false;
        Game_Assets.ppcoolDownBG.enabled = false;
        Game_Assets.bpcoolDown.enabled = false;
        Game_Assets.bpcoolDownBG.enabled = false;

        progressHandle.gameObject.SetActive(false);

        livesImg.gameObject.SetActive(visible);
        livesDisplay.gameObject.SetActive(visible);
        pause.SetActive(visible);
        phaseImg.SetActive(visible);
        tutorialUI.SetActive(visible);
        // Restart, home and the pause screen (child 17) stay hidden; they appear only in the
        // pause menu.
        home.SetActive(false);
        restart.SetActive(false);
        transform.GetChild(17).gameObject.SetActive(false);
        progressText.gameObject.SetActive(visible);
        phaseText.gameObject.SetActive(visible);
        ComboText.gameObject.SetActive(visible);
        combo.gameObject.SetActive(visible);
        progressBar.SetActive(visible);
        scoreText.gameObject.SetActive(visible);
        scoreLabelText.gameObject.SetActive(visible);
    }

    /// <summary>
    /// Game-over widgets are the menu and replay buttons.
    /// </summary>
    void SetGameOverUIVisible(bool visible) 
    {
        menuButton.SetActive(visible);
        gameOverReplay.SetActive(visible);
    }

    /// <summary>
    /// Needs tutorialAnim, which Start caches.
    /// </summary>
    public void ResetTutorialPosition()
    {
        //Resets tutorial UI for next time the script is played
        tutorialAnim.SetTrigger("Hide");
    }

    /* Uses in Ball_Behaviour */

    public void ChangeLivesColor(Color p_color) 
    {
        livesDisplay.color = p_color;
        livesParticle.color = p_color;
    }

    /// <summary>
    /// Treats the progress image's position as screen coordinates and converts it with the camera.
    /// Z is then set to 0 so the emitter sits on the play plane, and the ball script spawns
    /// particles there.
    /// </summary>
    public void PhaseEmitter() 
    {
        //Returns location where the UI progress image is
        Vector3 emitterPos = Game_Assets.cam.ScreenToWorldPoint(progressImg.transform.position);
        //Adjust the returned locations Z axis to fit the particle emiter
        emitterPos = new Vector3(emitterPos.x, emitterPos.y, 0);
        //Spawns particle emitter at returned location
        ballScript.SpawnEmitterUI(emitterPos);
    }

    /* EndOf Functions communicating with other scripts */


    /* Functions for UI elements */

    //Disables this canvas object.
    void disableCanvasObject(CanvasGroup can) {
        can.blocksRaycasts = false;
        can.alpha = 0;
    }

    //Enables this canvas object.
    void enableCanvasObject(CanvasGroup can) {
        can.blocksRaycasts = true;
        can.alpha = 1;
    }

    /// <summary>
    /// Writes the manager's life count with an "x" suffix, for example 3 becomes "3x", to both
    /// lives texts.
    /// </summary>
    void displayLives() 
    {
        //Display live count multiplied by a letter for design purposes
        livesParticle.text = gameManager.lives.ToString() + "x";
        livesDisplay.text = gameManager.lives.ToString() + "x";
    }

    /// <summary>
    /// Shows the pause menu and dims the screen to alpha 0.29. It does not change Time.timeScale.
    /// </summary>
    public void pauseGame() 
    {
        pausebutton.GetComponent<Image>().sprite = onPlay;
        Game_Assets.PauseFade.GetComponent<Image>().color = new Color(0, 0, 0, 0.29f);
        // CrossFadeAlpha takes alpha on a 0 to 1 scale, so 1 fades to full opacity.
        Game_Assets.Instructions.GetComponent<Image>().CrossFadeAlpha(1, 0.1f,false);
        tapOutButton.SetActive(true);
        // Turning PauseText off and then on makes Unity run its OnEnable again, so its components
        // restart.
        PauseText.SetActive(false);
        PauseText.SetActive(true);
        XButton.SetActive(true);
        adButton.SetActive(true);
        MusicVol.SetActive(true);
        SFXVol.SetActive(true);
        restart.SetActive(true);
        home.SetActive(true);
    }

    /// <summary>
    /// Hides every pause-menu widget and clears the dim. Time.timeScale is left unchanged here, and
    /// unPause is what sets it back to 1.
    /// </summary>
    public void play() 
    {
        Game_Assets.PauseFade.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        pausebutton.GetComponent<Image>().sprite = onPause;
        
        tapOutButton.SetActive(false);
        XButton.SetActive(false);
        adButton.SetActive(false);
        MusicVol.SetActive(false);
        SFXVol.SetActive(false);
        creditsButton.SetActive(false);
        PauseText.SetActive(false);
        restart.SetActive(false);
        home.SetActive(false);
        gameOverReplay.SetActive(false);
        Game_Assets.Instructions.GetComponent<Image>().CrossFadeAlpha(0, 0.1f, false);
    }
    /// <summary>
    /// The bricks are deleted at once, while the scene loads only when the transition tween
    /// finishes.
    /// </summary>
    public void backToMenu() {
        showTransition("Title Screen");
        Game_Manager_Script.instance.deleteBricks();
    }

    /// <summary>
    /// Sets time back to normal speed. WaitForTutorialInput schedules this through countdown.
    /// </summary>
    void unPause() {
        //UnPause the game
        creditsButton.SetActive(false);
        Time.timeScale = 1f;
    }
    /* EndOf UI buttons methods. */

    /* Methods handling showing and hiding the tutorial UI */
    public void UpgradeTutorial(string upgradeText, Sprite upgradeSprite)
    {
        tutorialImg.gameObject.SetActive(true);
        tutorialText.text = upgradeText;
        tutorialImg.sprite = upgradeSprite;
        tutorialUI.SetActive(true);
        tutorialAnim.SetTrigger("Start");
    }
    public void HideUpgradeTutorial()
    {
        tutorialUI.SetActive(false);
    }
    /// <summary>
    /// Polls touches every frame until a touch begins. The break only leaves the foreach, so
    /// canReturn is what ends the while loop. It then schedules unPause after one real second and
    /// waits two more frames.
    /// </summary>
    IEnumerator WaitForTutorialInput()
    {
        bool canReturn = false;
        while (true)
        {
            foreach (Touch t in Input.touches)
            {
                if (t.phase == TouchPhase.Began)
                {
                    canReturn = true;
                    StartCoroutine(countdown(1.0f,unPause));
                    HideUpgradeTutorial();
                    break;
                }
            }
            if (canReturn)
                break;

            yield return null;
        }
        yield return null;
        yield return null;
    }

    /// <summary>
    /// Uses realtimeSinceStartup, so the wait still runs while timeScale is 0. For example, if
    /// started at 10.2 s with a delay of 1.0, the action runs one frame after the first frame at or
    /// past 11.2 s.
    /// </summary>
    IEnumerator countdown(float pauseDelay, System.Action methodToRun)
    {
        float pauseEndTime = Time.realtimeSinceStartup + pauseDelay;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return null;
        }
        yield return null;

        methodToRun();
    }
    /* EndOf tutorial methods */

    //Show additional tutorial steps.
    public void StartingTutorial()
    {
        tutorialText.text = "TAP TO LAUNCH";
        tutorialImg.sprite = livesImg.gameObject.GetComponent<Image>().sprite;
        tutorialUI.SetActive(true);
        tutorialAnim.SetTrigger("Start");
        StartCoroutine(delayImage());
    }
    public void BonusTutorial()
    {
        tutorialText.text = "EARN EXTRA\nPOINTS";
        tutorialImg.sprite = livesImg.gameObject.GetComponent<Image>().sprite;
        tutorialUI.SetActive(true);
        tutorialAnim.SetTrigger("Start");
    }
    public void Reverse()
    {
        tutorialText.text = "LET'S GO THE\nOTHER WAY";
        tutorialImg.sprite = livesImg.gameObject.GetComponent<Image>().sprite;
        tutorialUI.SetActive(true);
        tutorialAnim.SetTrigger("Start");
    }
    public void OneLife()
    {
        tutorialText.text = "ONE LIFE LEFT";
        tutorialImg.sprite = livesImg.gameObject.GetComponent<Image>().sprite;
        tutorialUI.SetActive(true);
        tutorialAnim.SetTrigger("Start");
    }
    public void PhaseProgressReport()
    {
    }
    /// <summary>
    /// WaitForSeconds uses scaled time, so the five-second wait stalls while timeScale is 0.
    /// </summary>
    IEnumerator delayImage()
    {
        yield return new WaitForSeconds(5);
        tutorialText.text = "SMASH THE\nBRICKS";
        tutorialImg.sprite = livesImg.gameObject.GetComponent<Image>().sprite;
        tutorialUI.SetActive(true);
        tutorialAnim.SetTrigger("Start");
    }

    /// <summary>
    /// Clears the two phase-report flags, which nothing else in this class reads.
    /// </summary>
    public void ResetPhaseReports()
    {
        halfwayTutorial = false;
        fiveLeftTutorial = false;
    }

    /// <summary>
    /// Shows the game-over face only when no lives remain and the target is not the title screen.
    /// All three tweens ignore timeScale so they also run while paused. The fade calls fadeAlpha
    /// from 0 to 1 over 0.5 s and then loadScene. iTween looks these up by name, so renaming either
    /// method breaks the transition.
    /// </summary>
    public void showTransition(string sceneToLoad) {
        soundManager.fadeOut();
        creditsButton.SetActive(false);
        if (Game_Manager_Script.instance.lives > 0 || sceneToLoad == "Title Screen")
        {
            transitionFace.GetComponent<Image>().sprite = faceGame;
        }
        else
        {
            transitionFace.GetComponent<Image>().sprite = faceGameOver;
        }
        transitionFace.GetComponent<Image>().enabled = true;
        faceFadeImg.enabled = true;
        sceneLoad = sceneToLoad;
        Game_Manager_Script.instance.replayFaceShowing = true;
        Game_Manager_Script.instance.soundMngr.playTransitionIn();
        iTween.RotateAdd(transitionFace, iTween.Hash("z", -360, "time", 0.5f, "easetype", "linear", "ignoretimescale", true));
        iTween.ScaleFrom(transitionFace, iTween.Hash("scale", new Vector3(0f,0f,0f), "time", 0.5f, "easetype", "linear", "ignoretimescale", true));
        iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 0.5f, "easetype", "easeOutCirc", "onupdate", "fadeAlpha", "oncomplete", "loadScene", "ignoretimescale", true));
    }

    void loadScene() {
        SceneManager.LoadScene(sceneLoad);
    }

    /// <summary>
    /// Reverses showTransition: it spins and shrinks the face, fades the overlay to 0, and restores
    /// timeScale to 1.
    /// </summary>
    public void hideTransition() {
        Game_Manager_Script.instance.replayFaceShowing = false;
        Game_Manager_Script.instance.soundMngr.playTransitionOut();
        Game_Manager_Script.instance.soundMngr.fadeIn();
        iTween.RotateAdd(transitionFace, new Vector3(0, 0, -360), 0.7f);
        iTween.ScaleTo(transitionFace, new Vector3(0, 0, 0), 1f);
        // Invoke counts in scaled time, which is why restoring timeScale to 1 at the end of this
        // method matters.
        Invoke("turnObjectOff", 0.7f);
        iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", 0.5f, "easetype", "linear", "onupdate", "fadeAlpha"));
        Time.timeScale = 1f;

        //On game start spawn ball only when showTransition has faded
        if (Game_Manager_Script.instance.lives > 0)
        {
            Invoke("spawn", 0.2f);
        }
    }
    /// <summary>
    /// Needs ballScript, which gameSceneLoaded assigns.
    /// </summary>
    void spawn() {
        ballScript.respawn();
    }
    /// <summary>
    /// Fills the shared yes/no box with the question for currentState. It slides the box in from x
    /// -100 and pushes the instructions panel 6000 units aside. hideAdConfirmation moves them back
    /// by the same amount.
    /// </summary>
    void showConfirmationBox()
    {
        yesThumb.SetActive(true);
        noThumb.SetActive(true);
        confirmationBoxBG.SetActive(true);
        soundManager.playPauseSFX();

        string confirmText = string.Empty;
        switch(currentState) {
            case ButtonPress.Ad:
                confirmText = "WATCH AN AD\nFOR\n3 EXTRA LIVES";
                break;
            case ButtonPress.Restart:
                confirmText = "RESTART\nPROGRESS WILL BE LOST";
                break;
            case ButtonPress.Home:
                confirmText = "GO HOME\nPROGRESS WILL BE LOST";
                break;
            default:
                confirmText = string.Empty;
                break;
        }
        confirmationBoxBG.GetComponentInChildren<Text>().text = confirmText;
        instructions.GetComponent<Animator>().updateMode = AnimatorUpdateMode.AnimatePhysics;

        iTween.MoveFrom(confirmationBoxBG, iTween.Hash("x", -100, "time", 0.2f, "easetype", "linear", "ignoretimescale", true));
        iTween.MoveAdd(instructions, iTween.Hash("x", 6000, "time", 0.2f, "easetype", "linear", "ignoretimescale", true));
    }

    public void showAdConfirmation() {
        currentState = ButtonPress.Ad;
        showConfirmationBox();
    }

    public void showHomeConfirmation() {
        currentState = ButtonPress.Home;
        showConfirmationBox();
    }

    public void showRestartConfirmation() {
        currentState = ButtonPress.Restart;
        showConfirmationBox();
    }

    /// <summary>
    /// Runs the confirmed action for currentState. Ad grants the reward and then closes the box,
    /// Home closes it and returns to the title, and Restart closes it and calls tapStart. Any value
    /// outside the three enum members throws.
    /// </summary>
    public void yesButtonConfirmAction() {
        switch (currentState) {
            case ButtonPress.Ad:
                gameManager.Reward();
                hideAdConfirmation();
                break;
            case ButtonPress.Home:
                hideAdConfirmation();
                backToMenu();
                break;
            case ButtonPress.Restart:
                hideAdConfirmation();
                gameManager.tapStart();
                break;
            default:
                throw new System.Collections.Generic.KeyNotFoundException();
        }
    }

    /// <summary>
    /// With no lives left it also starts the Game Over transition, and then still slides the box
    /// away. The start position is saved before the tween so hideAdElements can restore it once the
    /// elements are deactivated 0.1 real seconds later.
    /// </summary>
    public void hideAdConfirmation() {

        if (Game_Manager_Script.instance.lives <= 0)
        {
            Game_Assets.PauseFade.GetComponent<Image>().color = new Color(0, 0, 0, 0);
            Game_Manager_Script.instance.soundMngr.fadeIn();
            showTransition("Game Over");
        }
        Game_Assets.Instructions.GetComponent<Animator>().SetBool("Paused", true);
        Game_Manager_Script.instance.soundMngr.fadeIn();
        soundManager.playPauseSFX();
        startPositionAdCnfrm = confirmationBoxBG.transform.position;
        iTween.MoveTo(confirmationBoxBG, iTween.Hash("x", -900f, "time", 0.2f, "easetype", "linear", "ignoretimescale", true));
        StartCoroutine(countdown(0.1f, hideAdElements)); 
        iTween.MoveAdd(instructions, iTween.Hash("x", -6000, "time", 0.2f, "easetype", "linear", "ignoretimescale", true));
    }
    void hideAdElements()
    {
        yesThumb.SetActive(false);
        noThumb.SetActive(false);
        confirmationBoxBG.SetActive(false);
        confirmationBoxBG.transform.position = startPositionAdCnfrm;
    }
    //For bonus stage from Phase 3
    public void DisplayBonusTimer() 
    {
        bonusTimer.GetComponent<UI_Effects>().SwirlIn();
        bonusTimer.SetActive(true);
    }
    /// <summary>
    /// Resets both the displayed text and timerNum to 30, so the next bonus stage counts from full.
    /// </summary>
    public void HideBonusTimer() 
    {
        timerCountdown.text = "30";
        timerNum = 30;
        bonusTimer.SetActive(false);
    }
    /// <summary>
    /// Scale goes back to 1 after hiding so that the next showTransition's ScaleFrom grows the face
    /// from 0 to full size.
    /// </summary>
    void turnObjectOff() {
        transitionFace.GetComponent<Image>().enabled = false;
        faceFadeImg.enabled = false;
        iTween.ScaleTo(transitionFace, new Vector3(1, 1, 1), 0.01f);
    }
    /// <summary>
    /// Keeps the fade image's RGB and replaces only its alpha with the tweened value.
    /// </summary>
    void fadeAlpha(float newAlpha) {
        Color tempCol = faceFadeImg.color;
        faceFadeImg.color = new Color(tempCol.r, tempCol.g, tempCol.b, newAlpha);
    }

    /// <summary>
    /// Left-pads the score with zeros to 9 characters, for example 1234 becomes "000001234". Scores
    /// longer than 9 digits show as "999999999".
    /// </summary>
    public void DisplayScore (int score)
    {
        int desiredTextLength = 9; // Will need amending if maximum score rises above this
        string scoreStr = score.ToString();
        int numberOfZeros = desiredTextLength - scoreStr.Length;
        string paddedScoreStr = ""; //Start from an empty string to allow for appending

        if (numberOfZeros >= 0)
        {
            for (int i = 0; i < numberOfZeros; i++)
            {
                paddedScoreStr += "0";
            }
            paddedScoreStr += scoreStr;
        }
        else
        {
            for (int i = 0; i < desiredTextLength; i++)
            {
                paddedScoreStr += "9";
            }
        }
        scoreText.text = paddedScoreStr;
    }

    /// <summary>
    /// true shows and false hides these widgets. progressBarSlider is a component of progressBar,
    /// so the first two lines act on the same object.
    /// </summary>
    public void HideScore(bool hide)
    {
        progressBar.gameObject.SetActive(hide);
        progressBarSlider.gameObject.SetActive(hide);
        progressText.gameObject.SetActive(hide);
        phaseText.gameObject.SetActive(hide);
        phaseImg.gameObject.SetActive(hide);
    }
}
