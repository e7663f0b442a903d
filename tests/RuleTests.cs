/*
 * Unit tests that load the game's scripts into the test process, build small scenes by hand and
 * reach private fields and methods by reflection to check one rule at a time. They cover saves,
 * analytics, score text, paddle and ball physics, bricks, phases, crate drops, combos, power-ups,
 * game over, confirmation and effects. Every test class joins the "InProcess" collection, whose
 * tests run one after another because they share static state: the save folder, Game_Assets
 * fields, singletons and Time.timeScale. The InProcess constructor destroys every live object and
 * resets those singletons before each test. Rig wires the game scene's scripts on inactive
 * objects, so no Awake or Start runs unless a test turns an object on or calls it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[CollectionDefinition("InProcess", DisableParallelization = true)]
public class InProcessCollection { }

/// <summary>
/// Shared set-up for the in-process tests: one save folder for the whole process (Game_Assets reads
/// the path once), and an empty scene before each test.
/// </summary>
public abstract class InProcess
{
    /// <summary>
    /// One folder for the whole test process; the static constructor points EngineHost at it before
    /// any test runs.
    /// </summary>
    protected static readonly string Folder = Path.Combine(Path.GetTempPath(), "brick-rules", Guid.NewGuid().ToString("N"));
    /// <summary>
    /// DeclaredOnly finds the members of one type only, so Get walks the base types itself.
    /// </summary>
    const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;

    static InProcess()
    {
        Directory.CreateDirectory(Folder);
        EngineHost.PersistentDataPath = Folder;
        // Everything the game prints is dropped in these tests.
        EngineHost.Output = _ => { };
    }

    protected InProcess()
    {
        // Destroys whatever the previous test left in the scene, then clears both singletons and
        // the time scale, which a pause may have set to 0.
        foreach (GameObject go in EngineHost.LiveObjects()) UnityEngine.Object.DestroyImmediate(go);
        Singleton<Game_Manager_Script>.instance = null;
        PhaseLevelHandler.instance = null;
        Time.timeScale = 1f;
    }

    protected static string SavePath => Path.Combine(Folder, "saveData.txt");

    protected static XmlDocument DefaultSave()
    {
        XmlDocument d = new XmlDocument();
        // The default save ships next to the test binaries under Resources/TextDoc.
        d.LoadXml(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "TextDoc", "saveData.xml")));
        return d;
    }

    /// <summary>Writes the default save with some nodes changed, then loads it as the game does.</summary>
    protected static void LoadSave(params (string node, string text)[] changes)
    {
        XmlDocument d = DefaultSave();
        // Each name selects the first child element of the root with that name; a name with no
        // such node gives null there, and the loop throws.
        foreach (var (node, text) in changes) d.DocumentElement[node].InnerXml = text;
        File.WriteAllText(SavePath, d.InnerXml);
        Game_Assets.loadSaveData();
    }

    protected static string Node(XmlDocument d, string node) => d.DocumentElement[node].InnerXml;

    /// <summary>An inactive object, so the scripts added to it do not Awake.</summary>
    protected static GameObject Off(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    protected static void Set(object target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields) Wire.Set(target, field, value);
    }

    protected static T Get<T>(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, All);
            if (f != null) return (T)f.GetValue(target);
        }
        throw new MissingFieldException(field);
    }

    /// <summary>
    /// With DeclaredOnly, Call finds only methods declared on the target's own runtime type, never
    /// inherited ones.
    /// </summary>
    protected static object Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, All).Invoke(target, args);

    /// <summary>
    /// Steps an iterator to its end at once. Whatever it yields, waits included, is skipped, so a
    /// coroutine's delays take no time.
    /// </summary>
    protected static void RunAll(IEnumerator routine) { while (routine.MoveNext()) { } }

    /// <summary>
    /// What the scene's inspector would give: every empty GameObject or engine-component field (of
    /// an object, or of a static class when target is null) gets an active UI-ish object of its own.
    /// </summary>
    protected static void Fill(Type type, object target)
    {
        // Static fields when target is null, instance fields otherwise.
        BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly | (target == null ? BindingFlags.Static : BindingFlags.Instance);
        // The walk stops at MonoBehaviour, so engine base fields are never filled.
        for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(flags))
            {
                if (f.IsLiteral || f.IsInitOnly) continue;
                object value = f.GetValue(target);
                // Arrays are filled element by element in place, and a null array stays null. A
                // GameObject field gets a made object. A component field gets one too unless its
                // type derives from MonoBehaviour, which leaves the game's own scripts for the
                // tests to wire.
                if (value is GameObject[] array)
                    for (int i = 0; i < array.Length; i++) { if (array[i] == null) array[i] = Make(f.Name + i, null); }
                else if (f.FieldType == typeof(GameObject) && (UnityEngine.Object)value == null)
                    f.SetValue(target, Make(f.Name, null));
                else if (typeof(Component).IsAssignableFrom(f.FieldType) && !typeof(MonoBehaviour).IsAssignableFrom(f.FieldType) && (UnityEngine.Object)value == null)
                    f.SetValue(target, Make(f.Name, f.FieldType).GetComponent(f.FieldType));
            }
        }
    }

    static GameObject Make(string name, Type extra)
    {
        // Every made object carries this set of common components, so a later GetComponent for any
        // of them finds one. A field of another engine type, such as Camera, adds its own.
        List<Type> types = new List<Type> { typeof(RectTransform), typeof(Image), typeof(Text), typeof(Slider), typeof(Animator), typeof(CanvasGroup), typeof(AudioSource), typeof(SpriteRenderer) };
        if (extra != null && !types.Contains(extra)) types.Add(extra);
        return new GameObject(name, types.ToArray());
    }

    /// <summary>
    /// The game scene's scripts, each on an inactive object (no Awake/Start), cross-wired as Start and
    /// OnLevelWasLoaded would wire them. A main camera exists before the pooling classes are touched.
    /// </summary>
    protected sealed class Rig
    {
        public readonly Game_Manager_Script Gm;
        public readonly Game_UI_Manager Ui;
        public readonly PhaseLevelHandler Phase;
        public readonly Ball_Behaviour Ball;
        public readonly Paddle_Movement_Script Paddle;
        public readonly Sound_Manager Sound;

        public Rig()
        {
            new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
            Game_Assets.brickSpawn = Off("BrickSpawn", typeof(Brick_Spawner));
            // An empty formation list, so the spawner has no cluster layouts.
            Game_Assets.brickSpawn.GetComponent<Brick_Spawner>().clusterFormations = new GameObject[0];
            Fill(typeof(Game_Assets), null);
            Fill(typeof(ParticlePoolingHandler), null);

            Gm = Off("Game Manager", typeof(Game_Manager_Script), typeof(AdManager)).GetComponent<Game_Manager_Script>();
            Singleton<Game_Manager_Script>.instance = Gm;
            Sound = Off("Sound Manager", typeof(Sound_Manager)).GetComponent<Sound_Manager>();
            Fill(typeof(Sound_Manager), Sound);
            Ui = Off("Game_UI", typeof(Game_UI_Manager)).GetComponent<Game_UI_Manager>();
            Fill(typeof(Game_UI_Manager), Ui);
            // The bonus timer object gets UI_Effects on top of the components Fill gave it.
            Ui.bonusTimer.AddComponent<UI_Effects>();
            Phase = Off("Phase", typeof(PhaseLevelHandler)).GetComponent<PhaseLevelHandler>();
            PhaseLevelHandler.instance = Phase;
            Ball = Off("Ball", typeof(Ball_Behaviour)).GetComponent<Ball_Behaviour>();
            // An empty array rather than null for the ball's trails.
            Wire.Set(Ball, "trailArray", new TrailRenderer[0]);
            Paddle = Off("Paddle", typeof(Paddle_Movement_Script), typeof(Animator)).GetComponent<Paddle_Movement_Script>();

            Gm.soundMngr = Sound;
            Gm.UI_Mngr_Script = Ui;
            Gm.Ball = Ball.gameObject;
            Gm.ballScript = Ball;
            Gm.paddle = Paddle.gameObject;
            Gm.paddleMovement = Paddle;
            Gm.Brick_Manager = new GameObject("Brick Manager");
            // Three lives, the count a new game shows.
            Gm.lives = 3;
            Set(Gm, ("adManager", Gm.GetComponent<AdManager>()));
            Set(Ui, ("gameManager", Gm), ("phaseScript", Phase), ("ballScript", Ball), ("paddleScript", Paddle), ("soundManager", Sound));
            Set(Paddle, ("gameManager", Gm), ("paddleAnim", Paddle.GetComponent<Animator>()));

            // The next-phase prefab has an Animator and a Banner child with Text and Shadow texts.
            // Both prefabs are registered as assets.
            GameObject nextPhase = new GameObject("Next Phase", typeof(Animator));
            GameObject banner = Wire.Child(nextPhase, "Banner");
            Wire.UI(banner, "Text", typeof(Text));
            Wire.UI(banner, "Shadow", typeof(Text));
            Set(Phase, ("gameManager", Gm), ("gameUI", Ui), ("soundManager", Sound), ("ballScript", Ball),
                ("brickSpawner", Game_Assets.brickSpawn.GetComponent<Brick_Spawner>()),
                ("transitionPrefab", EngineHost.MakeAsset(new GameObject("Transition", typeof(SpriteRenderer)))),
                ("nextPhase", EngineHost.MakeAsset(nextPhase)));
        }
    }
}

// ---------- 1. Save data ----------

[Collection("InProcess")]
public class SaveDataRules : InProcess
{
    /// <summary>
    /// Flags in a fixed order, which EachFlagReadsTheNodeItsOwnPickupWrites lines up with its node
    /// names.
    /// </summary>
    static bool[] Flags() => new[] { Game_Assets.fireBallBool, Game_Assets.paddleSizeUpBool, Game_Assets.ballFasterBool, Game_Assets.ballSlowerBool, Game_Assets.lightningBool, Game_Assets.addLifeBool };

    [Fact]
    public void FirstLoadCopiesTheDefaultSaveAndClearsEveryFlag()
    {
        File.Delete(SavePath);
        // All six flags start true so the test can see loading clear them.
        Game_Assets.fireBallBool = Game_Assets.paddleSizeUpBool = Game_Assets.ballFasterBool = true;
        Game_Assets.ballSlowerBool = Game_Assets.lightningBool = Game_Assets.addLifeBool = true;

        Game_Assets.loadSaveData();

        // The written file must equal the default save text exactly.
        Assert.Equal(DefaultSave().InnerXml, File.ReadAllText(SavePath));
        Assert.All(Flags(), Assert.False);
    }

    [Fact]
    public void EachFlagReadsTheNodeItsOwnPickupWrites()
    {
        // In Flags() order: the node CrateDrops writes for each flag.
        string[] nodes = { "Fireball", "PaddleBig", "SpeedUp", "SlowDown", "Lightning", "LifeAdd" };
        for (int i = 0; i < nodes.Length; i++)
        {
            LoadSave((nodes[i], "True"));
            // For i = 2 only SpeedUp is True, so the expected flags are false, false, true, false,
            // false, false.
            Assert.Equal(nodes.Select((_, j) => j == i), Flags());
        }
    }

    [Fact]
    public void OverwritePutsTheDefaultBackOverAChangedSave()
    {
        // A save with a flag and a high score changed; overwriting it with the default brings both
        // back to their defaults.
        LoadSave(("Fireball", "True"), ("HighScore", "99"));
        Assert.True(Game_Assets.fireBallBool);

        Game_Assets.overWriteSaveData();

        Assert.Equal(DefaultSave().InnerXml, File.ReadAllText(SavePath));
        Assert.Equal("0", Node(Game_Assets.saveData, "HighScore"));
        Assert.False(Game_Assets.fireBallBool);
    }

    [Fact]
    public void ConvertToBooleanRejectsNonBoolTextAndMissingNodes()
    {
        LoadSave();
        // Changed in memory only; the file on disk keeps the default.
        Game_Assets.saveData.DocumentElement["Fireball"].InnerXml = "yes";

        // "yes" is neither "True" nor "False", so parsing throws FormatException; a missing node
        // throws NullReferenceException.
        Assert.Throws<FormatException>(() => Game_Assets.ConvertToBoolean("Fireball"));
        Assert.Throws<NullReferenceException>(() => Game_Assets.ConvertToBoolean("NoSuchNode"));
    }
}

// ---------- 2. Analytics ----------

[Collection("InProcess")]
public class AnalyticsRules : InProcess
{
    class LevelData : AnalyticsData
    {
        public void Reset() { }
        /// <summary>
        /// Two keys of its own, neither of them used by PlayerData.
        /// </summary>
        public Dictionary<string, object> GenerateEventDict() => new Dictionary<string, object> { { "level", "Sky" }, { "phases", 4 } };
    }

    [Fact]
    public void AppendDatasMergesDistinctKeysAndRejectsARepeatedKey()
    {
        Dictionary<string, object> merged = MixpanelEventFactory.AppendDatas(new AnalyticsData[] { new PlayerData { gamesPlayed = 2, totalMinutesPlayed = 1.5f }, new LevelData() });

        // PlayerData brings four keys and LevelData two, sorted with ordinal comparison for a
        // stable order.
        Assert.Equal(new[] { "gamesPlayed", "level", "phases", "timesPlayed", "totalMinutesPlayed", "tutorialsPlayed" }, merged.Keys.OrderBy(k => k, StringComparer.Ordinal));
        Assert.Equal(2, merged["gamesPlayed"]);
        Assert.Equal(1.5f, merged["totalMinutesPlayed"]);
        Assert.Equal("Sky", merged["level"]);
        // Two PlayerData give the same keys twice, and the repeat throws ArgumentException.
        Assert.Throws<ArgumentException>(() => MixpanelEventFactory.AppendDatas(new AnalyticsData[] { new PlayerData(), new PlayerData() }));
    }

    [Fact]
    public void GamePlayIsWrittenWithTheSuperPropertiesOfTheMoment()
    {
        string file = Path.Combine(Folder, "mixpanel.jsonl");
        // The Theme super property is set only for the first event and removed before the second.
        MixpanelController.AddSuperProperties("Theme", "Sky");
        MixpanelController.GamePlay(true);
        MixpanelController.RemoveSuperProperties("Theme");
        MixpanelController.GamePlay(false);
        // The last two lines of the log are the two events just written.
        string[] last = File.ReadAllLines(file).TakeLast(2).ToArray();
        Assert.Contains("\"event\":\"Game Play\"", last[0]);
        Assert.Contains("\"Replay\":true", last[0]);
        Assert.Contains("\"Theme\":\"Sky\"", last[0]);
        Assert.Contains("\"Replay\":false", last[1]);
        Assert.DoesNotContain("Theme", last[1]);
    }

    [Fact]
    public void TimeStringIsMinutesSecondsMilliseconds()
    {
        // 75.5 s is 1 minute, 15 seconds and 500 milliseconds, with minutes and seconds
        // zero-padded to two digits.
        Assert.Equal("01:15:500", MixpanelController.ConvertFloatToTimeString(75.5f));
    }
}

// ---------- 3. Score display ----------

[Collection("InProcess")]
public class ScoreDisplayRules : InProcess
{
    /// <summary>
    /// Nine characters in all: -45 keeps its sign inside the padding, and 1234567890, past nine
    /// digits, shows as nine nines.
    /// </summary>
    [Theory]
    [InlineData(4521, "000004521")]
    [InlineData(-45, "000000-45")]
    [InlineData(1234567890, "999999999")]
    public void ScoreIsPaddedToNineDigitsAndCappedAtNines(int score, string shown)
    {
        Game_UI_Manager ui = new GameObject("Game_UI").AddComponent<Game_UI_Manager>();
        Text text = new GameObject("Score", typeof(Text)).GetComponent<Text>();
        Wire.Set(ui, "scoreText", text);

        ui.DisplayScore(score);

        Assert.Equal(shown, text.text);
    }
}

// ---------- 4. Paddle bounce ----------

[Collection("InProcess")]
public class PaddleBounceRules : InProcess
{
    [Fact]
    public void HitPositionBendsTheBounceByBand()
    {
        Rig rig = new Rig();
        rig.Paddle.gameObject.SetActive(true);
        Wire.Child(rig.Paddle.gameObject, "Sprite", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = new Sprite("paddle", new Vector2(4, 1));
        rig.Paddle.transform.position = new Vector3(1, -4, 0);   // 4 wide: centre 1, quarter width 1
        Rigidbody2D body = rig.Ball.gameObject.AddComponent<Rigidbody2D>();
        // The paddle script reads the ball's velocity from this body.
        Wire.Set(rig.Paddle, "ballRigidBody", body);

        // Each hit puts the ball at a given x above the paddle, sets velocity (4, 3) and returns
        // the velocity positionHit leaves.
        Vector2 Hit(float ballX)
        {
            rig.Ball.transform.position = new Vector3(ballX, -3.5f, 0);
            body.velocity = new Vector2(4, 3);
            Call(rig.Paddle, "positionHit");
            return body.velocity;
        }

        // Offsets from the centre: 1.5 is 0.5 to the right, inside the first quarter; 2.5 is 1.5
        // out, past it; 0.5 is 0.5 to the left.
        Vector2 inner = Hit(1.5f), outer = Hit(2.5f), left = Hit(0.5f);
        Assert.Equal(2.22f, inner.x, 2);   // the doc comment's example: (4,3) -> (2.22, 4.78)
        Assert.Equal(4.78f, inner.y, 2);
        // Past the quarter, the sideways part is 4/1.4, about 2.86, and y takes the rest of 7,
        // about 4.14. Inside it, 4/1.8 is about 2.22, which leaves 4.78.
        Assert.Equal(4f / 1.4f, outer.x, 3);
        Assert.Equal(7f - 4f / 1.4f, outer.y, 3);
        Assert.Equal(-4f / 1.8f, left.x, 3);   // mirrored: y takes the rest of |vx|+|vy| on the left too
        Assert.Equal(7f - 4f / 1.8f, left.y, 3);
    }
}

[Collection("InProcess")]
public class BallRules : InProcess
{
    [Fact]
    public void NearlyVerticalBallIsPushedSidewaysByHalfItsSpeedEitherWay()
    {
        Rig rig = new Rig();
        Rigidbody2D body = rig.Ball.gameObject.AddComponent<Rigidbody2D>();
        Wire.Set(rig.Ball, "thisRigidBod", body);
        // With a minimum speed of 8, the expected push is 4, half of it.
        rig.Gm.minBallSpeed = 8f;
        float Pushed(float x)
        {
            body.velocity = new Vector2(x, 8f);
            Call(rig.Ball, "checkBallConditions");
            return body.velocity.x;
        }

        // A velocity of (0.5, 8) counts as nearly vertical: x becomes 4, and -0.5 becomes -4,
        // keeping its side.
        Assert.Equal(4f, Pushed(0.5f));
        Assert.Equal(-4f, Pushed(-0.5f));
    }
}

// ---------- 5. Bricks ----------

[Collection("InProcess")]
public class BrickSpeedRules : InProcess
{
    /// <summary>
    /// Normal phases move bricks left at 2 and reversed ones right at 2. Bonus phases hold them
    /// still whatever the reverse flag says.
    /// </summary>
    [Theory]
    [InlineData(false, false, -2)]
    [InlineData(false, true, 2)]
    [InlineData(true, false, 0)]
    [InlineData(true, true, 0)]
    public void SpeedFollowsThePhaseType(bool bonus, bool reverse, int speed)
    {
        PhaseLevelHandler phase = Off("Phase", typeof(PhaseLevelHandler)).GetComponent<PhaseLevelHandler>();
        PhaseLevelHandler.instance = phase;
        phase.bonus = bonus;
        phase.reverse = reverse;
        Brick_Control brick = Off("Brick", typeof(Brick_Control)).GetComponent<Brick_Control>();
        Wire.Set(brick, "phaseLevelHandler", phase);
        // 99 makes a speed the check did not set stand out.
        brick.speed = 99;

        brick.CheckPhaseType();

        Assert.Equal(speed, brick.speed);
    }

    [Fact]
    public void ABrickFirstEnabledPastPhaseOneTakesThePhaseSpeedAndSprite()
    {
        Rig rig = new Rig();
        // Phase 4 and reversed, so the brick should take speed 2 and the phase's block sprite when
        // turned on.
        rig.Gm.phases = 4;
        rig.Phase.reverse = true;
        rig.Phase.currentBlock = new Sprite("block", Vector2.one);
        GameObject brick = Off("Brick", typeof(SpriteRenderer), typeof(Brick_Control));

        // Turning the brick on is what runs its set-up.
        brick.SetActive(true);

        Assert.Equal(2, brick.GetComponent<Brick_Control>().speed);
        Assert.Same(rig.Phase.currentBlock, brick.GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void AReusedExplosiveBrickIsSeenAgain()
    {
        new Rig();
        GameObject brick = Off("Explosive Brick", typeof(SpriteRenderer), typeof(Explosive_Brick_Control));
        Explosive_Brick_Control explosive = brick.GetComponent<Explosive_Brick_Control>();
        explosive.sprite = brick.GetComponent<SpriteRenderer>();
        brick.SetActive(true);
        // Marked as exploding before Explode is called, after which the sprite is expected to be
        // hidden.
        Set(explosive, ("exploding", true));
        explosive.Explode();
        Assert.False(explosive.sprite.enabled);

        // Turning it off and on again, as a pool reuses a brick, must show the sprite again.
        brick.SetActive(false);
        brick.SetActive(true);

        Assert.True(explosive.sprite.enabled);
    }

    [Fact]
    public void NoClusterIsSpawnedWhenEveryOneOfTheThemeIsOutOrTheThemeHasNone()
    {
        Rig rig = new Rig();
        Brick_Spawner spawner = Game_Assets.brickSpawn.GetComponent<Brick_Spawner>();
        // No spawnable prefabs, and both Forest clusters parked on screen at x -3, so no cluster
        // is free to send.
        Set(spawner, ("spawnablePrefabs", new ArrayList()), ("phaseLevelHandler", rig.Phase), ("currentLevel", "Forest"));
        GameObject[] parked = { new GameObject("Forest Cluster"), new GameObject("Forest Cluster") };
        foreach (GameObject cluster in parked) cluster.transform.position = new Vector3(-3f, 4f, 0f);
        StructurePooling.clusters = parked;

        // The spawn runs on another thread with a 5 s limit, so a spawn that never returns fails
        // the test instead of hanging it.
        Assert.True(System.Threading.Tasks.Task.Run(() => spawner.spawnNewStruct()).Wait(5000), "the spawn never returned");
        Assert.All(parked, c => Assert.Equal(-3f, c.transform.position.x));
        Assert.True(spawner.IsInvoking("spawnNewStruct"));   // the next spawn is still on
        // The repeating spawn is stopped so it cannot run during later tests.
        spawner.cancelInvokes();

        // The same check with a theme that has no cluster in the pool at all.
        Set(spawner, ("currentLevel", "Space"));   // no Space cluster in the pool
        spawner.spawnNewStruct();
        Assert.True(spawner.IsInvoking("spawnNewStruct"));
        spawner.cancelInvokes();
    }
}

// ---------- 6. Phases, drops, power-ups, game over, confirmation ----------

[Collection("InProcess")]
public class PhaseRules : InProcess
{
    [Fact]
    public void ThemePickNeverRepeatsTheCurrentOrPreviousTheme()
    {
        Rig rig = new Rig();
        // Eight themes in four pairs of a base and a variant.
        Wire.Set(rig.Phase, "levelVariations", new ArrayList { "Sky", "Forest", "Desert", "Sky Dawn", "Forest Night", "Desert Night", "Space", "Space Terror" });
        HashSet<string> picked = new HashSet<string>();
        for (int seed = 0; seed < 60; seed++)
        {
            UnityEngine.Random.InitState(seed);
            rig.Phase.currentLevel = "Forest";
            rig.Phase.previousLevel = "Desert";
            // Progress equal to the threshold makes monitorPoints pick the next theme, once for
            // each of 60 seeds.
            rig.Gm.progress = rig.Phase.pointsForTransition = 25;
            rig.Phase.monitorPoints();
            picked.Add(rig.Phase.nextLevel);
        }
        // Forest Night and Desert Night never come up either, so a variant counts as the same
        // theme as its base.
        Assert.Equal(new[] { "Sky", "Sky Dawn", "Space", "Space Terror" }, picked.OrderBy(p => p, StringComparer.Ordinal));
    }

    [Fact]
    public void ThresholdIsStoredBeforeABonusPhaseAndRestoredAfterIt()
    {
        Rig rig = new Rig();
        // An odd threshold of 37, so the restored value is easy to tell from a default.
        rig.Phase.pointsForTransition = 37;
        rig.Gm.phases = 4;

        // Each run of the transition coroutine is drained at once. From phase 4 it enters the
        // bonus phase 5 with a goal of 1000.
        RunAll((IEnumerator)Call(rig.Phase, "waitForTransition"));
        Assert.Equal(5, rig.Gm.phases);
        Assert.True(rig.Phase.bonus);
        Assert.Equal(1000, rig.Phase.pointsForTransition);

        // The next transition leaves the bonus for phase 6, brings back 37 and sets the progress
        // bar's maximum to it.
        RunAll((IEnumerator)Call(rig.Phase, "waitForTransition"));
        Assert.Equal(6, rig.Gm.phases);
        Assert.False(rig.Phase.bonus);
        Assert.Equal(37, rig.Phase.pointsForTransition);
        Assert.Equal(37f, rig.Ui.progressBarSlider.maxValue);
    }
}

[Collection("InProcess")]
public class CrateDropRules : InProcess
{
    [Theory]
    [InlineData(4, "big,fast,slow")]
    [InlineData(5, "big,fast,life,slow")]
    [InlineData(7, "big,bolt,fast,life,slow")]
    public void DropChoiceWidensWithThePhase(int phases, string possible)
    {
        new Rig().Gm.phases = phases;
        // Each sprite is named after its drop, so the crate's chosen sprite tells which drop it
        // picked.
        static Sprite S(string name) => new Sprite(name, Vector2.one);
        (Game_Assets.ballFast, Game_Assets.paddleBig, Game_Assets.ballSlow) = (S("fast"), S("big"), S("slow"));
        (Game_Assets.addLife, Game_Assets.lightningBolt, Game_Assets.fireball) = (S("life"), S("bolt"), S("fire"));
        GameObject crate = Off("Crate", typeof(SpriteRenderer), typeof(CrateDrops));
        SortedSet<string> seen = new SortedSet<string>(StringComparer.Ordinal);
        for (int seed = 0; seed < 100; seed++)
        {
            UnityEngine.Random.InitState(seed);
            // Start is called directly on the inactive crate, once for each seed from 0 to 99.
            Call(crate.GetComponent<CrateDrops>(), "Start");
            seen.Add(crate.GetComponent<SpriteRenderer>().sprite.name);
        }
        // Phase 4 offers three drops, phase 5 adds the extra life and phase 7 the lightning bolt;
        // the fireball sprite never comes up at these phases.
        Assert.Equal(possible, string.Join(",", seen));
    }
}

[Collection("InProcess")]
public class ComboRules : InProcess
{
    [Fact]
    public void MultiplierIsTheStreakBeforeEachTenthHitRaisesIt()
    {
        Rig rig = new Rig();
        // A streak of 1 with a cap of 3.
        Wire.Set(rig.Ball, "comboStreak", 1);
        Wire.Set(rig.Ball, "comboMax", 3);
        int[] multipliers = new int[25];
        for (int hit = 0; hit < multipliers.Length; hit++)
        {
            Call(rig.Ball, "CheckCombo");
            multipliers[hit] = rig.Ball.comboMultiplier;
        }
        Assert.All(multipliers.Take(10), m => Assert.Equal(1, m));   // the tenth hit raises the streak, paid from the next
        Assert.All(multipliers.Skip(10).Take(10), m => Assert.Equal(2, m));
        Assert.Equal(3, rig.Ball.comboStreak);   // capped at comboMax
        Assert.Equal(2, multipliers[24]);
    }
}

[Collection("InProcess")]
public class PowerUpRules : InProcess
{
    [Fact]
    public void ExpiredPowerUpsAreUndone()
    {
        Rig rig = new Rig();
        Wire.Set(rig.Ui, "ballReset", true);   // as Start leaves it
        // Expires a power-up of the given type with both timers nearly spent; two cooldown passes
        // end it and undo its effect.
        void Expire(string type)
        {
            rig.Ui.ballpowerUpTimer = rig.Ui.paddlepowerUpTimer = 0.1f;
            rig.Ball.ballPowerEnable = rig.Ball.paddlePowerEnable = true;
            rig.Ball.powerUpType = type;
            Call(rig.Ui, "powerUpCoolDown");   // first pass: timers run out
            Call(rig.Ui, "powerUpCoolDown");   // second pass: the ball effect is undone
        }

        // A long paddle of size 6 and a raised speed of 10.5, expected back at size 3 and the
        // stored 8.
        rig.Gm.paddle_Size = 6f;
        rig.Paddle.isLong = true;
        rig.Gm.minBallSpeed = 10.5f;
        Wire.Set(rig.Ball, "minSpeedBeforePowerUp", 8f);
        Expire("speed");
        Assert.Equal(3f, rig.Gm.paddle_Size);
        Assert.False(rig.Paddle.isLong);
        Assert.Equal(8f, rig.Gm.minBallSpeed);
        Assert.Equal("none", rig.Ball.powerUpType);
        Assert.False(rig.Ball.ballPowerEnable || rig.Ball.paddlePowerEnable);

        // For the fireball case, the emitter, the ball sprite and the sound clip are wired so
        // their undoing can be seen.
        GameObject fire = new GameObject("Fire");
        Wire.Set(rig.Ball, "fireEmitter", fire);
        Wire.Set(rig.Ball, "ballSprite", new GameObject("Sprite", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
        rig.Sound.fireball.clip = new AudioClip("fire");
        Expire("fireball");
        Assert.False(fire.activeSelf);
        Assert.Null(rig.Sound.fireball.clip);
        Assert.Equal("none", rig.Ball.powerUpType);
    }

    [Fact]
    public void LightningClearsEveryClusterOnScreen()
    {
        Rig rig = new Rig();
        // The lightning prefab carries an Animator and is registered as an asset the paddle can
        // create.
        rig.Paddle.Lightning = EngineHost.MakeAsset(new GameObject("Lightning", typeof(Animator)));
        // Two clusters under the brick manager, each with three bricks, both in view at y 4.
        GameObject[] clusters = { Wire.Child(rig.Gm.Brick_Manager, "Cluster"), Wire.Child(rig.Gm.Brick_Manager, "Cluster") };
        foreach (GameObject cluster in clusters)
        {
            cluster.transform.position = new Vector3(2f, 4f, 0f);
            for (int i = 0; i < 3; i++) Wire.Child(cluster, "Brick");
        }

        rig.Paddle.lightning();

        Assert.All(clusters, c => Assert.Equal(14f, c.transform.position.y));   // moved out of play
        Assert.Equal(4, rig.Gm.progress);   // two a cluster: one per child but one
    }
}

[Collection("InProcess")]
public class GameOverRules : InProcess
{
    [Fact]
    public void BestsAreKeptUnlessBeatenAndTotalsGrowByThisGame()
    {
        Rig rig = new Rig();
        // Saved bests of 4 phases and 500 points against this game's 3 and 800, and saved totals
        // of 2 fireballs and 1 lightning against this game's 1 and 2.
        LoadSave(("MostPhases", "4"), ("HighScore", "500"), ("TotFireball", "2"), ("TotLightning", "1"));
        rig.Gm.phases = 3;
        rig.Gm.numericScore = 800;
        rig.Gm.gameFireBall = 1;
        rig.Gm.gameLightning = 2;
        Game_Over_Score gameOver = Off("Game Over", typeof(Game_Over_Score)).GetComponent<Game_Over_Score>();
        // Its scene fields get made objects, so newScore has texts to write to.
        Fill(typeof(Game_Over_Score), gameOver);

        Call(gameOver, "newScore");

        XmlDocument saved = new XmlDocument();
        saved.LoadXml(File.ReadAllText(SavePath));
        // 4 beats 3, so MostPhases stays 4, and 800 beats 500. The totals become 2 + 1 = 3 and 1 +
        // 2 = 3, and speed-ups stay 0.
        Assert.Equal("4", Node(saved, "MostPhases"));
        Assert.Equal("800", Node(saved, "HighScore"));
        Assert.Equal("3", Node(saved, "TotFireball"));
        Assert.Equal("3", Node(saved, "TotLightning"));
        Assert.Equal("0", Node(saved, "TotSpeedUp"));
    }

    [Fact]
    public void CreditsPairEachRoleWithItsNameInCapitals()
    {
        // Roles split at "+" and names at ","; the third name has no role and is left out.
        LoadSave(("Roles", "Art+Code"), ("Names", "ann,bob,extra"));
        Game_Over_Score gameOver = Off("Game Over", typeof(Game_Over_Score)).GetComponent<Game_Over_Score>();
        Achievement_Handler achievements = Off("Achievements", typeof(Achievement_Handler)).GetComponent<Achievement_Handler>();
        Fill(typeof(Game_Over_Score), gameOver);
        Fill(typeof(Achievement_Handler), achievements);

        gameOver.ReadRolesAndNamesFromSave();
        achievements.ReadRolesAndNamesFromSave();

        // Each pair is the name, then the role, both upper-cased, then a blank line.
        Assert.Equal("ANN\nART\n\nBOB\nCODE\n\n", Get<Text>(gameOver, "creditsText").text);
        Assert.Equal("ANN\nART\n\nBOB\nCODE\n\n", Get<Text>(achievements, "creditsText").text);
    }

    [Fact]
    public void AchievementTotalThatIsNoNumberShowsX0()
    {
        // "lots" is no number and gives X0, while "7" is read as a number.
        LoadSave(("TotFireball", "lots"), ("TotSpeedUp", "7"));
        Achievement_Handler achievements = Off("Achievements", typeof(Achievement_Handler)).GetComponent<Achievement_Handler>();
        Fill(typeof(Achievement_Handler), achievements);

        achievements.Achievement_Load();

        Assert.Equal("X0", Get<Text>(achievements, "fireballText").text);
        Assert.Equal("X7", Get<Text>(achievements, "speedUpText").text);
    }
}

[Collection("InProcess")]
public class ConfirmationRules : InProcess
{
    [Fact]
    public void YesRunsTheActionOfTheStateBeingConfirmed()
    {
        Rig rig = new Rig();
        // The private nested ButtonPress enum; 0, 1 and 2 stand for the ad, restart and home
        // states.
        Type state = typeof(Game_UI_Manager).GetNestedType("ButtonPress", BindingFlags.NonPublic);
        void Yes(int value)
        {
            Wire.Set(rig.Ui, "currentState", Enum.ToObject(state, value));
            rig.Ui.yesButtonConfirmAction();
        }

        rig.Gm.lives = 1;
        Yes(0);   // Ad: Reward() with no video loaded costs the life, then gives 3
        Assert.Equal(3, rig.Gm.lives);
        // The ad answer loads no scene.
        Assert.Null(Get<string>(rig.Ui, "sceneLoad"));

        Yes(2);   // Home: backToMenu
        Assert.Equal("Title Screen", Get<string>(rig.Ui, "sceneLoad"));

        // The active scene name is what a restart reloads.
        Wire.Set(rig.Gm, "activeSceneName", "Game");
        rig.Gm.numericScore = 900;
        rig.Gm.phases = 4;
        Yes(1);   // Restart: tapStart
        Assert.Equal("Game", Get<string>(rig.Ui, "sceneLoad"));
        Assert.Equal(0, rig.Gm.numericScore);
        Assert.Equal(1, rig.Gm.phases);

        // A value with no action throws KeyNotFoundException from the lookup.
        Assert.Throws<KeyNotFoundException>(() => Yes(7));
    }
}

// ---------- 7. Effects: notifier timers, UI effects ----------

[Collection("InProcess")]
public class EffectRules : InProcess
{
    [Fact]
    public void OverlappingEmitterTimersEachRunTheirOwnTime()
    {
        new Rig();
        // After this step each MoveNext below is one frame; the expected ranges fit 60 frames a
        // second.
        EngineHost.Step();   // sets Time.deltaTime to one frame
        foreach (Func<float, GameObject, IEnumerator> timer in new Func<float, GameObject, IEnumerator>[] { ParticlePoolingHandler.turnEmitterOff, StructurePooling.turnEmitterOff })
        {
            GameObject first = new GameObject("First"), second = new GameObject("Second");
            IEnumerator a = timer(0.5f, first), b = null;
            int firstOff = 0, secondOff = 0;
            for (int frame = 1; frame <= 120; frame++)
            {
                // The second timer starts 15 frames after the first, so at 60 frames a second it
                // should end near frame 45.
                if (frame == 16) b = timer(0.5f, second);   // a quarter second later
                a.MoveNext();
                b?.MoveNext();
                if (firstOff == 0 && !first.activeSelf) firstOff = frame;
                if (secondOff == 0 && !second.activeSelf) secondOff = frame;
            }
            Assert.InRange(firstOff, 30, 32);   // half a second each
            Assert.InRange(secondOff, 45, 47);
        }
    }

    [Fact]
    public void RocketNotifiersAreTurnedOffAfterTheRocketIsGone()
    {
        Rig rig = new Rig();
        rig.Gm.gameObject.SetActive(true);   // the game manager runs the notifier timers
        GameObject Notifier(string name) => Off(name, typeof(TextMesh), typeof(On_Score_Spawn_Script));
        GameObject[] scores = { Notifier("Score0"), Notifier("Score1") }, combos = { Notifier("Combo0") };
        // The private static notifier arrays are replaced through reflection with these objects.
        typeof(ParticlePoolingHandler).GetField("scoreNotifier", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, scores);
        typeof(ParticlePoolingHandler).GetField("comboNotifier", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, combos);

        GameObject rocket = new GameObject("Rocket", typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(Rocket_Brick_Script));
        // Kinematic, so physics does not move the rocket.
        rocket.GetComponent<Rigidbody2D>().isKinematic = true;
        rocket.GetComponent<Rocket_Brick_Script>().explosion = EngineHost.MakeAsset(new GameObject("Explosion"));
        void Hit(string name, string tag, string parent)
        {
            // Each collider sits under a named parent object and carries the given name and tag.
            GameObject other = Wire.Child(new GameObject(parent), name, typeof(BoxCollider2D));
            other.tag = tag;
            Collision2D col = new Collision2D();
            // Reflection sets the collider the rocket reads from the collision.
            typeof(Collision2D).GetProperty("collider").SetValue(col, other.GetComponent<BoxCollider2D>());
            Call(rocket.GetComponent<Rocket_Brick_Script>(), "OnCollisionEnter2D", col);
        }

        Hit("Ball", "Ball", "Balls");          // launch: +300 and the combo
        Hit("Brick", "Brick", "Cluster");      // +100
        Hit("TopWall", "Untagged", "Walls");   // the rocket is removed at once
        // Right after the wall hit the notifiers are still on; a second of frames later the rocket
        // must be destroyed and the notifiers off.
        Assert.All(scores.Concat(combos), n => Assert.True(n.activeSelf));
        EngineHost.Run(1f);

        // A destroyed object compares equal to null.
        Assert.True(rocket == null);
        Assert.All(scores.Concat(combos), n => Assert.False(n.activeSelf, n.name));
    }

    [Fact]
    public void UiElementAtItsStartScaleKeepsIt()
    {
        GameObject element = new GameObject("Element", typeof(RectTransform), typeof(Image), typeof(UI_Effects));
        // The element is already at scale one, and a second of frames must leave it there.
        element.transform.localScale = Vector3.one;
        EngineHost.Run(1f);
        Assert.Equal(Vector3.one, element.transform.localScale);
    }
}
