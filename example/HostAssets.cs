using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's assets as the Unity editor would have made them: everything under Resources (particle
/// prefabs, the score notifier, the particle materials, the upgrade sprite sheet) and the prefabs
/// and sprites that scenes reference (backgrounds, transition, phase banner, drop, rocket blast,
/// lightning, the brick cluster formations). Art is blank placeholders with a size.
/// TextDoc/saveData is a data file the engine reads itself, so it is not registered here.
/// </summary>
public static class HostAssets
{
    /// <summary>The theme words Brick_Spawner looks for in cluster names.</summary>
    public static readonly string[] Themes = { "Forest", "Sky", "Desert", "Space" };

    /// <summary>World width of a brick after Brick_Control.setSize (scale 0.14, explosive 0.6).</summary>
    public const float BrickWidth = 0.7f;

    public static GameObject Drop, RocketExplosion, BombExplosion, CrackedBreak, Lightning, Transition, NextPhase, ScoreNotifier;
    public static GameObject DustEmitter, StartEmitter, DeathEmitter, BrickBreak;
    /// <summary>
    /// Brick_Spawner.clusterFormations: ten per theme, names containing the theme word. Pooled twice
    /// each; Brick_Spawner.spawnNewStruct loops until it finds an inactive one of the theme, and a
    /// cleared cluster (or a bonus one) stays active until the phase ends, so the pool is kept large.
    /// </summary>
    public static readonly List<GameObject> Clusters = new List<GameObject>();
    /// <summary>Single bricks and clusters for Brick_Spawner's Brick/Hori/Four/Eight/Rocket fields.</summary>
    public static readonly Dictionary<string, GameObject> SpawnerPieces = new Dictionary<string, GameObject>();
    /// <summary>PhaseLevelHandler's background prefabs by field name.</summary>
    public static readonly Dictionary<string, GameObject> Backgrounds = new Dictionary<string, GameObject>();
    /// <summary>PhaseLevelHandler's theme sprites by field name (the sprite is named after its field).</summary>
    public static readonly Dictionary<string, Sprite> ThemeSprites = new Dictionary<string, Sprite>();

    /// <summary>Background prefab fields of PhaseLevelHandler and the theme each shows.</summary>
    static readonly string[,] BackgroundFields =
    {
        { "forestBG", "Forest" }, { "forestNightBG", "Forest Night" }, { "desertBG", "Desert" },
        { "desertNightBG", "Desert Night" }, { "spaceBG", "Space" }, { "spaceTerrorBG", "Space Terror" },
        { "skyBG", "Sky" }, { "skyDawnBG", "Sky Dawn" },
    };

    /// <summary>
    /// Cluster layouts, rows top to bottom: B plain brick, C chest, K cracked, E explosive, R rocket,
    /// '.' empty. Forest and Sky have no cracked sprites (PhaseLevelHandler.changeAssets sets
    /// currentCracked01/02 only for Desert and Space), so K is a plain brick there. The rocket sits at
    /// the bottom of its column pointing up: hit from below, it flies up through the bricks above it
    /// into the top wall (pointed sideways, it would sweep whole rows, and every brick adds 100
    /// progress, which in a bonus phase starts bonus round after bonus round).
    /// </summary>
    static readonly (string name, string[] rows)[] Layouts =
    {
        ("Wall", new[] { "BBBBB", "BKCKB" }),
        ("Bomb", new[] { "BBB", "BEB", "BKB" }),
        ("Rocket", new[] { "BBKBB", "BBRBB" }),
        ("Chain", new[] { "BEEB", "KBCB" }),
        ("Tower", new[] { "BKB", "BCB", "BKB", "BBB" }),
        ("Arrow", new[] { "..B..", ".BKB.", "BBCBB" }),
        ("Checker", new[] { "BKBK", "KBCB", "BKBK" }),
        ("Bombs", new[] { "BBBBB", "EBKBE" }),
        ("Stairs", new[] { "B....", "BB...", "BBK..", "BBBBC" }),
        ("Pillars", new[] { "B.B.B", "K.E.K", "B.C.B" }),
    };

    public static void Make()
    {
        EngineHost.Build(() =>
        {
            MakeResources();
            MakeThemeSprites();
            MakeScenePrefabs();
            MakeClusters();
        });
    }

    /// <summary>Sets every prefab and sprite field of PhaseLevelHandler, as the inspector did.</summary>
    public static void WirePhaseLevelHandler(PhaseLevelHandler p)
    {
        foreach (KeyValuePair<string, Sprite> s in ThemeSprites)
        {
            Wire.Set(p, s.Key, s.Value);
        }
        foreach (KeyValuePair<string, GameObject> bg in Backgrounds)
        {
            Wire.Set(p, bg.Key, bg.Value);
        }
        Wire.Set(p, "transitionPrefab", Transition);
        Wire.Set(p, "nextPhase", NextPhase);
    }

    /// <summary>
    /// A background (tag "Background") of two scrolling tiles, each ScrollnStuff's scrollingFriend
    /// the other, so they wrap without a gap. Used for the prefabs and the Game scene's own.
    /// </summary>
    public static GameObject MakeBackground(string theme)
    {
        GameObject root = new GameObject(theme + " Background");
        root.tag = "Background";
        root.transform.position = new Vector3(0f, 0f, 10f);
        Sprite tile = new Sprite(theme + " Tile", new Vector2(20.48f, 12f));
        ScrollnStuff[] tiles = new ScrollnStuff[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject t = Wire.Child(root, theme + " Tile " + (i + 1), typeof(SpriteRenderer));
            t.GetComponent<SpriteRenderer>().sprite = tile;
            t.transform.localPosition = new Vector3(i * 20.48f, 0f, 0f);
            tiles[i] = t.AddComponent<ScrollnStuff>();
            tiles[i].speed = 0.01f;
            Wire.Set(tiles[i], "parent", root);
        }
        Wire.Set(tiles[0], "scrollingFriend", tiles[1].gameObject);
        Wire.Set(tiles[1], "scrollingFriend", tiles[0].gameObject);
        return root;
    }

    // ---- Resources ----

    static void MakeResources()
    {
        const string fx = "Prefabs/Particle_Effects/";
        Register(fx + "emitterCombo03", Emitter("emitterCombo03"));
        DeathEmitter = Register(fx + "emitterDeath", Emitter("emitterDeath"));
        DeathEmitter.tag = "Death Emitter"; // Ball_Behaviour hides every "Death Emitter" before using the pooled one
        DustEmitter = Register(fx + "emitterDust", Emitter("emitterDust"));
        BrickBreak = Register(fx + "woodenCrateExplode", BrickBurst("woodenCrateExplode"));
        CrackedBreak = Register(fx + "breakableCrateExplode", BrickBurst("breakableCrateExplode"));
        Register(fx + "spaceCrateExplode", BrickBurst("spaceCrateExplode"));
        BombExplosion = Register(fx + "emitterExplosion01", Emitter("emitterExplosion01"));
        StartEmitter = Register(fx + "emitterStart", Emitter("emitterStart"));
        Register(fx + "emitterFast", Emitter("emitterFast"));
        Register(fx + "emitterSlow", Emitter("emitterSlow"));
        Register(fx + "emitterResetSpeed", Emitter("emitterResetSpeed"));

        // The floating "+25" / "2x Combo!" text: On_Score_Spawn_Script fades its renderer's material.
        // (Unity's TextMesh draws through a MeshRenderer; the stand-in has only the Renderer base.)
        GameObject notifier = new GameObject("Score Notifier", typeof(TextMesh), typeof(Renderer));
        notifier.GetComponent<Renderer>().material = new Material("Score Notifier Font");
        notifier.GetComponent<TextMesh>().color = Color.white;
        notifier.AddComponent<On_Score_Spawn_Script>();
        ScoreNotifier = Register("Prefabs/UI/Score Notifier", EngineHost.MakeAsset(notifier));

        for (int i = 1; i <= 4; i++)
        {
            Resources.Register("Materials/particleCrate0" + i, new Material("particleCrate0" + i));
            Resources.Register("Materials/particlesCrateSpace0" + i, new Material("particlesCrateSpace0" + i));
        }

        // The upgrade sheet: Game_Assets reads slots 0, 1, 3, 8, 9, 10 and 12; CrateDrops tells the
        // power-ups apart by sprite identity, so every slot is its own sprite.
        Sprite[] upgrades = new Sprite[13];
        for (int i = 0; i < upgrades.Length; i++)
        {
            upgrades[i] = new Sprite("upgrades01_" + i, new Vector2(0.6f, 0.6f));
        }
        Resources.Register("Sprites/Obstacles/upgrades01", upgrades);
    }

    static GameObject Register(string path, GameObject asset)
    {
        Resources.Register(path, asset);
        return asset;
    }

    /// <summary>A one-object particle effect (ParticleSystem and its renderer).</summary>
    static GameObject Emitter(string name)
    {
        GameObject go = new GameObject(name);
        Particles(go);
        return EngineHost.MakeAsset(go);
    }

    /// <summary>
    /// A brick-break burst: an empty root with four particle children, one per material of
    /// Game_Assets.woods/spaces (ParticlePoolingHandler assigns them by child order, so no more than four).
    /// </summary>
    static GameObject BrickBurst(string name)
    {
        GameObject root = new GameObject(name);
        for (int i = 1; i <= 4; i++)
        {
            Particles(Wire.Child(root, name + " Particles " + i));
        }
        return EngineHost.MakeAsset(root);
    }

    static void Particles(GameObject go)
    {
        go.AddComponent<ParticleSystem>();
        go.AddComponent<ParticleSystemRenderer>();
    }

    // ---- PhaseLevelHandler's sprites and prefabs ----

    static void MakeThemeSprites()
    {
        float explosive = BrickWidth / 0.6f;
        float brick = BrickWidth / 0.14f;
        foreach (string f in new[] { "grassBlock", "skyBlock", "desertBlock", "desertNightBlock", "spaceBlock" })
        {
            ThemeSprite(f, brick);
        }
        foreach (string theme in new[] { "Forest", "Sky", "Desert", "DesertNight", "Space" })
        {
            ThemeSprite("explosion" + theme, explosive);
            ThemeSprite("unbreakable" + theme, brick);
        }
        foreach (string theme in new[] { "Desert", "DesertNight", "Space" })
        {
            // The cracked brick tells its two states apart by sprite, so 01 and 02 are distinct.
            ThemeSprite("cracked" + theme + "01", brick);
            ThemeSprite("cracked" + theme + "02", brick);
        }
        foreach (string theme in Themes)
        {
            ThemeSprite("chest" + theme, brick);
        }
    }

    static void ThemeSprite(string field, float size)
    {
        ThemeSprites[field] = new Sprite(field, new Vector2(size, size));
    }

    static void MakeScenePrefabs()
    {
        for (int i = 0; i < BackgroundFields.GetLength(0); i++)
        {
            Backgrounds[BackgroundFields[i, 0]] = EngineHost.MakeAsset(MakeBackground(BackgroundFields[i, 1]));
        }

        // The phase-change cover: PhaseLevelHandler fades its sprite's alpha from 0 up to 1 and back.
        Transition = new GameObject("Transition", typeof(SpriteRenderer));
        SpriteRenderer cover = Transition.GetComponent<SpriteRenderer>();
        cover.sprite = new Sprite("transition", new Vector2(21f, 13f));
        cover.color = new Color(1f, 1f, 1f, 0f);
        EngineHost.MakeAsset(Transition);

        // The "PHASE n" banner: an Animator on the root ("StartAnim"), child 0 holding two Texts
        // (the text and its shadow) that PhaseLevelHandler.waitForTransition fills.
        NextPhase = new GameObject("Next Phase", typeof(Animator));
        GameObject banner = Wire.UI(NextPhase, "Phase Banner", typeof(Canvas));
        Wire.UI(banner, "Phase Text", typeof(Text));
        Wire.UI(banner, "Phase Text Shadow", typeof(Text));
        EngineHost.MakeAsset(NextPhase);

        // The power-up crate: falls under gravity, a trigger the paddle catches (CrateDrops).
        Drop = new GameObject("Crate Drop", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D));
        Drop.GetComponent<SpriteRenderer>().sprite = new Sprite("crateDrop", new Vector2(0.6f, 0.6f));
        Drop.GetComponent<Rigidbody2D>().gravityScale = 1f;
        BoxCollider2D dropBox = Drop.GetComponent<BoxCollider2D>();
        dropBox.size = new Vector2(0.6f, 0.6f);
        dropBox.isTrigger = true;
        Drop.AddComponent<CrateDrops>();
        EngineHost.MakeAsset(Drop);

        // What a flying rocket leaves where it destroys a brick.
        RocketExplosion = Emitter("Rocket Explosion");

        // The lightning power-up's flash (Paddle_Movement_Script.lightning triggers "Lightning").
        Lightning = new GameObject("Lightning", typeof(SpriteRenderer), typeof(Animator));
        Lightning.GetComponent<SpriteRenderer>().sprite = new Sprite("lightning", new Vector2(20.48f, 12f));
        EngineHost.MakeAsset(Lightning);
    }

    // ---- Brick clusters ----

    static void MakeClusters()
    {
        foreach (string theme in Themes)
        {
            bool cracked = theme == "Desert" || theme == "Space";
            foreach ((string name, string[] rows) in Layouts)
            {
                Clusters.Add(EngineHost.MakeAsset(Cluster(theme + " " + name + " Cluster", rows, cracked)));
            }
        }
        foreach ((string field, string[] rows) in new[]
        {
            ("Hori", new[] { "BBBB" }), ("Four", new[] { "BB", "BB" }), ("Eight", new[] { "BBBB", "BBBB" }),
        })
        {
            SpawnerPieces[field] = EngineHost.MakeAsset(Cluster(field + " Cluster", rows, false));
        }
        SpawnerPieces["Brick"] = EngineHost.MakeAsset(Brick(null, 'B', Vector2.zero));
        SpawnerPieces["Rocket"] = EngineHost.MakeAsset(Brick(null, 'R', Vector2.zero));
    }

    /// <summary>
    /// A cluster root with one child per brick, laid out on a BrickWidth grid centred on the root,
    /// so neighbouring bricks touch (the explosive's trigger reaches them).
    /// </summary>
    static GameObject Cluster(string name, string[] rows, bool cracked)
    {
        GameObject root = new GameObject(name);
        for (int r = 0; r < rows.Length; r++)
        {
            for (int c = 0; c < rows[r].Length; c++)
            {
                char kind = rows[r][c] == 'K' && !cracked ? 'B' : rows[r][c];
                if (kind != '.')
                {
                    float x = (c - (rows[r].Length - 1) / 2f) * BrickWidth;
                    float y = ((rows.Length - 1) / 2f - r) * BrickWidth;
                    Brick(root, kind, new Vector2(x, y));
                }
            }
        }
        return root;
    }

    /// <summary>
    /// One brick. Names and tags are what the scripts compare: "Brick"/"Brick" (plain), "Chest"/"Chest"
    /// (Rocket_Brick_Script matches the name "Chest" exactly), "Cracked Brick", "Explosive Brick",
    /// "Rocket"/"Rocket". The SpriteRenderer is on the brick itself (Ball_Behaviour and
    /// Cracked_Brick_Control use GetComponent). Brick_Control comes first so the type scripts'
    /// OnEnable sets the sprite after it.
    /// </summary>
    static GameObject Brick(GameObject cluster, char kind, Vector2 position)
    {
        string name;
        switch (kind)
        {
            case 'C': name = "Chest"; break;
            case 'K': name = "Cracked Brick"; break;
            case 'E': name = "Explosive Brick"; break;
            case 'R': name = "Rocket"; break;
            default: name = "Brick"; break;
        }
        GameObject b = Wire.Child(cluster, name, typeof(SpriteRenderer), typeof(BoxCollider2D));
        b.tag = name;
        float scale = kind == 'E' ? 0.6f : 0.14f;
        b.transform.localPosition = position;
        b.transform.localScale = new Vector3(scale, scale, scale);
        b.GetComponent<BoxCollider2D>().size = new Vector2(BrickWidth / scale, BrickWidth / scale);
        SpriteRenderer sprite = b.GetComponent<SpriteRenderer>();
        sprite.sprite = kind == 'E' ? ThemeSprites["explosionForest"] : ThemeSprites["grassBlock"];

        if (kind == 'R')
        {
            // Kinematic until the ball hits it; no gravity once it flies along its local x, turned up.
            b.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
            Rigidbody2D body = b.AddComponent<Rigidbody2D>();
            body.isKinematic = true;
            body.gravityScale = 0f;
        }
        Wire.Set(b.AddComponent<Brick_Control>(), "drop", Drop);
        switch (kind)
        {
            case 'K':
                b.AddComponent<Cracked_Brick_Control>().drop = Drop;
                break;
            case 'E':
                // The blast: a trigger circle reaching the touching bricks (diagonals too), live once
                // Explode adds the kinematic body.
                CircleCollider2D blast = b.AddComponent<CircleCollider2D>();
                blast.radius = BrickWidth / scale * 0.85f;
                blast.isTrigger = true;
                Explosive_Brick_Control explosive = b.AddComponent<Explosive_Brick_Control>();
                explosive.explosion = BombExplosion;
                explosive.sprite = sprite;
                break;
            case 'R':
                b.AddComponent<Rocket_Brick_Script>().explosion = RocketExplosion;
                break;
        }
        return b;
    }
}
