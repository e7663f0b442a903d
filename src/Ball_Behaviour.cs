using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives one ball: paddle attachment before launch, speed clamping, magnet pull, collision scoring
/// and combos, lives and respawn, power-up trails and the squash tween. Ball speed itself lives in
/// Game_Manager_Script.minBallSpeed, shared with the rest of the game.
/// </summary>
public class Ball_Behaviour : MonoBehaviour
{
    /// <summary>
    /// Speed restored into minBallSpeed after a death or a non-bonus level change. Start always
    /// sets it to 8, so an Inspector value is overwritten.
    /// </summary>
    public int ballSpeed;
    private GameObject[] combos;
    private GameObject[] scores;
    /// <summary>
    /// Force multiplier for the launch impulse; Update rescales velocity to minBallSpeed on the
    /// next frame anyway, so this mainly sets the direction.
    /// </summary>
    private int ballConstant;
    public bool canLaunch;

    private bool magnetOn;
    private float minSpeedOverall;
    private float comboTimer;
    private float shakeAmt;
    private float magnetTimer;

    [HideInInspector]
    public int comboStreak;
    [HideInInspector]
    public int comboMax;
    [HideInInspector]
    public int lastCombo;
    public int comboMultiplier;

    public GameObject debris;
    private Vector3 startPosition;
    private Vector3 originalCameraPosition;

    public GameObject dustEmitter;
    public GameObject comboEmitter01;
    public GameObject startEmitter;
    public GameObject deathEmitter;
    public GameObject scoreNotifier;

    private GameObject tutorialSwipe;
    private GameObject tutorialRelease;
    private GameObject tutorialUI;

    public Text comboTimeText;
    public Text magnetPower;

    private float deathStart;
    private float deathTime;

    private Camera mainCam;
    [HideInInspector]
    public Rigidbody2D thisRigidBod;

    // ----------------- ANIMS AND UI DECLARATION SPACE ---------------------
    private Animator anim;

    public float defaultSpeed;

    private Game_UI_Manager gameUI;

    private ParticleSystem comboSystem;
    private SpriteRenderer ballSprite;
    private TrailRenderer defaultTrail;
    private TrailRenderer fireTrail;
    private TrailRenderer fastTrail;
    private TrailRenderer slowTrail;
    private TrailRenderer currentTrail;
    private TrailRenderer[] trailArray;
    private GameObject fireEmitter;
    [HideInInspector]
    public bool ballPowerEnable;

    public bool paddlePowerEnable;
    public string powerUpType;
    [SerializeField]
    private float shakeintensityCounter;
    [SerializeField]
    private float shakeIntensity, shakeDecay;

    private float startX, startY;
    // ----------------------------------------------------------------------

    public bool launched;
    private float minSpeedBeforePowerUp;

    private bool halfwayPrompt;
    private bool fiveMorePrompt;

    // Ball squish vars
    private float squishMagnitude = 2.25f;
    private float squishDelta = 0.72f;
    private float squishSpeed = 13f;
    /// <summary>
    /// -1 means no squash is running; 0 to 3 step through the squash and rebound, and stage 4 ends
    /// the sequence.
    /// </summary>
    private int squishStage = -1;
    private Vector3 targetSquish;
    private Vector3 targetScale;
    private float squishCurrentSpeed;

    // Use this for initialization
    public void Start()
    {        
        // Ballspeed variable default value is 8
        ballSpeed = 8;                      

        // Find all Score Emitters in the scene
        scores = GameObject.FindGameObjectsWithTag("Score Emitter"); 

        // Find all combo emitter in the scene
        combos = GameObject.FindGameObjectsWithTag("Combo Emitter"); 

        // Save original camera position
        originalCameraPosition = Camera.main.transform.position;

        // Reference the combo timer text
        comboTimeText = Game_Assets.comboText;    
        magnetPower = Game_Assets.magnetPower;
        
        // Reference UI elements
        tutorialSwipe = Game_Assets.tutorialSwipe;         
        tutorialRelease = Game_Assets.tutorialReleaseBall;
        tutorialUI = Game_Assets.tutorialUI;

        mainCam = Game_Assets.cam;

        // Ball Constant
        ballConstant = 20;

        // Defaults
        canLaunch = true;
        launched = false;
        ballPowerEnable = false;
        powerUpType = "none";

        // Combo Initializations
        comboStreak = 1;
        comboMultiplier = 1;
        comboMax = 8;
        lastCombo = 1;

        magnetTimer = 0.5f;

        startPosition = transform.position;
        thisRigidBod = GetComponent<Rigidbody2D>();
        anim = Game_Assets.ballAnim; 

        // Get handle to UI manager
        gameUI = Game_Assets.gameUI.GetComponent<Game_UI_Manager>();

        // Set default speed value
        defaultSpeed = Singleton<Game_Manager_Script>.instance.minBallSpeed;

        // Initialize combo particle system
        comboSystem = comboEmitter01.GetComponent<ParticleSystem>();

        // Initialize ball trail vars
        ballSprite = GetComponentInChildren<SpriteRenderer>();
        // Child order is fixed: 1 default trail, 2 fire trail, 3 fire emitter, 4 and 5 the speed
        // trails. Reordering the prefab's children breaks these lookups.
        defaultTrail = gameObject.transform.GetChild(1).GetComponent<TrailRenderer>();
        fireTrail = gameObject.transform.GetChild(2).GetComponent<TrailRenderer>();
        fastTrail = gameObject.transform.GetChild(4).GetComponent<TrailRenderer>();
        slowTrail = gameObject.transform.GetChild(5).GetComponent<TrailRenderer>();

        // Every trail switch walks this array, so a trail not listed here is never turned off.
        trailArray = new TrailRenderer[4];
        trailArray[0] = defaultTrail;
        trailArray[1] = fireTrail;
        trailArray[2] = fastTrail;
        trailArray[3] = slowTrail;

        currentTrail = defaultTrail;
        fireEmitter = gameObject.transform.GetChild(3).gameObject;

        // Initialize ball shake
        shakeIntensity = 0.025f;
        shakeintensityCounter = shakeIntensity;
        shakeDecay = 0.01f;

        // Initialize ball original scale
        startX = ballSprite.gameObject.transform.localScale.x;
        startY = ballSprite.gameObject.transform.localScale.y;
    }

    // Update is called once per frame
    void Update()
    {
        // Constantly check ball for conditions
        checkBallConditions();
        
        // Reset combo multiplier if zero
        if (comboMultiplier <= 0) { comboMultiplier = 1; }

        // Reset ball speed
        thisRigidBod.velocity = (thisRigidBod.velocity.normalized * Singleton<Game_Manager_Script>.instance.minBallSpeed);

        // Check if ball should perform squish
        if (squishStage != -1)
        {
            ballSquish();
        }
    }

    /// <summary>
    /// This method constantly checks the ball's paddle attachment, magnet and speed.
    /// </summary>
    void checkBallConditions()
    {
        // Handle ball dragging with paddle if it is kinematic
        if (thisRigidBod.isKinematic)
        {
            // While kinematic the ball rides on the paddle at its spawn height and ignores
            // physics.
            transform.position = new Vector2(Singleton<Game_Manager_Script>.instance.paddle.transform.position.x, startPosition.y);
        }

        // Handle ball magnet when it falls down near the paddle
        if (!thisRigidBod.isKinematic && magnetOn && magnetTimer > 0)
        {
            // Magnet slides the ball only horizontally toward the paddle, at most 0.5 units per
            // frame, so the pull rate depends on frame rate.
            transform.position = Vector2.MoveTowards(transform.position, new Vector2(Singleton<Game_Manager_Script>.instance.paddle.transform.position.x, transform.position.y), 0.5f);
            // Drains at 0.1 per second, so a full 0.5 charge lasts about 5 seconds of pull. It
            // refills at only 0.001 per second, about 500 seconds from empty to full.
            magnetTimer -= 0.1f * Time.deltaTime;
        }
        // Incrementally charge up magnet timer back into full 
        else if (magnetTimer < 0.5f)
        {
            magnetTimer += 0.001f * Time.deltaTime;
        }

        // Turn magnet off when timer is down
        if (magnetTimer <= 0)
        {
            magnetOn = false;
        }

        // Store ball's velocity temporarily in a vector
        Vector3 temp = thisRigidBod.velocity;

        // If the ball's x direction speed is a fourth of its minimum ball speed
        if (Mathf.Abs(temp.x) < (Singleton<Game_Manager_Script>.instance.minBallSpeed / 4))
        {
            // If the ball's temporary x direction is less than zero...
            if (temp.x < 0)
            {
                temp.x = (Singleton<Game_Manager_Script>.instance.minBallSpeed / 2) * -1;  // Make the ball go to the left
            }
            // Else if the ball's x temporary direction is greater than zero...
            else if (temp.x > 0)
            {
                temp.x = (Singleton<Game_Manager_Script>.instance.minBallSpeed / 2);   // Make the ball go to the right
            }
        }
        // If the ball's y direction speed is a fourth of its minimum ball speed
        else if (Mathf.Abs(temp.y) < (Singleton<Game_Manager_Script>.instance.minBallSpeed / 4))
        {
            // If the ball's temporary y direction is less than zero...
            if (temp.y < 0)
            {
                temp.y = (Singleton<Game_Manager_Script>.instance.minBallSpeed / 2) * -1;   // Make the ball go down
            }
            // Else if the ball's y temporary direction is greater than zero...
            else if (temp.y >= 0)
            {
                temp.y = (Singleton<Game_Manager_Script>.instance.minBallSpeed / 2);   // Make the ball go up
            }
        }

        thisRigidBod.velocity = temp;

        // If the player has already launched the ball for the level, and its speed has not exceeded the max ball speed...
        if (launched && Singleton<Game_Manager_Script>.instance.minBallSpeed <= Singleton<Game_Manager_Script>.instance.maxBallSpeed && !PhaseLevelHandler.instance.bonus)
        {
            // Increase the ball's speed over time
            Singleton<Game_Manager_Script>.instance.minBallSpeed += Time.deltaTime / 6;
        }
        else if (launched && Singleton<Game_Manager_Script>.instance.minBallSpeed <= Singleton<Game_Manager_Script>.instance.maxBallSpeed && (PhaseLevelHandler.instance.bonus))
        {
            // In bonus levels speed is pinned at 15 rather than ramped.
            Singleton<Game_Manager_Script>.instance.minBallSpeed = 15;
        }
    }

    public void ballLaunch(Vector2 direction)
    {
        // Launches only when allowed, the game is unpaused (timeScale exactly 1), and the swipe
        // points upward; a flat or downward swipe is ignored.
        if (canLaunch && (Time.timeScale == 1) && direction.y > 0)
        {
            // newLaunchVector is computed but the force below uses direction itself.
            Vector2 newLaunchVector;

            if(direction.x < 0)
            {
                newLaunchVector = direction.normalized;
                newLaunchVector.x *= -1;
            }
            else
            {
                newLaunchVector = direction.normalized;
            }

            // Starts death timer
            deathStart = Time.time;

            SetCurrentTrail(true);

            thisRigidBod.isKinematic = false;
            thisRigidBod.AddForce(direction.normalized * Singleton<Game_Manager_Script>.instance.minBallSpeed * ballConstant);            
            Singleton<Game_Manager_Script>.instance.soundMngr.playLaunchSound();            
            // Blocks relaunch until respawn's delayed SetLaunch sets this again.
            canLaunch = false;
            launched = true;

            if (tutorialUI != null && tutorialUI.activeSelf)
            {
                tutorialUI.SetActive(false);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Matches any trigger whose object name contains "Death", so renaming the kill zone stops
        // deaths from registering.
        if (col.gameObject.name.Contains("Death"))
        {
            launched = false;
            // Restores base speed, which also discards any speed power-up in effect.
            if (!PhaseLevelHandler.instance.bonus)
            {
                Singleton<Game_Manager_Script>.instance.minBallSpeed = ballSpeed;
            }
            else
            {
                Singleton<Game_Manager_Script>.instance.minBallSpeed = 15;
            }

            SetCurrentTrail(false);
            
            Singleton<Game_Manager_Script>.instance.soundMngr.playDeath();

            // Hides all tagged death emitters first, so only the one pooled below is visible.
            GameObject[] deathEmitters = GameObject.FindGameObjectsWithTag("Death Emitter");
            for (int q = 0; q < deathEmitters.Length; q++)
            {
                deathEmitters[q].SetActive(false);
            }

            if (ParticlePoolingHandler.getDeathEmitter() != null)
            {
                GameObject deathEmitter = ParticlePoolingHandler.getDeathEmitter();
                deathEmitter.SetActive(true);
                // The y offset adds the ball's own y plus 3.5 to its y, so the emitter ends at
                // roughly twice the ball's height plus 3.5, not a fixed 3.5 above it.
                deathEmitter.transform.position = transform.position + new Vector3(0, transform.position.y + 3.5f, 0);
                StartCoroutine(ParticlePoolingHandler.turnEmitterOff(0.7f, deathEmitter));
            }

            // Stop death timer and get total death time
            deathTime = Time.time - deathStart;

            // Reset combo
            comboReset();

            // Bonus levels never cost a life, so the game-over branch can only be reached there if
            // lives were already 0.
            if (!PhaseLevelHandler.instance.bonus)
            {
                Singleton<Game_Manager_Script>.instance.lives--; // Decrement lives
            }

            if (Singleton<Game_Manager_Script>.instance.lives > 0)
            {
                // Delay lets the death sound and particles play before the ball reappears on the
                // paddle.
                Invoke("respawn", 0.5f);   // Respawn ball
            }
            else
            {
                // Play game over sound
                gameUI.HideBonusTimer();
                Singleton<Game_Manager_Script>.instance.soundMngr.PlayGameOverSFX();
                Singleton<Game_Manager_Script>.instance.soundMngr.musicPlayer.volume = 0;
                // Freezes the game. This also makes ballLaunch refuse input until timeScale
                // returns to 1.
                Time.timeScale = 0;

                // Fade out music
                Singleton<Game_Manager_Script>.instance.soundMngr.fadeOut(0.2f);

                //Show pause fade
                Game_Assets.PauseFade.GetComponent<Image>().color = new Color(0, 0, 0, 0.29f);

                // Show ad prompt
                Singleton<Game_Manager_Script>.instance.UI_Mngr_Script.showAdConfirmation();
            }
        }
    }

    public void respawn()
    {
        // Shows the last-life warning once lives have dropped to exactly 1.
        if (!PhaseLevelHandler.instance.bonus && Singleton<Game_Manager_Script>.instance.lives == 1)
        {
            gameUI.OneLife();
        }

        if (thisRigidBod != null)
        {
            thisRigidBod.isKinematic = true;   // Ball's rigid body is now kinematic
            transform.position = new Vector2(Singleton<Game_Manager_Script>.instance.paddle.transform.position.x, startPosition.y); // Position ball in center of paddle
            // Puts the lives display over the paddle: 50 UI units per world unit plus 25. A paddle
            // at x 2 gives 125.
            Singleton<Game_Manager_Script>.instance.UI_Mngr_Script.Lives.GetComponent<RectTransform>().anchoredPosition = new Vector2((Singleton<Game_Manager_Script>.instance.paddle.transform.position.x * 50) + 25, -125);

            StartCoroutine(ShowLife());

            Singleton<Game_Manager_Script>.instance.soundMngr.playSpawnSound();   // Play respawn sound
            SpawnEmitterUI(gameObject.transform.position);
            anim.SetTrigger("start");
            // Same 0.5 s pause as the respawn delay before a launch is accepted again.
            Invoke("SetLaunch", 0.5f);
        }
    }

    void SetLaunch()
    {
        canLaunch = true;
    }

    // Sent by the magnet button (ButtonMessage); switches the magnet pull on or off.
    void magnetSwitch()
    {
        magnetOn = !magnetOn;
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        // Squash and smoke play for every collision, including walls and the paddle.
        bounceAnimation(col);

        if(ParticlePoolingHandler.getUnusedSmokeEmitter() != null)
        {
            GameObject smokeEmitter = ParticlePoolingHandler.getUnusedSmokeEmitter();
            smokeEmitter.SetActive(true);
            smokeEmitter.transform.position = transform.position;

            StartCoroutine(ParticlePoolingHandler.turnEmitterOff(0.3f, smokeEmitter));
        }

        if (col.gameObject.tag == "Brick" || col.gameObject.tag == "Chest")
        {
            Game_Assets.comboBGanim.SetTrigger("comboStart");
            Vector3 point;
            // Converts the combo meter's screen position into the world so the UI burst appears
            // behind it.
            point = mainCam.ScreenToWorldPoint(Game_Assets.coolDownBG.transform.position);
            // Spawns UI particle system
            point = new Vector3(point.x, point.y, 0.0f);
            SpawnEmitterUI(point);

            // Start ball shake
            StartShake();


            // IF THE BALL IS CURRENTLY A FIREBALL
            if (powerUpType == "fireball")
            {
                // A fireball removes the brick at once, so it is not bounced off.
                col.gameObject.SetActive(false);
            }
            else
            {
                // Otherwise the brick is hidden now and deactivated one physics step later, so
                // this bounce still resolves against it.
                col.gameObject.GetComponent<SpriteRenderer>().enabled = false;
                StartCoroutine(StructurePooling.turnGameObjectOff(Time.fixedDeltaTime, col.gameObject));
            }

            if (ParticlePoolingHandler.getUnusedBrickBreak() != null)
            {
                GameObject unusedBrickBreak = ParticlePoolingHandler.getUnusedBrickBreak();
                unusedBrickBreak.SetActive(true);
                unusedBrickBreak.transform.position = col.transform.position;

                StartCoroutine(ParticlePoolingHandler.turnEmitterOff(0.5f, unusedBrickBreak));
            }

            // Check if the combo should be updated
            CheckCombo();

            // Add score depending on the collided brick's tag
            AddScore(1, col, false);

            switch (col.gameObject.tag)
            {
                case "Chest":
                    Singleton<Game_Manager_Script>.instance.soundMngr.playTreasureChestSFX();   // Play treasure chest sfx if this is a chest
                    break;

                case "Brick":
                    Singleton<Game_Manager_Script>.instance.soundMngr.playBlockHitSound();  // Play brick hit sfx
                    break;

                default:
                    break;
            }
        }

        // Explosive and cracked bricks are scored here, but this code never hides them.
        if (col.gameObject.tag == "Explosive Brick")
        {
            if (ParticlePoolingHandler.getUnusedExplosionEmitter() != null)
            {
                GameObject explosionEmitter = ParticlePoolingHandler.getUnusedExplosionEmitter();
                explosionEmitter.SetActive(true);
                explosionEmitter.transform.position = transform.position;

                StartCoroutine(ParticlePoolingHandler.turnEmitterOff(0.3f, explosionEmitter));
            }

            // Start ball shake
            StartShake();

            // Check if the combo should be updated
            CheckCombo();

            // Add score depending on the collided brick's tag
            AddScore(5, col, false);
        }

        if (col.gameObject.tag == "Cracked Brick")
        {
            if (ParticlePoolingHandler.getUnusedCrackedEmitter() != null)
            {
                GameObject crackedEmitter = ParticlePoolingHandler.getUnusedCrackedEmitter();
                crackedEmitter.SetActive(true);
                crackedEmitter.transform.position = transform.position;

                StartCoroutine(ParticlePoolingHandler.turnEmitterOff(0.5f, crackedEmitter));
            }

            StartShake();

            // Check if the combo should be updated
            CheckCombo();

            // Add score depending on the collided brick's tag
            AddScore(2, col, false);
        }

        // Specific instance where paddle instigates collision
        if (col.gameObject.tag == "Paddle")
        {
            // Always turn magnet off
            magnetOn = false;

            // Check if the combo should be updated
            CheckCombo();

            // Add score depending on the collided brick's tag
            AddScore(1, col, true);
        }

        if (col.gameObject.layer == LayerMask.NameToLayer("Walls"))
        {
            Singleton<Game_Manager_Script>.instance.soundMngr.playWallBounce();
        }

        // Send update call to phase level handler to assess current points
        PhaseLevelHandler.instance.monitorPoints();

        // Send update call to game UI to update progress report
        gameUI.PhaseProgressReport();
    }

    void CheckCombo()
    {
        // If the combo streak is not at the maximum combo streak...
        if (comboStreak < comboMax)
        {
            // Increment combo timer
            comboTimer += 0.1f;

            // Update visual of combo timer
            Game_Assets.coolDown.fillAmount = comboTimer;

            // The multiplier is the streak before this hit's increment, so a new streak level pays
            // from the next hit onward.
            comboMultiplier = comboStreak;

            // If the combo timer is full...
            if (comboTimer >= 1f)
            {
                // Reset combo timer
                comboTimer = 0.0f;

                // Increment combo streak
                comboStreak++;

                // If the combo streak is greater than the first tier of combos...
                if (comboStreak > 0 && ParticlePoolingHandler.getUnusedComboEmitter() != null)
                {
                    // These checks are not exclusive: streak 2 spawns two emitters and plays the
                    // combo sound twice, 3 spawns one, 4 and up spawn the smaller one.
                    if (comboStreak >= 4)
                    {
                        // Spawn combo emitter                        
                        SpawnComboEmitter(2, 5, 0.3f, 0.5f);
                    }

                    if (comboStreak < 4)
                    {
                        // Spawn combo emitter                        
                        SpawnComboEmitter(4, 6, 0.4f, 0.7f);
                    }

                    if (comboStreak < 3)
                    {
                        // Spawn combo emitter                        
                        SpawnComboEmitter(4, 8, 0.5f, 0.9f);
                    }
                }
            }
        }

    }

    void SpawnComboEmitter(float startSpeed, float endSpeed, float startSize, float endSize)
    {
        if (ParticlePoolingHandler.getUnusedComboEmitter() != null)
        {
            GameObject comboEmitter = ParticlePoolingHandler.getUnusedComboEmitter();
            ParticleSystem emitter = comboEmitter.GetComponent<ParticleSystem>();
            comboEmitter.SetActive(true);
            comboEmitter.transform.position = transform.position;

            emitter.startSpeed = Random.Range(startSpeed, endSpeed);
            emitter.startSize = Random.Range(startSize, endSize);

            StartCoroutine(ParticlePoolingHandler.turnEmitterOff(0.3f, comboEmitter));
        }

        // comboStreak is never below 1 here, so the sound always plays, even when the pool has no
        // free emitter.
        if (comboStreak >= 0)
        {
            Singleton<Game_Manager_Script>.instance.Sound_Manager.GetComponent<Sound_Manager>().playComboSound();
        }
    }

    void IncrementComboTimer()
    {
        if (PhaseLevelHandler.instance.transitionInWorld == null)
        {
            // Update visual of combo timer
            Game_Assets.coolDown.fillAmount = comboTimer;

            // Resets only when the timer has gone negative; fill and reset both wait while a world
            // transition is running.
            if (comboTimer < 0)
            {
                comboMultiplier = 1;
                comboTimer = 0;
                comboStreak = 1;
            }
        }
    }

    public void comboReset()
    {
        // Leaves comboMultiplier unchanged; it only catches up on the next CheckCombo.
        comboStreak = 1;
        comboTimer = 0;
        lastCombo = 1;
        Game_Assets.coolDown.fillAmount = comboTimer;
    }

    /// <summary>
    /// p_score is the brick value: points are 25 per unit, 50 in bonus levels, times
    /// comboMultiplier. A cracked brick (2) at multiplier 3 gives 150.
    /// </summary>
    void AddScore(int p_score, Collision2D p_col, bool paddleHit)
    {
        if (ParticlePoolingHandler.getScoreNotifier() != null)
        {
            // Spawn score emitter
            GameObject scoreObj = ParticlePoolingHandler.getScoreNotifier();

            if (PhaseLevelHandler.instance.bonus)
            {
                scoreObj.GetComponent<TextMesh>().text = "+" + ((50 * p_score) * comboMultiplier);   // "Assign score depending on brick value"
                scoreObj.GetComponent<TextMesh>().color = Color.yellow;
            }
            else
            {
                scoreObj.GetComponent<TextMesh>().text = "+" + ((25 * p_score) * comboMultiplier);   // "Assign score depending on brick value"
                scoreObj.GetComponent<TextMesh>().color = Color.white;
            }


            scoreObj.GetComponent<On_Score_Spawn_Script>().resetAlpha();                        // Reset alpha in case it's still running
            scoreObj.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
            scoreObj.transform.position = p_col.transform.position - new Vector3(0.25f, .1f, 0);   // "Store the position of the hit brick"
            scoreObj.SetActive(true);                                                           // "Activate and spawn the score object"

            StartCoroutine(ParticlePoolingHandler.turnEmitterOff(0.6f, scoreObj));
        }

        // If the current combo has advanced even higher than the last...
        if (lastCombo < comboStreak)
        {
            if (ParticlePoolingHandler.getScoreNotifier() != null)
            {
                // Spawn a combo notification on the screen
                GameObject comboObj = ParticlePoolingHandler.getScoreNotifier();
                comboObj.GetComponent<TextMesh>().text = comboStreak.ToString() + "x Combo!";
                comboObj.GetComponent<TextMesh>().color = Color.yellow;
                comboObj.GetComponent<On_Score_Spawn_Script>().resetAlpha();                        // Reset alpha in case it's still running
                comboObj.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                comboObj.transform.position = p_col.transform.position - new Vector3(0.4f, -0.5f, 0);   // "Store the position of the hit brick"
                comboObj.SetActive(true);                                                           // "Activate and spawn the score object"

                StartCoroutine(ParticlePoolingHandler.turnEmitterOff(0.7f, comboObj));
                lastCombo = comboStreak;
            }
        }

        if (!paddleHit)
        {
            Singleton<Game_Manager_Script>.instance.progress++;
			gameUI.progressCrate.GetComponent<UI_Effects>().PunchScale();
            if (ParticlePoolingHandler.getScoreNotifier() != null)
            {
                // Uses integer division: with pointsForTransition 25 the prompt fires at progress
                // 12.
                if (Singleton<Game_Manager_Script>.instance.progress >= PhaseLevelHandler.instance.pointsForTransition / 2 && !halfwayPrompt)
                {
                    halfwayPrompt = true;
                    GameObject halfObj = ParticlePoolingHandler.getScoreNotifier();
                    halfObj.GetComponent<TextMesh>().text = "HALFWAY THERE!";
                    halfObj.GetComponent<TextMesh>().color = Color.white;
                    halfObj.GetComponent<On_Score_Spawn_Script>().resetAlpha();                        // Reset alpha in case it's still running
                    halfObj.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                    halfObj.transform.position = p_col.transform.position - new Vector3(0.4f, -0.4f, 0);   // "Store the position of the hit brick"
                    halfObj.SetActive(true);                                                           // "Activate and spawn the score object"

                    StartCoroutine(ParticlePoolingHandler.turnEmitterOff(0.7f, halfObj));
                }

                // Prompts only fire while a notifier is free; a missed threshold is shown on the
                // next hit if the flag is still false.
                int progressBalance = PhaseLevelHandler.instance.pointsForTransition - Singleton<Game_Manager_Script>.instance.progress;

                if (progressBalance <= 5 && !fiveMorePrompt)
                {
                    fiveMorePrompt = true;
                    GameObject fiveObj = ParticlePoolingHandler.getScoreNotifier();
                    fiveObj.GetComponent<TextMesh>().text = "5 MORE!";
                    fiveObj.GetComponent<TextMesh>().color = Color.white;
                    fiveObj.GetComponent<On_Score_Spawn_Script>().resetAlpha();                        // Reset alpha in case it's still running
                    fiveObj.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                    fiveObj.transform.position = p_col.transform.position - new Vector3(0.4f, -0.4f, 0);   // "Store the position of the hit brick"
                    fiveObj.SetActive(true);                                                           // "Activate and spawn the score object"

                    StartCoroutine(ParticlePoolingHandler.turnEmitterOff(0.7f, fiveObj));
                }
            }
        }


        if (PhaseLevelHandler.instance.bonus)
        {
            Singleton<Game_Manager_Script>.instance.numericScore += (50 * p_score) * comboMultiplier;   // Assign score depending on brick value
        }
        else
        {
            Singleton<Game_Manager_Script>.instance.numericScore += (25 * p_score) * comboMultiplier;   // Assign score depending on brick value
        }
    }

    /// <summary>
    /// Clears the once-per-level flags for the halfway and five-more prompts; without it they stay
    /// off for later levels.
    /// </summary>
    public void ResetProgressPrompt()
    {
        halfwayPrompt = false;
        fiveMorePrompt = false;
    }

    public IEnumerator shakeCoroutine()
    {
        Vector3 pp = Camera.main.transform.position;  // Create temp vector 3

        Vector3 originPosition = Camera.main.transform.position;      // Create initial vector3
        Quaternion originRotation = Camera.main.transform.rotation;   // Create initial quaternion

        Quaternion originalRotation = Camera.main.transform.rotation;

        // Shakes for shakeIntensity / shakeDecay frames, 0.025 / 0.01 ≈ 3 frames. The camera
        // position offset goes into pp and is never applied, so only rotation shakes.
        while (shakeintensityCounter > 0)
        {
            pp = originPosition + Random.insideUnitSphere * shakeintensityCounter;

            // Raw quaternion components are perturbed without normalizing; the amplitude is at
            // most 0.005 per component.
            Camera.main.transform.rotation = new Quaternion(
                    originRotation.x + Random.Range(-shakeintensityCounter, shakeintensityCounter) * .2f,
                    originRotation.y + Random.Range(-shakeintensityCounter, shakeintensityCounter) * .2f,
                    originRotation.z + Random.Range(-shakeintensityCounter, shakeintensityCounter) * .2f,
                    originRotation.w + Random.Range(-shakeintensityCounter, shakeintensityCounter) * .2f);

            shakeintensityCounter -= shakeDecay;
            yield return null;
        }

        yield return null;

        // Restores rotation by rounding each component, so this gives back the start rotation only
        // when it was identity-like (components 0 or 1).
        Camera.main.transform.rotation = new Quaternion(
            Mathf.RoundToInt(originalRotation.x),
            Mathf.RoundToInt(originalRotation.y),
            Mathf.RoundToInt(originalRotation.z),
            Mathf.RoundToInt(originalRotation.w)
        );

        // All shakes share one counter; overlapping coroutines drain it faster and the first to
        // finish re-arms it.
        shakeintensityCounter = shakeIntensity;

        yield return null;
    }

    public void StartShake()
    {
        // Every brick hit starts a new coroutine, even if one is already running.
        StartCoroutine(shakeCoroutine());
    }

    // -------------------- POWER UP FUNCTIONS ------------------------
    public void SpeedInc()
    {
        // Saves the speed so SpeedReset can restore it. A second speed power-up before reset
        // overwrites the saved value with the boosted one.
        minSpeedBeforePowerUp = Singleton<Game_Manager_Script>.instance.minBallSpeed;
        Singleton<Game_Manager_Script>.instance.minBallSpeed = Singleton<Game_Manager_Script>.instance.minBallSpeed + 2.5f;

        // Trail names are swapped: speeding up shows slowTrail and slowing down shows fastTrail.
        SetCurrentTrail(slowTrail);

        if (fireEmitter.activeSelf)
        {
            fireEmitter.SetActive(false);
            // Speed-up cancels the fireball's emitter and sound, but powerUpType changes and the
            // sprite color stays orange.
            Singleton<Game_Manager_Script>.instance.soundMngr.fireball.clip = null;
        }

        powerUpType = "speed";

        if (ParticlePoolingHandler.getSpeedUpEmitter() != null)
        {
            GameObject speedEmit = ParticlePoolingHandler.getSpeedUpEmitter();
            SpawnSpeedEmitter(speedEmit);
        }

        // Increment game analytics
        Singleton<Game_Manager_Script>.instance.gameBallFaster++;
    }

    public void SpeedDec()
    {
        minSpeedBeforePowerUp = Singleton<Game_Manager_Script>.instance.minBallSpeed;

        // Opposite scenario of speed power up
        Singleton<Game_Manager_Script>.instance.minBallSpeed = Singleton<Game_Manager_Script>.instance.minBallSpeed - 3;

        SetCurrentTrail(fastTrail);

        powerUpType = "speed";

        if (ParticlePoolingHandler.getSlowDownEmitter() != null)
        {
            GameObject speedEmit = ParticlePoolingHandler.getSlowDownEmitter();
            SpawnSpeedEmitter(speedEmit);
        }

        // Increment game analytics
        Singleton<Game_Manager_Script>.instance.gameBallSlower++;
    }

    public void SpeedReset()
    {
        // Also cancels any growth from the over-time ramp made while the power-up was active.
        Singleton<Game_Manager_Script>.instance.minBallSpeed = minSpeedBeforePowerUp; // Restore last speed
        powerUpType = "none";

        SetCurrentTrail(defaultTrail);

        if (ParticlePoolingHandler.getResetSpeedEmitter() != null)
        {
            GameObject speedEmit = ParticlePoolingHandler.getResetSpeedEmitter();
            SpawnSpeedEmitter(speedEmit);
        }
    }

    public void NextLevelReset()
    {
        if (!PhaseLevelHandler.instance.bonus)
        {
            Singleton<Game_Manager_Script>.instance.minBallSpeed = ballSpeed;
        }
        else
        {
            Singleton<Game_Manager_Script>.instance.minBallSpeed = 15;
            // Only bonus levels clear launched here, which stops the ramp and keeps the speed at
            // 15.
            launched = false;
        }
        powerUpType = "none";

        SetCurrentTrail(defaultTrail);

        if (ParticlePoolingHandler.getResetSpeedEmitter() != null)
        {
            GameObject speedEmit = ParticlePoolingHandler.getResetSpeedEmitter();
            SpawnSpeedEmitter(speedEmit);
        }
    }

    void SpawnSpeedEmitter(GameObject speedEmitter)
    {
        speedEmitter.SetActive(true);
        speedEmitter.transform.position = transform.position;
        speedEmitter.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        // Parents the pooled emitter to the ball so it follows it; the pool handler decides
        // whether it is unparented on return.
        speedEmitter.transform.SetParent(transform);

        StartCoroutine(ParticlePoolingHandler.turnEmitterOff(0.6f, speedEmitter));
    }

    public void SpawnEmitterUI(Vector3 pos)
    {
        if (ParticlePoolingHandler.getUiEmitter() != null)
        {
            GameObject uiEmitter = ParticlePoolingHandler.getUiEmitter();   // Get UI particle emitter

            uiEmitter.transform.position = pos;     // Assign UI position
            uiEmitter.SetActive(true);      // Spawn UI emitter

            StartCoroutine(ParticlePoolingHandler.turnEmitterOff(0.3f, uiEmitter));
        }


    }

    void turnEmitterOff(GameObject emitName)
    {
        emitName.SetActive(false);   // Turn newly spawned emitter off
    }

    public void enableFire()
    {
        // Play fireball SFX
        Singleton<Game_Manager_Script>.instance.soundMngr.playFireball();

        powerUpType = "fireball";

        ballSprite.color = new Color32(255, 154, 62, 255);
        SetCurrentTrail(fireTrail);
        fireEmitter.SetActive(true);

        // Increment game analytics
        Singleton<Game_Manager_Script>.instance.gameFireBall++;
    }

    public void disableFire()
    {
        // Stop fireball SFX
        Singleton<Game_Manager_Script>.instance.soundMngr.fireball.clip = null;

        powerUpType = "none";
        // The Color constructor takes 0–1 floats, so 255 values give an over-bright white.
        ballSprite.color = new Color(255, 255, 255);
        SetCurrentTrail(defaultTrail);
        fireEmitter.SetActive(false);
    }

    public void addLife()
    {
        Singleton<Game_Manager_Script>.instance.gameAddLife++;
        Singleton<Game_Manager_Script>.instance.lives++;
        powerUpType = "none";
    }
    // ------------------------------------------------------------------

    void SetCurrentTrail(TrailRenderer p_trail)
    {
        currentTrail = p_trail;

        foreach(TrailRenderer t in trailArray)
        {
            // Enables exactly one trail, the one given; passing null disables all but still stores
            // null as current.
            if (t.Equals(p_trail))
            {
                t.enabled = true;
                Debug.Log(t.ToString());
            }
            else
            {
                t.enabled = false;
            }            
        }
    }

    void SetCurrentTrail(bool isEnabled)
    {
        // Hides all trails on death without losing which one is current, so a relaunch restores
        // it.
        if (isEnabled)
        {
            foreach (TrailRenderer t in trailArray)
            {
                if (t.Equals(currentTrail))
                {
                    t.enabled = true;
                }
                else
                {
                    t.enabled = false;
                }
            }
        }
        else
        {
            foreach (TrailRenderer t in trailArray)
            {
                t.enabled = false;                
            }
        }
    }

    private void bounceAnimation(Collision2D col)
    {
        // Side hits widen along x by 1/2.25 and top or bottom hits widen by 2.25. With several
        // contacts, the last one decides.
        foreach (ContactPoint2D contact in col.contacts)
        {
            if (Mathf.RoundToInt(contact.normal.x) != 0)
            {
                ballSquish(1 / squishMagnitude);
            }
            else if(Mathf.RoundToInt(contact.normal.y) != 0)
            {
                ballSquish(squishMagnitude);
            }
        }

    }

    private void ballSquish(float scaleX)
    {
        squishStage = 0;
        targetScale = ballSprite.gameObject.transform.localScale;
        // Area-preserving: x is scaled by s and y by 1/s.
        targetSquish = new Vector3(scaleX, 1 / scaleX, 1);
        targetScale.Scale(targetSquish);
        squishCurrentSpeed = squishSpeed;
    }

    private void ballSquish()
    {
        // Advances when the sprite is within 0.1 of the target, or right after a new squash (stage
        // 0).
        if ((ballSprite.gameObject.transform.localScale-targetScale).magnitude < 0.1f || squishStage < 1)
        {
            squishStage += 1;
            targetScale.x = startX;
            targetScale.y = startY;
            // Odd stages squash; even stages return to rest. Each squash is scaled by 0.72 toward
            // 1, so 2.25 becomes 1.62.
            if (squishStage % 2 != 0)
            {
                targetScale.x *= targetSquish.x;                               
                targetScale.y *= targetSquish.y;
                targetSquish.x *= targetSquish.x > 1 ? squishDelta : 1 / squishDelta;
                targetSquish.y = 1 / targetSquish.x;
            }
            // Four tweens run: squash, rest, smaller squash, rest. Then squishStage goes back to
            // -1 and Update stops calling this.
            if (squishStage == 4)
            {
                squishStage = -1;
            }
            iTween.ScaleTo(ballSprite.gameObject, iTween.Hash("scale", targetScale, "speed", squishCurrentSpeed, "ignoretimescale", false));
            // Each step tweens at half the previous speed: 13, 6.5, 3.25, 1.625.
            squishCurrentSpeed = squishCurrentSpeed / 2;
        }


    }


    IEnumerator ShowLife ()
    {
        Singleton<Game_Manager_Script>.instance.UI_Mngr_Script.Lives.GetComponent<CanvasGroup>().alpha = 1f;

        // Fades out in 50 steps of 0.025 s, about 1.25 s, drifting up 2 units per step.
        while(Singleton<Game_Manager_Script>.instance.UI_Mngr_Script.Lives.GetComponent<CanvasGroup>().alpha > 0)
        {               
            Singleton<Game_Manager_Script>.instance.UI_Mngr_Script.Lives.GetComponent<RectTransform>().Translate(0, 2f, 0);
            Singleton<Game_Manager_Script>.instance.UI_Mngr_Script.Lives.GetComponent<CanvasGroup>().alpha -= 0.02f;
            yield return new WaitForSeconds(0.025f);
        }

        Singleton<Game_Manager_Script>.instance.UI_Mngr_Script.Lives.GetComponent<CanvasGroup>().alpha = 0;
    }

}
