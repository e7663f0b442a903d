/*
 * Runs the game without a window: it sets the save folder, random seed and layer names, builds the
 * assets, registers the four scenes and loads scene 0. After that, each input line is one command.
 * The command presses keys, touches, clicks or drags a named control, then moves the engine on
 * through EngineHost.Step or EngineHost.Run. "show" prints the visible texts and the game
 * manager's figures. A failing command prints its message and the loop goes on to the next line.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does Unity's own part for the game's scripts. Makes the assets, registers the scenes,
/// loads scene 0, then reads typed commands from standard input, one a line.
/// </summary>
static class Program
{
    static void Main(string[] args)
    {
        string data = Path.Combine(Directory.GetCurrentDirectory(), "save");
        int seed = 1;
        // Arguments are read in pairs, so a trailing flag with no value is ignored; for example
        // "--seed 7 --data out" gives seed 7 and the full path of "out".
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--data") data = Path.GetFullPath(args[i + 1]);
            else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
        }
        // Created before it is handed to the engine; this also succeeds when the folder already
        // exists.
        Directory.CreateDirectory(data);
        EngineHost.PersistentDataPath = data;
        // A fixed seed makes every random choice repeat from run to run for the same seed.
        UnityEngine.Random.InitState(seed);
        // Index 8 is "Walls", matching the layer 8 that GameScene gives the walls; the blank
        // entries keep the later names at their indices.
        EngineHost.Layers = new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Walls" };

        // Assets come first because the scene builders read HostAssets' fields.
        HostAssets.Make();
        EngineHost.RegisterScene("Title Screen", 0, TitleScene.Build);
        EngineHost.RegisterScene("Game", 1, GameScene.Build);
        EngineHost.RegisterScene("Game Over", 2, OtherScenes.BuildGameOver);
        EngineHost.RegisterScene("Achievements", 3, OtherScenes.BuildAchievements);
        EngineHost.LoadFirstScene(0);
        // One step lets the first scene start up before any command is read.
        EngineHost.Step();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with '#' are skipped without being echoed.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try
            {
                // The raw line goes along with the words so Rest can recover control names that
                // contain spaces.
                Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries), line);
            }
            catch (Exception e)
            {
                Console.WriteLine("host: " + e.Message);
            }
        }
        EngineHost.Quit();
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>The rest of the line after the command word (names may hold spaces).</summary>
    static string Rest(string line, string[] words, int skipAtEnd)
    {
        // The line is trimmed, so the command word starts at index 0; e.g. "slide Music Volume
        // 0.5" with skipAtEnd 1 gives "Music Volume 0.5", then "Music Volume".
        string rest = line.Substring(words[0].Length).Trim();
        for (int i = 0; i < skipAtEnd; i++) rest = rest.Substring(0, rest.LastIndexOf(' ')).Trim();
        return rest;
    }

    static void Run(string[] w, string line)
    {
        switch (w[0])
        {
            case "wait":
                EngineHost.Run(Number(w[1]));
                break;
            case "press":
                KeyCode key = Key(w[1]);
                // Both the press and the release happen before a single step.
                Input.PressKey(key);
                Input.ReleaseKey(key);
                EngineHost.Step();
                break;
            case "hold":
                KeyCode held = Key(w[1]);
                Input.PressKey(held);
                // The 1/60 s taken off stands for the Step after the release, so "hold Left 1"
                // runs 59/60 s with the key down and then one more frame.
                EngineHost.Run(Number(w[2]) - 1f / 60f);
                Input.ReleaseKey(held);
                EngineHost.Step();
                break;
            case "click":
                Control<Button>(Rest(line, w, 0)).onClick.Invoke();
                EngineHost.Step();
                break;
            case "down":
            case "up":
                GameObject control = Find(Rest(line, w, 0));
                // Only controls with handlers registered in Wire.Pointers accept down and up.
                if (!Wire.Pointers.TryGetValue(control, out var handlers)) throw new Exception(control.name + " takes no pointer events");
                // A handler's exception is logged instead of rethrown, so the frame still steps
                // and no "host:" line is printed.
                try { (w[0] == "down" ? handlers.down : handlers.up)(); }
                catch (Exception e) { Debug.LogException(e); }
                EngineHost.Step();
                break;
            case "slide":
                // The last word is the value and the words before it are the control's name.
                Control<Slider>(Rest(line, w, 1)).value = Number(w[w.Length - 1]);
                EngineHost.Step();
                break;
            case "toggle":
                // Any word other than "on" turns the toggle off.
                Control<Toggle>(Rest(line, w, 1)).isOn = w[w.Length - 1] == "on";
                EngineHost.Step();
                break;
            case "touch":
                Input.SetTouch(new Vector2(Number(w[1]), Number(w[2])));
                EngineHost.Step();
                break;
            case "untouch":
                Input.ReleaseTouch();
                EngineHost.Step();
                break;
            case "drag":
                Drag(Find(Rest(line, w, 1)), Number(w[w.Length - 1]));
                break;
            case "show":
                Show();
                Console.WriteLine();
                break;
            default:
                throw new Exception("unknown command " + w[0]);
        }
    }

    static KeyCode Key(string name)
    {
        // A single digit becomes its Alpha key, e.g. "3" gives Alpha3; the parse ignores case, so
        // "space" works too.
        if (name.Length == 1 && char.IsDigit(name[0])) name = "Alpha" + name;
        return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
    }

    static GameObject Find(string name)
    {
        // GameObject.Find sees only active objects.
        GameObject go = GameObject.Find(name);
        if (go == null) throw new Exception("no active object named " + name);
        return go;
    }

    static T Control<T>(string name) where T : Component
    {
        T c = Find(name).GetComponent<T>();
        if (c == null) throw new Exception(name + " has no " + typeof(T).Name);
        return c;
    }

    /// <summary>Presses the mouse on the object and moves it to world x over half a second, then holds it there as long again.</summary>
    static void Drag(GameObject target, float worldX)
    {
        Camera cam = Camera.main;
        Vector3 start = cam.WorldToScreenPoint(target.transform.position);
        // The target keeps the object's own y and z, so only x changes on screen.
        Vector3 end = cam.WorldToScreenPoint(new Vector3(worldX, target.transform.position.y, target.transform.position.z));
        Input.mousePosition = start;
        // DontRequireReceiver lets objects without mouse handlers be dragged without an error.
        target.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
        for (int i = 1; i <= 60; i++)
        {
            // Lerp clamps its factor, so i/30 reaches the end at i = 30, and steps 31 to 60 hold
            // the mouse there.
            Input.mousePosition = Vector3.Lerp(start, end, i / 30f);
            target.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
            EngineHost.Step();
        }
        target.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Hidden by a CanvasGroup faded to nothing, on the object or above it.</summary>
    static bool Faded(Transform t)
    {
        // Walks up through the parents; any group at zero alpha hides everything below it.
        for (; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0f) return true;
        }
        return false;
    }

    /// <summary>
    /// Newlines are escaped so each text stays on one output line.
    /// </summary>
    static string OneLine(string s) { return s.Replace("\n", "\\n"); }

    /// <summary>The screen as text: the scene, every visible text, then the game manager's figures.</summary>
    static void Show()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        foreach (GameObject go in EngineHost.LiveObjects())
        {
            // Objects that are inactive or under a faded group are left out of the listing.
            if (!go.activeInHierarchy || Faded(go.transform)) continue;
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled && text.text.Length > 0) Console.WriteLine("  " + go.name + ": " + OneLine(text.text));
            TextMesh mesh = go.GetComponent<TextMesh>();
            if (mesh != null && mesh.text.Length > 0) Console.WriteLine("  " + go.name + " (world): " + OneLine(mesh.text));
        }
        Game_Manager_Script gm = Game_Manager_Script.instance;
        // Without a game manager, only the scene name and the texts are printed.
        if (gm == null) return;
        PhaseLevelHandler phase = PhaseLevelHandler.instance;
        // The progress target prints as 0 when there is no phase handler.
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "lives {0} | score {1} | progress {2}/{3} | phase {4} | ball speed {5:F2}",
            gm.lives, gm.numericScore, gm.progress, phase == null ? 0 : phase.pointsForTransition, gm.phases, gm.minBallSpeed));
        if (phase != null)
        {
            Console.WriteLine("theme " + phase.currentLevel + (phase.bonus ? " | bonus" : "") + (phase.reverse ? " | reverse" : ""));
        }
        if (gm.soundMngr != null)
        {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "music {0} at {1:F2} | effects at {2:F2}",
                gm.soundMngr.musicPlayer.clip == null ? "none" : gm.soundMngr.musicPlayer.clip.name, gm.soundMngr.musicPlayer.volume, gm.soundMngr.brickBreak.volume));
        }
        // The play-field lines are printed only in the Game scene while both the paddle and the
        // ball exist.
        if (SceneManager.GetActiveScene().name == "Game" && gm.paddle != null && gm.Ball != null)
        {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "paddle x {0:F2} size {5} | ball ({1:F2}, {2:F2}) | time scale {3}{4}{6}",
                gm.paddle.transform.position.x, gm.Ball.transform.position.x, gm.Ball.transform.position.y, Time.timeScale,
                GameObject.Find("Tutorial UI") != null ? " | control hints shown" : "", gm.paddle_Size,
                GameObject.Find("PauseScreen") != null ? " | pause screen shown" : ""));
            string clusters = "";
            // Only active clusters under the brick manager are listed, each with its count of
            // active bricks.
            foreach (Transform cluster in gm.Brick_Manager.transform)
            {
                if (!cluster.gameObject.activeSelf) continue;
                int bricks = 0;
                foreach (Transform brick in cluster) if (brick.gameObject.activeSelf) bricks++;
                clusters += string.Format(CultureInfo.InvariantCulture, " [{0} x {1:F1} bricks {2} scale {3:F1}]", cluster.name, cluster.position.x, bricks, cluster.localScale.x);
            }
            Console.WriteLine("clusters:" + clusters);
            string drops = "";
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                if (go.activeInHierarchy && go.GetComponent<CrateDrops>() != null)
                {
                    drops += string.Format(CultureInfo.InvariantCulture, " ({0:F2}, {1:F2})", go.transform.position.x, go.transform.position.y);
                }
            }
            if (drops.Length > 0) Console.WriteLine("drops:" + drops);
            // Each cooldown shows its background sprite's name and fill amount, or "off" when its
            // image is disabled.
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "ball power {0} | cooldowns: ball {1} paddle {2}", gm.ballScript.powerUpType,
                Game_Assets.bpcoolDown.enabled ? Game_Assets.bpcoolDownBG.sprite.name + " " + Game_Assets.bpcoolDown.fillAmount.ToString("F2", CultureInfo.InvariantCulture) : "off",
                Game_Assets.ppcoolDown.enabled ? Game_Assets.ppcoolDownBG.sprite.name + " " + Game_Assets.ppcoolDown.fillAmount.ToString("F2", CultureInfo.InvariantCulture) : "off"));
        }
        // The "Slide" position is printed whenever an active object has that name, in any scene.
        GameObject slide = GameObject.Find("Slide");
        if (slide != null)
        {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Slide at ({0:F2}, {1:F2})", slide.transform.position.x, slide.transform.position.y));
        }
    }
}
