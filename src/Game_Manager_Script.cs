using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// A persistent singleton that owns scene changes, pause, lives, scoring state and input tracking.
/// </summary>
public class Game_Manager_Script : Singleton<Game_Manager_Script> {


	//Ball movement speeds
    [Range(0, 100)]
    public float minBallSpeed;
    [Range(0, 100)]
    public float maxBallSpeed;

	public float paddle_Speed;

	public float paddle_Size; 

	public bool swipe_On; //Boolean for mobile and desktop version setting.

    private float startSpeed;

    public int numericScore;
    public int displayNumericScore;
    public int progress;
    public int displayProgress;
    public int phases;
    public int totalScore;

    public float offscreen; 
    public float paddleDirection; //Direction for the paddle movemnt.

    public bool pauseflag;

    //Boolean flag for object that are initialized away from the game scene.
    public bool isHorizontal;
    public bool isPixel;
	//Boolean flag for the touch/swipe begin.
	private bool beginTracking;

    public bool replayFaceShowing;

    public int gameFireBall;
    public int gamePaddleSizeUp;
    public int gameBallFaster;
    public int gameBallSlower;
    public int gameLightning;
    public int gameAddLife;
	//Determine the number of spawning bricks in Block_Manager_Script

    [HideInInspector]
    public float spawnMultiplier;

    //Public Game Objects that can be initialized by dragging in the editor.
    [SerializeField]
	public GameObject paddle;
	[HideInInspector]
    public Paddle_Movement_Script paddleMovement;

	[HideInInspector] 
	public Ball_Behaviour ballScript;


	[HideInInspector]
    public GameObject button_UI;
    [HideInInspector]
    public Sound_Manager soundMngr;

    [SerializeField]
    private CanvasGroup control_Buttons;

	//GameObject references that are search within the game scene.
	private GameObject UI;
	public GameObject Ball;
	public GameObject Sound_Manager;
    public GameObject Brick_Manager;
    [SerializeField]
    private GameObject GameUI;
    public Game_UI_Manager UI_Mngr_Script;

	private string activeSceneName = string.Empty;

    private AsyncOperation async;

    [HideInInspector]
    public float ballPowerUpMaxTime;
    [HideInInspector]
    public float paddlePowerUpMaxTime;
    [HideInInspector]
    public float fireballMaxTime;

    private AdManager adManager;

    public ArrayList livesList = new ArrayList();
    public int lives = 3;



    // Use this for initialization
    void Awake () 
	{
        // The Singleton base Awake has to run first so that instance is set before anything else
        // uses it.
        base.Awake();
        // Hides the instructions right away: an alpha of 0 over 0 seconds is applied at once.
        GameObject.Find("Instructions").GetComponent<Image>().CrossFadeAlpha(0, 0, false);
        GameObject.Find("Instructions").GetComponentInChildren<Text>().CrossFadeAlpha(0, 0, false);
        Application.targetFrameRate = 60;
        // The save has to load here in Awake, before Start or any scene callback reads the unlock
        // flags.
        Game_Assets.loadSaveData();
    }

	void Start()
	{
        displayNumericScore = 0;
        displayProgress = 0;

        //Call this method to initialize the necessary GameObjects.
        findAllObjects ();

		//Paddle's default direction
		paddleDirection = 0f;

		//Default value to the destroy game objects that are off-screen.
		offscreen = -8f; 

		// Starting values; tapStart resets phases to 1 again on every restart.
		spawnMultiplier = 1f;

		phases = 1;

		//Get active scene's name.
		activeSceneName = SceneManager.GetActiveScene().name;

		//Initialize the instances of the sound manager and the ui manager.
		soundMngr = this.Sound_Manager.GetComponent<Sound_Manager>();

		UI_Mngr_Script = GameUI.GetComponent<Game_UI_Manager>();
        Game_Assets.loadTitleAssets();

        soundMngr.playMenu();


        //default upgrade max times
        ballPowerUpMaxTime = -10f;
        paddlePowerUpMaxTime = -10f;
        fireballMaxTime = -6f;

        adManager = gameObject.GetComponent<AdManager>();
        adManager.startRevMob();
        // Remembers the configured minimum speed so it can be restored after a bonus phase sets it
        // to 15.
        startSpeed = minBallSpeed;
    }

	// Update is called once per frame
	void Update () 
	{
       //Call input control hander.
		if (SceneManager.GetActiveScene().name == "Game" || SceneManager.GetActiveScene().name == "Vertical")
		{
			// Input is read only in the gameplay scenes.
			Input_Control_Handler.userControls();
		}
		// This sets the speed to 15 on every frame of a bonus phase; it is put back only when the
		// Game scene reloads.
		if (PhaseLevelHandler.instance.bonus)
		{
			minBallSpeed = 15;
		}
    }

	//Fixed update for the  mobile version.
	void FixedUpdate ()
	{
		// Swipe movement runs in FixedUpdate while a touch is being tracked.
		if (beginTracking)
        {
			//Move paddle to be consistent with update in swipe movement.
			moveToTouch();
		}
	}
		
	/*FindAllObjects()
	 *All necessary game objects, taken from the loaded game assets.
	*/
	void findAllObjects()
	{
        paddle = Game_Assets.paddle;
        UI = Game_Assets.UI;
        Ball = Game_Assets.Ball;
        button_UI = Game_Assets.button_UI;
	}

    //Delegate method that initializes all the necessary when the scene waws called.
	void OnLevelWasLoaded() 
	{
		// This callback rebuilds scene state on every load because the object survives scene
		// changes.
		activeSceneName = SceneManager.GetActiveScene().name;

		switch(activeSceneName)
		{
			// Order matters here: the assets have to load before the pools spawn, findAllObjects
			// runs, and components are read from paddle and Ball.
			case "Game": 
                    soundMngr.playForest();
                    soundMngr.fadeIn();
                    // Starts muted so the fade has a clean starting point.
                    soundMngr.musicPlayer.volume = 0;
                    Game_Assets.loadGameAssets();
                    ParticlePoolingHandler.spawnObjects();
                    StructurePooling.spawnObjects();
                    PhaseLevelHandler.instance.changeAssets("Forest");
					findAllObjects ();
					paddleMovement = paddle.GetComponent<Paddle_Movement_Script> ();
					ballScript = Ball.GetComponent<Ball_Behaviour> ();
					pauseflag = false;
					UI_Mngr_Script.gameSceneLoaded();
                    UI_Mngr_Script.instructions.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
                    // Undoes any pause time scale left over from before the reload.
                    Time.timeScale = 1;
                if (!PhaseLevelHandler.instance.bonus)
                {
                    minBallSpeed = startSpeed;
                }
                else
                {
                    minBallSpeed = 15;
                }
					// Ball setup is called by hand after the scene reload and the speed reset.
					ballScript.Start ();
					ballScript.respawn ();
                   GameUI.gameObject.GetComponent<Game_UI_Manager>().StartingTutorial();
                break; 

                    case "Title Screen":
                    Game_Assets.loadTitleAssets(); 
                    soundMngr.playMenu();
                    soundMngr.fadeIn();
                    Time.timeScale = 1;
					pauseflag = false; 
					// Going back to the title clears both the score and the progress counters.
					progress = 0;
                    displayProgress = 0; 
                    numericScore = 0;
                    displayNumericScore = 0; 
					phases = 1;
                    UI_Mngr_Script.titleScreenLoad();
                break;
                case "Game Over":
                    UI_Mngr_Script.gameOverLoaded();
                    // Cluster objects from the previous round may still exist, so they are
                    // destroyed here; null entries are skipped.
                    deleteBricks();
                    UI_Mngr_Script.hideTransition();
                    break;

                case "Achievements":
                    UI_Mngr_Script.achievementsLoaded();
                    deleteBricks();
                    UI_Mngr_Script.hideTransition();
                    break;
			}
		}

    public void deleteBricks()
    {
        foreach (GameObject a in StructurePooling.clusters)
        {
            if (a != null)
            {
                Destroy(a);
            }

        }  
    }

	//tapStart()
	// Hides the menu when instantiating to the game scene.
	public void tapStart() 
	{
		// From the title screen, the Game scene is loaded in the background behind the loading
		// bar. From Game or Game Over, the round state is reset and a transition is shown instead.
		if (activeSceneName == "Title Screen")
		{
            soundMngr.fadeOut();
            Game_Assets.Instructions.GetComponent<Animator>().SetBool("Paused", false);
            UI_Mngr_Script.pausebutton.GetComponent<Image>().raycastTarget = true;
            UI_Mngr_Script.play();
			pauseflag = false;
            Time.timeScale = 1;
            lives = 3;
			phases = 1;
			Game_Assets.titleScreen.SetActive(false);
            Game_Assets.titleUI.SetActive(false);
            StartCoroutine(AsyncLevelLoading("Game"));
		}

		else if (activeSceneName == "Game" || activeSceneName == "Game Over") 
		{
			phases = 1;
            PhaseLevelHandler.instance.bonus = false;
            PhaseLevelHandler.instance.reverse = false;
            Game_Assets.Instructions.GetComponent<Animator>().SetBool("Paused", false);
            deleteBricks();
            UI_Mngr_Script.pausebutton.GetComponent<Image>().raycastTarget = true;
            UI_Mngr_Script.play();
            UI_Mngr_Script.ResetTutorialPosition();
            pauseflag = false; 
            lives = 3; 
            numericScore = 0;
            gameAddLife = 0;
            gameBallFaster = 0;
            gameBallSlower = 0;
            gameFireBall = 0;
            gameLightning = 0;
            gamePaddleSizeUp = 0;
            // The gameX counters reset, but progress is kept here.
            replayFaceShowing = true;
            UI_Mngr_Script.showTransition("Game");
        }
    }

	//LoadGame()
	//Method that loads the main level "Game" scene.
	public void loadGame() 
	{
		//No transition screen added.
		SceneManager.LoadScene("Game");
	}

	//setTrackTrue()
	// Mobile Version: Track swipe functionality to be true.
	public void setTrackTrue()
	{
		beginTracking = true;
	}

	//setTrackFalse()
	// Mobile Version: Track swipe functionality to be false.
	public void setTrackFalse()
	{
		beginTracking = false;
	}
    

	//moveToTouch()
	// Mobile Version: Move paddle game objec with iniitalized swipe movement speed.

	void moveToTouch()
	{
			// Follows the first touch only while the ball is not waiting to launch.
			if (!ballScript.canLaunch && Input.touchCount > 0)
			{
				Touch touch = Input.GetTouch(0);

				Vector3 targetPosition = Camera.main.ScreenToWorldPoint(touch.position);
				targetPosition.y = paddle.transform.position.y;
				targetPosition.z = paddle.transform.position.z;

				// Eases only x toward the touch. For example, at 60 frames per second with
				// paddle_Speed 10, it covers about 1/6 of the gap each step.
				paddle.transform.position = new Vector3(Mathf.Lerp(paddle.transform.position.x, targetPosition.x, Time.deltaTime * paddle_Speed), targetPosition.y, targetPosition.z);
			}
	}

	//Pause() 
	//Attached to a button to display overlay canvas and time scaling to 0.
	public void Pause ()
	{
		//Pause Condition to be true.
		if (pauseflag)
        {
                // Child 17 of the game UI is the pause screen, so the child order in the hierarchy
                // must be kept.
                Game_Assets.gameUI.transform.GetChild(17).gameObject.SetActive(false);//Pause Screen is unactive
                Singleton<Game_Manager_Script>.instance.soundMngr.playPauseSFX();
                UI_Mngr_Script.hideAdConfirmation();
                UI_Mngr_Script.instructions.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
                UI_Mngr_Script.pausebutton.GetComponent<Image>().raycastTarget = false;
                UI_Mngr_Script.play();
                pauseEnds ();
				StartCoroutine (countdown (1));
				pauseflag = !pauseflag;
            }
		else //if Paused
		{
            Game_Assets.gameUI.transform.GetChild(17).gameObject.SetActive(true);//Pause Screen is active
            Singleton<Game_Manager_Script>.instance.soundMngr.playPauseSFX();
            UI_Mngr_Script.instructions.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;

            UI_Mngr_Script.pauseGame();
            pauseBegins ();
            pauseflag = !pauseflag;
            // The time scale is set to 0 last, after the UI calls run.
            Time.timeScale = 0.0f;
        }
	}

    public void TestExitButton()
    {
        Debug.Log("The Exit Button Works!");
    }

	//pauseBegins()
	//Lowers the music volume and shows the paused instructions.
	public void pauseBegins ()
	{
        soundMngr.musicPlayer.volume = 0.1f;
        Game_Assets.Instructions.GetComponent<Animator>().SetBool("Paused", true);
    }

	//pauseEnds()
	//Hides the paused instructions and restores the music volume.
	public void pauseEnds ()
	{
        Game_Assets.Instructions.GetComponent<Animator>().SetBool("Paused", false);
        soundMngr.musicPlayer.volume = 0.5f;
    }

	//countdown(int pauseDelay)
	//Counts down the remaining time in an upspeed time interval.
	IEnumerator countdown(int pauseDelay)
    {
        float pauseEndTime = 0;
        pauseDelay = 3; 
        Game_Assets.PauseCounter.GetComponent<Text>().text = pauseDelay.ToString();
        Singleton<Game_Manager_Script>.instance.soundMngr.playCountDown();
        while (true)
        {
            // Steps about every 0.5 seconds, so 3, 2, 1 takes about 1.5 seconds before play
            // resumes.
            if (pauseEndTime < 0.5f)
            {
                pauseEndTime += Time.unscaledDeltaTime;
                yield return null;
            }
            else if (pauseEndTime > 0.5f)
            {
                pauseEndTime = 0;
                pauseDelay--;
                Game_Assets.PauseCounter.GetComponent<Text>().text = pauseDelay.ToString();
                
                if(pauseDelay > 0)
                {
                    Singleton<Game_Manager_Script>.instance.soundMngr.playCountDown();
                }
            }
            
            // At zero the label is cleared, the pause button works again and time runs normally.
            if (pauseDelay == 0)
            {
                Game_Assets.PauseCounter.GetComponent<Text>().text = string.Empty;  
                UI_Mngr_Script.pausebutton.GetComponent<Image>().raycastTarget = true;
                Time.timeScale = 1;
                pauseDelay = 3;
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Gives 3 lives at once, without waiting for any result from the ad.
    /// </summary>
    public void Reward()
    {
        soundMngr.musicPlayer.volume = 0;
        adManager.DisplayAd();   
        lives += 3;
    }

    public void goLeftTouch()
    {
        paddle.GetComponent<Paddle_Movement_Script>().goLeftTouch();
    }

    public void goLeftRemove()
    {
        paddle.GetComponent<Paddle_Movement_Script>().goLeftRemove();
    }

    public void goRightRemove()
    {
        paddle.GetComponent<Paddle_Movement_Script>().goRightRemove();
    }

    public void goRightTouch()
    {
        paddle.GetComponent<Paddle_Movement_Script>().goRightTouch();
    }

    public GameObject instantiate(GameObject g)
    {
        return Instantiate(g);
    }

    /// <summary>
    /// The loading bar follows async.progress, which stops at 0.9 while activation is held back.
    /// That is why 0.9 is the finish threshold.
    /// </summary>
    IEnumerator AsyncLevelLoading(string levelLoad)
    {
        async = SceneManager.LoadSceneAsync(levelLoad);
        async.allowSceneActivation = false;
        while (!(Game_Assets.loadingScreenBar.GetComponent<Image>().fillAmount >= 0.9f))
        {
            // MoveTowards limits the fill speed to half a bar per second, so the bar takes at
            // least about 1.8 seconds to reach 0.9.
            Game_Assets.loadingScreenBar.GetComponent<Image>().fillAmount = Mathf.MoveTowards(Game_Assets.loadingScreenBar.GetComponent<Image>().fillAmount, async.progress, Time.deltaTime /2);
            yield return null;
        }
        async.allowSceneActivation = true;

        yield return async;
    }
}
