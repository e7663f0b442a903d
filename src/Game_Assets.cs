/*
 * Keeps static references that other scripts read instead of searching the scene: scene objects
 * found by tag or name, prefabs, materials and sprites from Resources, and the XML save document
 * with six power-up flags. loadGameAssets and loadTitleAssets must run once their scene is active,
 * because the lookups only see objects that exist at that moment. GameObjectScaling copies the
 * wall, bumper and tutorial fields, so it depends on loadGameAssets having run for the current
 * scene. loadSaveData must run before ConvertToBoolean or either save method, since all of them
 * use saveData.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml;
using System;
using System.IO;


public static class Game_Assets {

    /// <summary>
    /// Scene references are overwritten on each load call; before that, or after their scene
    /// unloads, they hold null or destroyed objects.
    /// </summary>
    public static GameObject leftWall;
    public static GameObject rightWall;
    public static GameObject UIBumperLeft;
    public static GameObject UIBumperRight;
    public static GameObject tutorialRight;
    public static GameObject tutorialLeft;
    public static GameObject tutorialUI;
    public static GameObject tutorialReleaseBall;
    public static GameObject tutorialSwipe;
    public static GameObject paddle;
    public static GameObject UI;
    public static GameObject Ball;
    public static GameObject button_UI;
    public static GameObject brickSpawn;
    public static GameObject titleUI;
    public static GameObject titleScreen;
    public static GameObject PauseFade;
    public static GameObject PauseCounter;
    public static GameObject Instructions;
    public static GameObject comboNum;

    public static GameObject coolDownG;
    public static GameObject gameUI;
    public static GameObject gameOverUI;

    public static GameObject comboEmitter;
    public static GameObject deathEmitter;
    public static GameObject dustEmitter;
    public static GameObject brickBreak;
    public static GameObject crackedBrickBreak;
    public static GameObject spaceBrickBreak;
    public static GameObject bombExplosion;
    public static GameObject scoreNotifier;
    public static GameObject UIEmitter;
    public static GameObject speedUpEmitter;
    public static GameObject slowDownEmitter;
    public static GameObject resetSpeedEmitter;
    public static GameObject lightning;
    public static GameObject emitterManager;
    public static GameObject currentBG;

    public static GameObject loadingScreenBar;

    public static Text comboText;
    public static Text magnetPower;

    public static Image coolDown;
    public static Image coolDownBG;
    public static Image ppcoolDown;
    public static Image ppcoolDownBG;
    public static Image bpcoolDown;
    public static Image bpcoolDownBG;
    public static Image progressImg;

    public static Sprite fireball;
    public static Sprite paddleSmall;
    public static Sprite paddleBig;
    public static Sprite ballFast;
    public static Sprite ballSlow;
    public static Sprite lightningBolt;
    public static Sprite addLife;

    public static Animator comboBGanim;
    public static Animator progressAnim;
    public static Animator ballAnim;

    public static Camera cam;

    /// <summary>
    /// Null until loadSaveData runs; after that it is the in-memory copy that ConvertToBoolean
    /// reads and saveDataToFile writes.
    /// </summary>
    public static XmlDocument saveData;

    public const string pathParticles = "Prefabs/Particle_Effects/";
    public const string pathUI = "Prefabs/UI/";
    public const string pathUpgrade = "Prefabs/Upgrades/";
    public const string pathMaterial = "Materials/";

    /// <summary>
    /// Only setBools assigns these; changing a flag does not change saveData.
    /// </summary>
    public static bool fireBallBool;
    public static bool paddleSizeUpBool;
    public static bool ballFasterBool;
    public static bool ballSlowerBool;
    public static bool lightningBool;
    public static bool addLifeBool;

    /// <summary>
    /// Allocated once, with four slots each, when the class initializes; every loadGameAssets call
    /// refills the same slots.
    /// </summary>
    public static Material[] woods  = new Material[4];
    public static Material[] spaces = new Material[4];

    /// <summary>
    /// Static initializers run before Game_Assets is first used, so the sprite sheet loads then
    /// rather than in loadGameAssets; index 12 below needs at least thirteen entries.
    /// </summary>
    private static Sprite[] upgradeSprites = Resources.LoadAll<Sprite>("Sprites/Obstacles/upgrades01");
    /// <summary>
    /// Reads and writes share this one path, fixed when the class initializes.
    /// </summary>
    private static string saveFilePath = Application.persistentDataPath + "/saveData.txt";

    public static void loadGameAssets()
    {
        leftWall = GameObject.FindGameObjectWithTag("LeftWall");
        rightWall = GameObject.FindGameObjectWithTag("RightWall");
        UIBumperLeft = GameObject.FindGameObjectWithTag("Left_Bumper");
        UIBumperRight = GameObject.FindGameObjectWithTag("Right_Bumper");
        tutorialLeft = GameObject.FindGameObjectWithTag("LeftTut");
        tutorialRight = GameObject.FindGameObjectWithTag("RightTut");
        tutorialUI = GameObject.Find("Tutorial UI");
        paddle = GameObject.FindGameObjectWithTag("Paddle");
        UI = GameObject.FindGameObjectWithTag("UI");
        Ball = GameObject.FindGameObjectWithTag("Ball");
        button_UI = GameObject.Find("ButtonUI");
        brickSpawn = GameObject.FindGameObjectWithTag("BrickSpawn");
        coolDownG = GameObject.Find("CoolDown");
        // Find returns null when no active object has that name, and the chained GetComponent then
        // throws, which skips every later assignment in this method.
        coolDown = GameObject.Find("CoolDownFill").GetComponent<Image>();
        coolDownBG = GameObject.Find("ComboBG").GetComponent<Image>();
        // Must follow coolDownBG, which it reads, just as ballAnim must follow Ball.
        comboBGanim = coolDownBG.gameObject.GetComponent<Animator>();
        ppcoolDown = GameObject.Find("PPowerupCoolDownFill").GetComponent<Image>();
        ppcoolDownBG = GameObject.Find("PPowerupBG").GetComponent<Image>();
        bpcoolDown = GameObject.Find("BPowerupCoolDownFill").GetComponent<Image>();
        bpcoolDownBG = GameObject.Find("BPowerupBG").GetComponent<Image>();
        tutorialReleaseBall = GameObject.Find("Slide");
        tutorialSwipe = GameObject.Find("TutorialDragging");
        gameUI = GameObject.Find("Game_UI");
        currentBG = GameObject.FindGameObjectWithTag("Background");


        // Camera.main is cached here, so cam keeps pointing at this scene's camera until the next
        // call.
        cam = Camera.main;



        ballAnim = Ball.GetComponentInChildren<Animator>();

        emitterManager = GameObject.Find("EmitterManager");
        // Resources.Load returns null for a missing path and the cast lets null through, so a
        // missing prefab leaves its field null without an error here.
        comboEmitter = (GameObject)Resources.Load("Prefabs/Particle_Effects/emitterCombo03");
        deathEmitter = (GameObject)Resources.Load("Prefabs/Particle_Effects/emitterDeath");
        dustEmitter = (GameObject)Resources.Load("Prefabs/Particle_Effects/emitterDust");
        brickBreak = (GameObject)Resources.Load("Prefabs/Particle_Effects/woodenCrateExplode");
        crackedBrickBreak = (GameObject)Resources.Load("Prefabs/Particle_Effects/breakableCrateExplode");
        spaceBrickBreak = (GameObject)Resources.Load("Prefabs/Particle_Effects/spaceCrateExplode");
        bombExplosion = (GameObject)Resources.Load("Prefabs/Particle_Effects/emitterExplosion01");
        scoreNotifier = (GameObject)Resources.Load("Prefabs/UI/Score Notifier");
        UIEmitter = (GameObject)Resources.Load("Prefabs/Particle_Effects/emitterStart");
        speedUpEmitter = (GameObject)Resources.Load("Prefabs/Particle_Effects/emitterFast");
        slowDownEmitter = (GameObject)Resources.Load("Prefabs/Particle_Effects/emitterSlow");
        resetSpeedEmitter = (GameObject)Resources.Load("Prefabs/Particle_Effects/emitterResetSpeed");

        woods[0] = (Material)Resources.Load("Materials/particleCrate01");
        woods[1] = (Material)Resources.Load("Materials/particleCrate02");
        woods[2] = (Material)Resources.Load("Materials/particleCrate03");
        woods[3] = (Material)Resources.Load("Materials/particleCrate04");

        spaces[0] = (Material)Resources.Load("Materials/particlesCrateSpace01");
        spaces[1] = (Material)Resources.Load("Materials/particlesCrateSpace02");
        spaces[2] = (Material)Resources.Load("Materials/particlesCrateSpace03");
        spaces[3] = (Material)Resources.Load("Materials/particlesCrateSpace04");

        // Fixed indices into the order that LoadAll returned; paddleSmall and paddleBig, for
        // example, are entries 0 and 1.
        fireball = upgradeSprites[12];
        paddleSmall = upgradeSprites[0];
        paddleBig = upgradeSprites[1];
        ballFast = upgradeSprites[9];
        ballSlow = upgradeSprites[8];
        lightningBolt = upgradeSprites[3];
        addLife = upgradeSprites[10];
    }

    /// <summary>
    /// Looks up title-screen objects only; fields set by loadGameAssets are left as they were.
    /// </summary>
    public static void loadTitleAssets()
    {
        titleUI = GameObject.Find("Title UI");
        titleScreen = GameObject.Find("Title Screen");
        Instructions = GameObject.Find("Instructions");
        PauseFade = GameObject.Find("PauseFade");
        PauseCounter = GameObject.Find("PauseCounter");
        loadingScreenBar = GameObject.Find("Replay Overlay Final Slider Bar");
    }

    /// <summary>
    /// Builds saveData from the persisted file, first seeding that file from the bundled
    /// TextDoc/saveData asset if it is absent, then refreshes the flags.
    /// </summary>
    public static void loadSaveData()
    {
        saveData = new XmlDocument();
        // With a null resolver, parsing fetches no external resources such as DTDs.
        saveData.XmlResolver = null;
        if (File.Exists(saveFilePath))
        {

            // Assigning InnerXml parses the text and replaces the whole document; malformed text
            // throws XmlException.
            saveData.InnerXml = System.IO.File.ReadAllText(saveFilePath);
        }
        else
        {
            TextAsset textAsset = (TextAsset)Resources.Load("TextDoc/saveData");
            // Parsing the defaults into a temporary document first means malformed defaults throw
            // before anything is written; saveData is then read back from disk, so both branches
            // load it the same way.
            XmlDocument temp = new XmlDocument();   
            temp.LoadXml(textAsset.text);
            File.WriteAllText(saveFilePath, temp.InnerXml);
            saveData.InnerXml = System.IO.File.ReadAllText(saveFilePath);
        }
        // Runs after either branch, so the flags match the document just loaded.
        setBools();
    }

    /// <summary>
    /// Each flag is set from the node that its own pickup writes in CrateDrops. For example,
    /// paddleSizeUpBool reads "PaddleBig".
    /// </summary>
    private static void setBools ()
    {
        fireBallBool = ConvertToBoolean("Fireball");
        paddleSizeUpBool = ConvertToBoolean("PaddleBig");
        ballFasterBool = ConvertToBoolean("SpeedUp");
        ballSlowerBool = ConvertToBoolean("SlowDown");
        lightningBool = ConvertToBoolean("Lightning");
        addLifeBool = ConvertToBoolean("LifeAdd");
    }


    public static bool ConvertToBoolean(string node) {
        // The node name is an XPath relative to the root, so "Fireball" selects the root's child
        // of that name. Convert.ToBoolean accepts "true" or "false" in any case; other text throws
        // FormatException, and a missing node yields null, so reading InnerXml throws.
        return System.Convert.ToBoolean(saveData.DocumentElement.SelectSingleNode(node).InnerXml);
    }

    public static void saveDataToFile()
    {
        // Writes the in-memory document over the file; the flag fields are not written back, so
        // only edits made to saveData itself persist.
        System.IO.File.WriteAllText(saveFilePath, saveData.InnerXml);
    }

    public static void overWriteSaveData()
    {
        // Replaces both the file and the in-memory document with the bundled defaults, then
        // re-reads the flags, giving the same state as a first run of loadSaveData.
        TextAsset textAsset = (TextAsset)Resources.Load("TextDoc/saveData");
        XmlDocument temp = new XmlDocument();
        temp.LoadXml(textAsset.text);
        File.WriteAllText(saveFilePath, temp.InnerXml);
        saveData.InnerXml = System.IO.File.ReadAllText(saveFilePath);
        setBools();
    }
}
