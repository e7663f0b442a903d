/*
 * Drives the phase cycle of the game as one object kept across scene loads. When monitorPoints
 * sees progress reach pointsForTransition, it resets progress and emitters, picks a random next
 * theme unlike the current and previous ones, hides the bricks and starts waitForTransition. That
 * coroutine raises the phase count and fades in an overlay at half game speed; at full opacity
 * levelChoice swaps background, music and sprites. It then shows the phase banner, toggles bonus
 * phases, speeds the ball and widens the theme list, and fadeOutNewLevel restarts spawning and
 * normal time. Theme names are matched by substring.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class PhaseLevelHandler : MonoBehaviour
{
    public string currentLevel;
    public string nextLevel;
    public string previousLevel;
    /// <summary>
    /// Theme names the next level is drawn from. It holds the three base themes until phase 3, when
    /// five variants are added.
    /// </summary>
    ArrayList levelVariations;

    [SerializeField]
    GameObject forestBG;
    [SerializeField]
    GameObject forestNightBG;
    [SerializeField]
    GameObject desertBG;
    [SerializeField]
    GameObject desertNightBG;
    [SerializeField]
    GameObject spaceBG;
    [SerializeField]
    GameObject spaceTerrorBG;
    public GameObject skyBG;
    public GameObject skyDawnBG;
    [SerializeField]
    GameObject transitionPrefab;
    public Sprite grassBlock;
    public Sprite skyBlock;
    public Sprite desertBlock;
    public Sprite desertNightBlock;
    public Sprite spaceBlock;
    public Sprite explosionForest;
    public Sprite explosionSky;
    public Sprite explosionDesert;
    public Sprite explosionDesertNight;
    public Sprite explosionSpace;
    public Sprite crackedDesert01;
    public Sprite crackedDesert02;
    public Sprite crackedDesertNight01;
    public Sprite crackedDesertNight02;
    public Sprite crackedSpace01;
    public Sprite crackedSpace02;
    public Sprite chestForest;
    public Sprite chestDesert;
    public Sprite chestSky;
    public Sprite chestSpace;
    public Sprite unbreakableForest;
    public Sprite unbreakableDesert;
    public Sprite unbreakableDesertNight;
    public Sprite unbreakableSky;
    public Sprite unbreakableSpace;
    public Sprite currentBlock;
    public Sprite currentExplosion;
    public Sprite currentCracked01;
    public Sprite currentCracked02;
    public Sprite currentChest;
    public Sprite currentUnbreakable;

    [HideInInspector]
    public GameObject transitionInWorld;
    [HideInInspector]
    public GameObject brickSpawn;
    [SerializeField]
    GameObject nextPhase;
    Brick_Spawner brickSpawner;
    Animator fasterAnim;
    private Vector3 backGroundPosition;
    private Ball_Behaviour ballScript;

    private SpriteRenderer transitionSpriteRend;
    private float transitionSpeed;
    /// <summary>
    /// Progress needed to end the current phase. It is 25 at start, raised after each normal phase,
    /// and replaced by 1000 during a bonus phase.
    /// </summary>
    public int pointsForTransition;
    int transitionIncrement; //Changes speed of Proto_Phase incrementation. Higher = faster ProtoPhase change
    /// <summary>
    /// Holds the normal threshold while a bonus phase uses 1000, so it can be put back on the phase
    /// after.
    /// </summary>
    int tempPointsForTransition;
    /// <summary>
    /// Progress at which a bonus phase spawns its next batch; monitorPoints sets it to 100 after
    /// each batch.
    /// </summary>
    public int bonusBricks;
    private Game_Manager_Script gameManager;
    private Game_UI_Manager gameUI;
    private Sound_Manager soundManager;

    int randomNum;
    public bool reverse;
    public bool bonus;
    public int bonusTracker;
    /// <summary>
    /// A phase whose number divides by this value (5, 10, 15, ...) is a bonus phase.
    /// </summary>
    int bonusLevelFreq = 5;

    /// <summary>
    /// The one kept instance, set by checkInstance.
    /// </summary>
    public static PhaseLevelHandler instance = null;

    void Awake()
    {
        checkInstance();
    }

    void Start()
    {
        // No theme name contains this value, so on the first pick only the current Forest is
        // excluded.
        previousLevel = "Nada";
        currentLevel = "Forest";
        pointsForTransition = 25; //Sets how many points need to be get to hit the transition
        levelVariations = new ArrayList();
        fillArrayListBackgrounds();
        // Overlay alpha changes by this much per second of game time in both fades.
        transitionSpeed = 1;
        soundManager = Singleton<Game_Manager_Script>.instance.soundMngr;
        fasterAnim = nextPhase.GetComponent<Animator>();
        gameManager = Singleton<Game_Manager_Script>.instance;
        gameUI = gameManager.UI_Mngr_Script;

        bonus = false;
        monitorPoints();
    }

    void Update()
    {

    }

    void Static()
    {
    }

    /// <summary>
    /// Runs after each scene load but acts only in the Game scene. The UI manager, brick spawner
    /// and ball belong to that scene, so they are fetched again, and the threshold, increment and
    /// theme list start over. brickSpawner and ballScript are assigned only here, so the transition
    /// methods need a Game scene to load while this object exists.
    /// </summary>
    void OnLevelWasLoaded()
    {
        if (SceneManager.GetActiveScene().name == "Game")
        {
            gameUI = gameManager.UI_Mngr_Script;
            pointsForTransition = 25;
            // From here on, each normal phase adds 3, so thresholds run 25, 28, 31 and so on.
            transitionIncrement = 3;
            currentLevel = "Forest";
            // A new game offers only the base themes again; the rest come back at phase 3.
            levelVariations.Clear();
            fillArrayListBackgrounds();
            brickSpawner = Game_Assets.brickSpawn.GetComponent<Brick_Spawner>();
            ballScript = Game_Assets.Ball.GetComponent<Ball_Behaviour>();
        }
    }

    /// <summary>
    /// Keeps the first instance. A later copy destroys its own GameObject, so each scene can
    /// contain this object without ending up with two.
    /// </summary>
    void checkInstance()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    public void monitorPoints()
    {
        // During a bonus phase, progress counts toward the next batch. When it reaches
        // bonusBricks, the spawner's iteration is reset, CheckBonus runs, and the counter starts
        // over with a goal of 100.
        if (bonus)
        {
            if (gameManager.progress >= bonusBricks)
            {
                brickSpawner.bIteration = 0;
                brickSpawner.CheckBonus();
                gameManager.progress = 0;
                bonusBricks = 100;
            }
        }

        if (gameManager.progress >= pointsForTransition) //If progress bar progress is equal or greater than points wanted
        {
            // Progress is zeroed before the transition starts, so this branch cannot fire again on
            // the next call.
            gameUI.HideBonusTimer();
            gameManager.progress = 0;
            gameUI.progressBarSlider.value = 0;
            gameUI.progressBarSlider.maxValue = pointsForTransition;

            // Frees every pooled emitter so nothing from the old level stays on screen.
            ParticlePoolingHandler.turnAllEmittersOff();

            Singleton<Game_Manager_Script>.instance.Ball.GetComponent<Ball_Behaviour>().NextLevelReset();
            Singleton<Game_Manager_Script>.instance.Ball.GetComponent<Ball_Behaviour>().comboReset();

            // Keeps drawing until the candidate contains neither the current nor the previous
            // name. With currentLevel "Forest", both "Forest" and "Forest Night" are rejected.
            // With currentLevel "Forest Night", the candidate "Forest" passes, because the test is
            // candidate-contains-current.
            while (true)
            {
                int randomLevelPicker = UnityEngine.Random.Range(0, levelVariations.Count);
                nextLevel = (string)levelVariations[randomLevelPicker];

                if (nextLevel.Contains(currentLevel) || nextLevel.Contains(previousLevel)) //Makes sure that Previous and Current levels are not the same
                {

                }
                else
                {
                    break;
                }
            }

            // Space themes get white lives text; all others get black.
            if (nextLevel.Contains("Space"))
            {
                gameUI.ChangeLivesColor(Color.white);
            }
            else
            {
                gameUI.ChangeLivesColor(Color.black);
            }

            brickSpawn = Game_Assets.brickSpawn;
            // Every direct child of Brick_Manager ends up inactive. The inner loop only
            // deactivates early those that hold a child whose tag contains "Brick".
            foreach (Transform child in gameManager.Brick_Manager.transform)
            {
                for (int i = 0; i < child.transform.childCount; i++)
                {
                    if (child.transform.GetChild(i).gameObject.tag.Contains("Brick"))
                    {
                        child.gameObject.SetActive(false);
                    }
                }

                child.gameObject.SetActive(false);
            }

            // The coroutine runs here only up to its first wait, so the lines below execute before
            // any of the new phase is set up.
            StartCoroutine(waitForTransition());


            gameManager.totalScore += gameManager.progress;
            gameUI.PhaseEmitter();

            // bonus still describes the phase that just ended, because waitForTransition changes
            // it only after its first wait. A normal phase raises the threshold; a bonus phase
            // leaves it unchanged.
            if (!bonus)
            {
                pointsForTransition += transitionIncrement; //Sets how many points need to be get to hit the transition
            }
        }
    }

    #region levelChoice
    /// <summary>
    /// Called from moveTransition once the overlay is opaque. That is at least a frame after
    /// waitForTransition raised gameManager.phases, so the bonus test here sees the new phase
    /// number.
    /// </summary>
    void levelChoice()
    {
        if (gameManager.phases % bonusLevelFreq == 0)
        {
            bonus = true;
            reverse = false;
        }
        else
        {
            bonus = false;
        }

        if (!bonus)
        {
            // With int bounds the top value is excluded, so randomNum is 1, 2 or 3 and a normal
            // phase is reversed one time in three.
            randomNum = UnityEngine.Random.Range(1, 4);
            if (randomNum < 3)
            {
                reverse = false;
            }
            else
            {
                reverse = true;
                gameUI.Reverse();
            }

            Debug.Log(reverse);
        }

        previousLevel = currentLevel; //This seems to be preventing the current level from being the level that just happended.
        // The new background is spawned where the old one stood.
        backGroundPosition = Game_Assets.currentBG.transform.position;
        Destroy(Game_Assets.currentBG);
        GameObject levelToLoad;

        // The checks run Sky, Desert, Space, then fall back to Forest. Within each, the variant
        // word decides which of the two backgrounds and tracks is used. currentLevel is set before
        // changeAssets, which relies on it for the desert night sprites.
        if (nextLevel.Contains("Sky"))
        {
            if (nextLevel.Contains("Dawn"))
            {
                soundManager.playSkyDawn();
                levelToLoad = skyDawnBG;
                currentLevel = "Sky Dawn";
                changeAssets("Sky");
            }
            else
            {
                soundManager.playSky();
                levelToLoad = skyBG;
                currentLevel = "Sky";
                changeAssets("Sky");

            }
        }
        else if (nextLevel.Contains("Desert"))
        {
            if (nextLevel.Contains("Night"))
            {
                soundManager.playDesertNight();
                levelToLoad = desertNightBG;
                currentLevel = "Desert Night";
                changeAssets("Desert");
            }
            else
            {
                soundManager.playDesert();
                levelToLoad = desertBG;
                currentLevel = "Desert";
                changeAssets("Desert");
            }
        }
        else if (nextLevel.Contains("Space"))
        {
            if (nextLevel.Contains("Terror"))
            {
                soundManager.playSpaceTerror();
                levelToLoad = spaceTerrorBG;
                currentLevel = "Space Terror";
                changeAssets("Space");
            }
            else
            {
                soundManager.playSpace();
                levelToLoad = spaceBG;
                currentLevel = "Space";
                changeAssets("Space");
            }
        }
        else //This will be the else statment, for this section will just be "Forest" and nothing else
        {
            if (nextLevel.Contains("Night"))
            {
                soundManager.playForestNight();
                levelToLoad = forestNightBG;
                currentLevel = "Forest Night";
                changeAssets("Forest");
            }
            else
            {
                soundManager.playForest();
                levelToLoad = forestBG;
                currentLevel = "Forest";
                changeAssets("Forest");
            }
        }

        Game_Assets.currentBG = Instantiate(levelToLoad, backGroundPosition, Quaternion.identity);

        // The spawner is re-sorted and restarted at iteration 0 for the new theme.
        brickSpawner.sortArray();
        brickSpawner.bIteration = 0;
        brickSpawner.CheckBonus();
    }

    /// <summary>
    /// Sets the current* sprites, the brick-particle materials and the crate icon for a theme
    /// family. Sky and Forest leave currentCracked01/02 unchanged, so the cracked sprites keep
    /// their last Desert or Space values. The Desert branch tests currentLevel, not newLevel, for
    /// Night.
    /// </summary>
    public void changeAssets(string newLevel)
    {
        if (newLevel.Contains("Sky"))
        {
            currentBlock = skyBlock;
            currentExplosion = explosionSky;
            currentChest = chestSky;
            currentUnbreakable = unbreakableSky;
            ParticlePoolingHandler.changeBrickParticlesWood();
            // Sky is the only theme that passes false to ChangeCrateUI.
            gameUI.ChangeCrateUI(skyBlock, false);
        }
        else if (newLevel.Contains("Forest"))
        {
            currentBlock = grassBlock;
            currentExplosion = explosionForest;
            currentChest = chestForest;
            currentUnbreakable = unbreakableForest;
            ParticlePoolingHandler.changeBrickParticlesWood();
            gameUI.ChangeCrateUI(grassBlock, true);
        }
        else if (newLevel.Contains("Desert"))
        {
            if (currentLevel.Contains("Night"))
            {
                currentBlock = desertNightBlock;
                currentExplosion = explosionDesertNight;
                currentCracked01 = crackedDesertNight01;
                currentCracked02 = crackedDesertNight02;
                currentUnbreakable = unbreakableDesertNight;
                gameUI.ChangeCrateUI(desertNightBlock, true);
            }
            else
            {
                currentBlock = desertBlock;
                currentExplosion = explosionDesert;
                currentCracked01 = crackedDesert01;
                currentCracked02 = crackedDesert02;
                currentUnbreakable = unbreakableDesert;
                gameUI.ChangeCrateUI(desertBlock, true);
            }

            // Both desert variants share one chest sprite.
            currentChest = chestDesert;
            ParticlePoolingHandler.changeBrickParticlesWood();
        }
        else if (newLevel.Contains("Space"))
        {
            currentBlock = spaceBlock;
            currentExplosion = explosionSpace;
            currentCracked01 = crackedSpace01;
            currentCracked02 = crackedSpace02;
            currentChest = chestSpace;
            currentUnbreakable = unbreakableSpace;
            ParticlePoolingHandler.changeBrickParticlesSpace();
            gameUI.ChangeCrateUI(spaceBlock, true);
        }
    }
    #endregion levelChoice

    /// <summary>
    /// Adds the three base theme names and resets currentLevel to Forest. It does not clear the
    /// list, so calling it twice without Clear leaves duplicates.
    /// </summary>
    void fillArrayListBackgrounds()
    {
        levelVariations.Add("Sky");
        levelVariations.Add("Forest");
        levelVariations.Add("Desert");

        currentLevel = "Forest";
    }

    /// <summary>
    /// The part before the first wait hides the old level at once. The first wait is 0.75 s of game
    /// time, about 1.5 s real at the 0.5 timeScale set by createTransition.
    /// </summary>
    IEnumerator waitForTransition()
    {
        brickSpawn = Game_Assets.brickSpawn;

        brickSpawner.CancelInvoke();

        soundManager.fadeOut();
        createTransition();
        // Raised before every phase test below, so those tests read the new phase number.
        gameManager.phases++;
        GameObject[] oldBricks = GameObject.FindGameObjectsWithTag("Brick");
        int totalBricks = oldBricks.Length;

        for (int i = 0; i < totalBricks; i++)
        {
            oldBricks[i].SetActive(false);
        }



        yield return new WaitForSeconds(0.75f);
        GameObject tempNextPhase = Instantiate(nextPhase);
        gameUI.ResetPhaseReports();
        ballScript.ResetProgressPrompt(); //This is needed

        // Entering a bonus phase, such as phase 5, saves the normal threshold and uses 1000
        // instead, so the normal transition stays out of reach while bonus batches are tracked.
        if (gameManager.phases % bonusLevelFreq == 0)
        {
            tempPointsForTransition = pointsForTransition;
            bonus = true;
            bonusTracker++;
            pointsForTransition = 1000;
            gameUI.BonusTutorial();
            gameUI.HideScore(false);
            gameUI.DisplayBonusTimer();
        }
        else
        {
            bonus = false;
            // On the phase after a bonus, such as 6 (since 5 % 5 == 0), the saved threshold comes
            // back.
            int lastPhase = gameManager.phases - 1;
            if (lastPhase % bonusLevelFreq == 0)
            {
                pointsForTransition = tempPointsForTransition;
            }
            gameUI.progressBarSlider.maxValue = pointsForTransition;
            gameUI.HideScore(true);
            gameUI.HideBonusTimer();
        }



        if (!bonus)
        {
            Singleton<Game_Manager_Script>.instance.minBallSpeed = ballScript.ballSpeed;

            // The banner prefab's first child must have at least two children with a Text
            // component; both get the same label.
            tempNextPhase.transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "PHASE " + gameManager.phases.ToString();
            tempNextPhase.transform.GetChild(0).GetChild(1).GetComponent<UnityEngine.UI.Text>().text = "PHASE " + gameManager.phases.ToString();
        }
        else
        {
            gameManager.ballScript.respawn(); //I put this here to reset our ball if the ball died in the phase she died in.
            tempNextPhase.transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "BONUS PHASE";
            tempNextPhase.transform.GetChild(0).GetChild(1).GetComponent<UnityEngine.UI.Text>().text = "BONUS PHASE";
        }

        tempNextPhase.GetComponent<Animator>().SetTrigger("StartAnim");
        // Removes the banner ten seconds after it is spawned.
        Destroy(tempNextPhase, 10);

        // Every third phase (3, 6, 9, ...) adds 1 to ball speed. On a normal phase, the speed was
        // copied to minBallSpeed above before this increase.
        if (gameManager.phases % 3 == 0)
        {
            ballScript.ballSpeed++; //This makes the ball get faster as the phase progresses.
        }

        // The variant themes join the pool exactly at phase 3. This happens once per game, because
        // OnLevelWasLoaded clears the list.
        if (gameManager.phases == 3)
        {
            levelVariations.Add("Sky Dawn");
            levelVariations.Add("Forest Night");
            levelVariations.Add("Desert Night");
            levelVariations.Add("Space");
            levelVariations.Add("Space Terror");
        }

        // Waits another 0.5 s of game time before the overlay starts fading out.
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(fadeOutNewLevel());
    }

    /// <summary>
    /// Plays the transition sound, spawns the overlay at (0, 1, 0) and starts its fade-in.
    /// Time.timeScale halves game speed until fadeOutNewLevel sets it back to 1.
    /// </summary>
    private void createTransition()
    {
        soundManager.playTransitionSound();
        Vector3 startPos = new Vector3(Screen.width, Screen.height / 2);
        Vector3 transitionStart = Camera.main.ScreenToWorldPoint(startPos);
        transitionStart.x += transitionPrefab.GetComponentInChildren<SpriteRenderer>().bounds.size.x / 2;
        transitionStart.z = 5;
        transitionInWorld = Instantiate(transitionPrefab, new Vector3(0, 1, 0), transitionPrefab.transform.rotation);
        transitionSpriteRend = transitionInWorld.GetComponent<SpriteRenderer>();
        StartCoroutine(moveTransition());

        Time.timeScale = 0.5f;
    }

    /// <summary>
    /// Raises alpha by transitionSpeed per game second. Starting from 0 at speed 1, that takes one
    /// game second, about two real seconds at half time scale.
    /// </summary>
    IEnumerator moveTransition()
    {
        while (transitionSpriteRend.color.a < 1)
        {
            Color tmp = transitionSpriteRend.color;
            tmp.a += transitionSpeed * Time.deltaTime;
            transitionSpriteRend.color = tmp;
            yield return null;
        }

        yield return null;
        levelChoice(); //I put it here to block the update monitor from changing the level infinititely.
    }

    /// <summary>
    /// Lowers alpha at the same rate, then removes the overlay. It reactivates the spawner object,
    /// drops any pending Invoke calls on the spawner, re-sorts it, reruns its bonus check and
    /// restores normal time.
    /// </summary>
    IEnumerator fadeOutNewLevel()
    {
        soundManager.fadeIn();
        while (transitionSpriteRend.color.a > 0)
        {
            Color tmp = transitionSpriteRend.color;
            tmp.a -= transitionSpeed * Time.deltaTime;
            transitionSpriteRend.color = tmp;
            yield return null;
        }


        yield return null;
        Destroy(transitionInWorld);

        brickSpawn.SetActive(true);
        brickSpawner.CancelInvoke();
        brickSpawner.sortArray();
        brickSpawner.CheckBonus();
        Time.timeScale = 1;
    }

    /// <summary>
    /// Starts the transition sequence directly. It skips the threshold test and the progress,
    /// emitter and brick-manager resets done in monitorPoints.
    /// </summary>
    public void startTransition()
    {
        StartCoroutine(waitForTransition());
    }
}
