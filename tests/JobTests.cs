/*
 * End-to-end tests that drive the built game through Host with command scripts and check the
 * printed screens, the save file and the analytics log. Screen.Shows cuts the output at each ">
 * show", and Screen.Number reads a number out of a screen with a regular expression, failing the
 * test when nothing matches. Every run uses seed 1 unless given another, so exact timings and
 * random outcomes rest on that seed: for example the reversed fourth phase, or the first ball lost
 * about 3.4 s after launch. Tests that pass one data folder to several runs check what the save
 * and analytics keep between games.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Shared readings of what the start prints.</summary>
static class Screen
{
    public static float Number(string text, string pattern)
    {
        Match m = Regex.Match(text, pattern);
        // The failure message carries the whole screen, so a missing line shows what was printed
        // instead.
        Assert.True(m.Success, "no match for " + pattern + " in\n" + text);
        return float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>The screens printed by each "show", in order.</summary>
    public static string[] Shows(string output)
    {
        // The text before the first "> show" is start-up output and is dropped. Each piece runs to
        // the next "> show", so it also holds whatever later commands printed before then.
        return output.Split("> show").Skip(1).ToArray();
    }

    /// <summary>
    /// Four seconds leaves room for the scene load, which the first test already finds done after
    /// three.
    /// </summary>
    public const string Start = "click StartButton\nwait 4\n";
}

// ---------- play ----------

public class PlayJobs
{
    [Fact]
    public void StartingARunFromTheTitleLoadsTheGameScene()
    {
        // Three screens: the title, the game scene 3 s after Start, and the same scene 5 s later
        // with the second tutorial line.
        string[] shows = Screen.Shows(Host.Run("show\nclick StartButton\nwait 3\nshow\nwait 5\nshow\n"));
        Assert.Contains("scene: Title Screen", shows[0]);
        Assert.Contains("scene: Game", shows[1]);
        Assert.Contains("TutorialText: TAP TO LAUNCH", shows[1]);
        Assert.Contains("LivesText: 3x", shows[1]);
        Assert.Contains("ScoreText: 000000000", shows[1]);
        Assert.Contains("ProgressText: 0/25", shows[1]);
        Assert.Contains("theme Forest", shows[1]);
        Assert.Contains("ball (0.00, -4.05)", shows[1]);
        // The expected text holds a literal backslash and n, as the screen prints a line break
        // inside a value.
        Assert.Contains("TutorialText: SMASH THE\\nBRICKS", shows[2]);
        Assert.DoesNotContain("Exception", string.Join("", shows));
    }

    [Fact]
    public void PaddleMovesWhileHeldStopsAtTheBumperAndWaitsForTheLaunch()
    {
        // Left held for 1 s before the launch leaves the paddle at 0 (s[0]). After Space it moves
        // left for a second (s[1]) and stays put once released (s[2], s[3]). Right held for 6 s,
        // then 1 s more, reaches the bumper and stays there (s[4], s[5]).
        string[] s = Screen.Shows(Host.Run(Screen.Start +
            "down LeftButton\nwait 1\nshow\nup LeftButton\npress Space\nwait 0.2\ndown LeftButton\nwait 1\nshow\nup LeftButton\nwait 0.5\nshow\nwait 0.5\nshow\n" +
            "down RightButton\nwait 6\nshow\nwait 1\nshow\nup RightButton\n"));
        Assert.Equal(0f, Screen.Number(s[0], @"paddle x ([-\d.]+)"));
        float left = Screen.Number(s[1], @"paddle x ([-\d.]+)");
        Assert.True(left < -3f, s[1]);
        // With precision 1 both numbers are rounded to one decimal place before they are compared.
        Assert.Equal(Screen.Number(s[2], @"paddle x ([-\d.]+)"), Screen.Number(s[3], @"paddle x ([-\d.]+)"), 1);
        float right = Screen.Number(s[4], @"paddle x ([-\d.]+)");
        Assert.InRange(right, 7f, 9.3f);
        Assert.Equal(right, Screen.Number(s[5], @"paddle x ([-\d.]+)"), 1);
    }

    [Fact]
    public void SwipeModeBringsThePaddleUnderTheTouch()
    {
        string[] s = Screen.Shows(Host.Run("toggle SwipeToggle on\nclick SettingsStartButton\nwait 3\ndown SwipeArea\ntouch 800 300\nwait 1\nshow\n"));
        Assert.InRange(Screen.Number(s[0], @"paddle x ([-\d.]+)"), 5f, 6.5f);   // screen x 800 is world x 5.76
    }

    [Fact]
    public void LaunchFollowsTheTouchSideAndWaitsForPauseAndRespawn()
    {
        // A touch at screen x 200, left of centre, launches the ball to the left and hides the
        // control hints shown before it.
        string[] left = Screen.Shows(Host.Run(Screen.Start + "show\ntouch 200 300\nwait 0.5\nshow\n"));
        Assert.Contains("control hints shown", left[0]);
        Assert.True(Screen.Number(left[1], @"ball \(([-\d.]+),") < -1f, left[1]);
        Assert.DoesNotContain("control hints shown", left[1]);
        string[] right = Screen.Shows(Host.Run(Screen.Start + "touch 800 300\nwait 0.5\nshow\n"));
        Assert.True(Screen.Number(right[0], @"ball \(([-\d.]+),") > 1f, right[0]);

        // Space while paused does not launch: the ball is still at rest a second later.
        string[] paused = Screen.Shows(Host.Run(Screen.Start + "click PauseButton\npress Space\nwait 1\nshow\n"));
        Assert.Contains("ball (0.00, -4.05)", paused[0]);

        // With seed 1 the first ball is lost about 3.4 s after the launch; a press at once and
        // 0.5 s later finds the ball not ready, one a second later launches it.
        string[] respawn = Screen.Shows(Host.Run(Screen.Start + "press Space\nwait 3.45\nshow\npress Space\nwait 0.5\npress Space\nwait 0.3\nshow\nwait 0.5\npress Space\nwait 0.5\nshow\n"));
        Assert.Contains("lives 2", respawn[0]);
        Assert.Contains("ball (0.00, -4.05)", respawn[1]);
        // This pattern captures the second coordinate, the ball's height; above -3.5 means it has
        // left the paddle.
        Assert.True(Screen.Number(respawn[2], @"ball \([-\d.]+, ([-\d.]+)\)") > -3.5f, respawn[2]);
    }

    [Fact]
    public void BallBreaksBricksAndScores()
    {
        // Ninety seconds of AutoPlay on a fresh save, long enough to see scoring, combos and a
        // crate drop.
        string log = Host.AutoPlay(Host.NewData(), 90);
        foreach (string seen in new[] { "(world): +25", "(world): 2x Combo!", "(world): HALFWAY THERE!", "(world): 5 MORE!", "(world): +1", "drops: (", "ComboCount: 2x" })
        {
            Assert.Contains(seen, log);
        }
        // The lazy line skipper pairs each ScoreText line with the nearest following "lives N |
        // score M" line. For "ScoreText: 000000075" and "score 75", the text is nine digits, the
        // numbers agree and 75 is a multiple of 25.
        foreach (Match m in Regex.Matches(log, @"ScoreText: (\d+)\r?\n(?:.*\r?\n)*?lives \d+ \| score (\d+)"))
        {
            Assert.Equal(9, m.Groups[1].Value.Length);
            Assert.Equal(int.Parse(m.Groups[2].Value), int.Parse(m.Groups[1].Value));
            Assert.Equal(0, int.Parse(m.Groups[2].Value) % 25);
        }
        Assert.DoesNotContain("Exception", log);
    }

    [Fact]
    public void ClustersSpawnOffTheRightEdgeAndScrollLeft()
    {
        string commands = "click StartButton\n";
        // Seventy shows 0.2 s apart cover 14 s, and one more after 10 s makes s[70] the late
        // screen.
        for (int i = 0; i < 70; i++) commands += "wait 0.2\nshow\n";
        string[] s = Screen.Shows(Host.Run(commands + "wait 10\nshow\n"));
        // The number of "[" characters is taken as the number of clusters on each screen.
        int[] counts = s.Select(x => Regex.Matches(x, @"\[").Count).ToArray();
        // Times of the screens where the count rose: rises on screens 12 and 24 give 2.4 and 4.8,
        // whose gap the next assert checks.
        float[] appear = Enumerable.Range(1, 69).Where(i => counts[i] > counts[i - 1]).Select(i => i * 0.2f).ToArray();
        Assert.True(appear.Length >= 3, string.Join(",", counts));
        Assert.Equal(2.4f, appear[2] - appear[1], 1);   // 3 x spawnMultiplier 0.8 between clusters
        // FindIndex gives the first screen with a cluster; five screens later is one second on.
        int first = System.Array.FindIndex(counts, c => c > 0);
        float x0 = Screen.Number(s[first], @"Cluster\(Clone\) x ([-\d.]+)");
        float x1 = Screen.Number(s[first + 5], @"Cluster\(Clone\) x ([-\d.]+)");
        Assert.InRange(x0, 10.5f, 11.3f);
        Assert.Equal(-2f, x1 - x0, 0);   // 2 units a second, for one second
        Assert.Contains("scale 0.8", s[first]);
        Assert.InRange(counts[70], 1, 6);   // clusters past the left edge went back to the pool
    }

    [Fact]
    public void MagnetPullsTheBallOverThePaddle()
    {
        string[] plain = Screen.Shows(Host.Run(Screen.Start + "press Space\nwait 0.5\nshow\n"));
        // The same script with and without the magnet, on the same seed. The plain ball leaves to
        // the right, while the pulled one stays over the paddle at x 0 and rises.
        string[] pulled = Screen.Shows(Host.Run(Screen.Start + "press Space\nclick MagnetButton\nwait 0.5\nshow\n"));
        Assert.True(Screen.Number(plain[0], @"ball \(([-\d.]+),") > 1f, plain[0]);
        Assert.Equal(0f, Screen.Number(pulled[0], @"ball \(([-\d.]+),"));
        Assert.True(Screen.Number(pulled[0], @"ball \([-\d.]+, ([-\d.]+)\)") > -3f, pulled[0]);
    }

    [Fact]
    public void SlideMovesSidewaysOnlyWithinItsRange()
    {
        // A drag of 3 either way stops near the end of the range, about 1.4 to 1.76 from the
        // centre, and the height stays at -12.
        string[] s = Screen.Shows(Host.Run(Screen.Start + "drag Slide 3\nshow\ndrag Slide -3\nshow\n"));
        Assert.InRange(Screen.Number(s[0], @"Slide at \(([-\d.]+),"), 1.4f, 1.76f);
        Assert.InRange(Screen.Number(s[1], @"Slide at \(([-\d.]+),"), -1.76f, -1.4f);
        Assert.Equal(-12f, Screen.Number(s[1], @"Slide at \([-\d.]+, ([-\d.]+)\)"));
    }
}

// ---------- phases, the bonus phase, power-ups ----------

public class PhaseJobs
{
    [Fact]
    public void PhasesChangeThemeMusicAndSpeedAndSometimesReverse()
    {
        // Each of S, D and K followed by 6 s moves one phase on, so the screens show phases 2, 3
        // and 4. A fourth screen 6 s later shows the clusters of the reversed phase.
        string[] s = Screen.Shows(Host.Run(Screen.Start + "press S\nwait 6\nshow\npress D\nwait 6\nshow\npress K\nwait 6\nshow\nwait 6\nshow\n"));
        Assert.Contains("Phase Text: PHASE 2", s[0]);
        Assert.Contains("theme Space", s[0]);
        Assert.Contains("music spaceMusic", s[0]);
        Assert.Contains("PhaseText: 2", s[0]);
        Assert.Contains("theme Desert", s[1]);
        Assert.Contains("ball speed 8.00", s[1]);
        Assert.Contains("Phase Text: PHASE 4", s[2]);
        Assert.Contains("ball speed 9.00", s[2]);   // +1 from phase 3 on
        Assert.Contains("theme Sky | reverse", s[2]);   // seed 1 reverses phase 4
        Assert.Contains("TutorialText: LET'S GO THE\\nOTHER WAY", s[2]);
        // Every cluster x on the last screen is parsed with the invariant culture, so a dot is
        // always the decimal sign.
        float[] xs = Regex.Matches(s[3], @"Cluster\(Clone\) x ([-\d.]+)").Select(m => float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        Assert.NotEmpty(xs);
        Assert.All(xs, x => Assert.True(x < 0f, s[3]));   // they come in from the left

        string played = Host.AutoPlay(Host.NewData(), 60);   // reaching 25 in play
        Assert.Contains("Phase Text: PHASE 2", played);
        // After the first phase change the progress goal reads 28 instead of 25.
        Assert.Matches(@"progress \d+/28 \| phase 2", played);
    }

    [Fact]
    public void FifthPhaseIsABonusPhaseThatTimesOut()
    {
        // S, D, K and F bring the fifth phase. Then s[0] is the bonus start, s[1] one second after
        // the launch, s[2] 3 s later, s[3] near the end of the timer and s[4] in phase 6.
        string[] s = Screen.Shows(Host.Run(Screen.Start + "press S\nwait 6\npress D\nwait 6\npress K\nwait 6\npress F\nwait 6\nshow\npress Space\nwait 1\nshow\nwait 3\nshow\nwait 21\nshow\nwait 6\nshow\n"));
        Assert.Contains("Phase Text: BONUS PHASE", s[0]);
        Assert.Contains("TutorialText: EARN EXTRA\\nPOINTS", s[0]);
        Assert.DoesNotContain("ProgressText", s[0]);
        Assert.Contains("| bonus", s[0]);
        Assert.DoesNotContain("| reverse", s[0]);   // phase 4 was reversed; the bonus is not
        Assert.Contains("BonusTimerText: 27", s[0]);
        // The space after each x keeps "x 0.0 " from matching a longer number such as "x 0.05".
        foreach (string x in new[] { "-6.0", "0.0", "6.0" }) Assert.Contains("Cluster(Clone) x " + x + " ", s[0]);
        Assert.Contains("(world): +50", s[1]);
        // No ball was launched before the bonus, so with 50 a hit the whole score is expected to
        // be a multiple of 50.
        Assert.Equal(0, Screen.Number(s[1], @"score (\d+)") % 50);
        Assert.Contains("BonusTimerText: 23", s[2]);
        foreach (string x in new[] { "-6.0", "0.0", "6.0" }) Assert.Contains("Cluster(Clone) x " + x + " ", s[2]);   // still
        Assert.Contains("BonusTimerText: 2", s[3]);
        Assert.Contains("phase 6", s[4]);
        Assert.Contains("ProgressText: 0/25", s[4]);   // the threshold from before the bonus
        Assert.DoesNotContain("| bonus", s[4]);
    }

    [Fact]
    public void DebugPowerUpsApplyAndWearOff()
    {
        string[] s = Screen.Shows(Host.Run(Screen.Start + "press Space\nwait 0.3\npress Z\nwait 0.1\nshow\nwait 10\nshow\n" +
            "press B\nwait 0.1\nshow\nwait 7\nshow\npress I\nwait 0.1\nshow\nwait 11\nshow\npress P\nwait 0.1\nshow\nwait 3.5\nshow\n" +
            "press L\nwait 0.2\nshow\npress U\nshow\npress X\nwait 0.1\nshow\n"));
        // The expected speed 0.3 s after the launch is 8 plus 0.3/6, about 8.05; Z adds 2.5 on
        // top.
        float before = 8f + 0.3f / 6f;
        Assert.Equal(before + 2.5f, Screen.Number(s[0], @"ball speed ([\d.]+)"), 1);
        Assert.Contains("cooldowns: ball upgrades01_9", s[0]);
        Assert.Equal(before, Screen.Number(s[1], @"ball speed ([\d.]+)"), 1);
        Assert.Contains("ball power fireball | cooldowns: ball upgrades01_12", s[2]);
        Assert.Contains("ball power none | cooldowns: ball off", s[3]);
        Assert.Contains("size 6", s[4]);
        Assert.Contains("paddle upgrades01_1", s[4]);
        Assert.Contains("size 3", s[5]);
        Assert.Contains("size 2", s[6]);
        Assert.Contains("size 3", s[7]);
        Assert.Matches(@"\(world\): \+\d+", s[8]);
        Assert.True(Screen.Number(s[8], @"progress (\d+)/") > Screen.Number(s[7], @"progress (\d+)/"), s[8]);
        Assert.Contains("TutorialText: UPGRADE\\n\\nFASTER BALL", s[9]);
        // X leaves the speed 3 lower than on the screen before.
        Assert.Equal(Screen.Number(s[9], @"ball speed ([\d.]+)") - 3f, Screen.Number(s[10], @"ball speed ([\d.]+)"), 1);
    }

    [Fact]
    public void FirstCatchOfAPowerUpShowsItsTutorialOnceAcrossRuns()
    {
        string data = Host.NewData();
        // Two 120 s AutoPlay runs on one save. The first catches a slow-down crate, sees its
        // tutorial and stores True. The second, on the same seed, takes the power-up again without
        // the tutorial.
        string first = Host.AutoPlay(data, 120);
        Assert.Contains("TutorialText: UPGRADE\\nSLOWER BALL", first);
        Assert.Contains("<SlowDown>True</SlowDown>", File.ReadAllText(Path.Combine(data, "saveData.txt")));
        string second = Host.AutoPlay(data, 120);   // the same play again, on the same save
        Assert.Contains("ball power speed", second);
        Assert.DoesNotContain("UPGRADE\\nSLOWER BALL", second);
    }
}

// ---------- lives, menus, screens, analytics ----------

public class MenuJobs
{
    /// <summary>A run that takes one faster-ball power-up and loses its three balls: the ad question shows.</summary>
    const string LoseAllLives = Screen.Start + "press Z\npress Space\nwait 30\nshow\npress Space\nwait 30\nshow\npress Space\nwait 30\nshow\n";
    /// <summary>
    /// Three lost balls bring the ad question, and NoButton refuses it, so s[3] is the game-over
    /// screen.
    /// </summary>
    const string ToGameOver = LoseAllLives + "click NoButton\nwait 3\nshow\n";

    static string Save(string data) { return File.ReadAllText(Path.Combine(data, "saveData.txt")); }
    /// <summary>
    /// The analytics log holds one JSON event per line.
    /// </summary>
    static string[] Analytics(string data) { return File.ReadAllLines(Path.Combine(data, "mixpanel.jsonl")); }

    [Fact]
    public void OpeningTheGameCopiesTheSaveAndReportsTheInstallOnce()
    {
        string data = Host.NewData();
        // The first run on a new folder writes the default save and reports a fresh install. The
        // second run, on the same folder, adds only the version event.
        string first = Host.Run("wait 2\nshow\n", data);
        Assert.Contains("scene: Title Screen", first);
        Assert.Contains("Revmob started", first);
        Assert.Contains("GG session started", first);
        Assert.Contains("music menuMusic", first);
        Assert.Contains("<HighScore>0</HighScore>", Save(data));
        Assert.Contains(Analytics(data), l => l.Contains("\"Fresh Install\""));
        Assert.Contains(Analytics(data), l => l.Contains("\"Current Version\""));
        // Lines written before the second run are skipped, so only its own events are checked.
        int lines = Analytics(data).Length;
        Host.Run("wait 1\n", data);
        string[] again = Analytics(data).Skip(lines).ToArray();
        Assert.DoesNotContain(again, l => l.Contains("Fresh Install"));
        Assert.Contains(again, l => l.Contains("\"Current Version\""));
    }

    [Fact]
    public void LosingEveryBallAsksForTheAdAndNoEndsTheGame()
    {
        string[] s = Screen.Shows(Host.Run(ToGameOver));
        Assert.Contains("lives 2", s[0]);
        Assert.Contains("TutorialText: ONE LIFE LEFT", s[1]);
        Assert.Contains("ConfirmationText: WATCH AN AD\\nFOR\\n3 EXTRA LIVES", s[2]);
        // The ad question stops time: the scale is 0 while it is open.
        Assert.Contains("time scale 0", s[2]);
        Assert.Contains("scene: Game Over", s[3]);
    }

    [Fact]
    public void WatchingTheAdGivesThreeMoreLives()
    {
        // Yes shows the rewarded ad. Two seconds later s[3] has three lives and the ball back on
        // the paddle, and 3 s after that time runs again.
        string output = Host.Run(LoseAllLives + "click YesButton\nwait 2\nshow\nwait 3\nshow\n");
        string[] s = Screen.Shows(output);
        Assert.Contains("RevMob: showing a rewarded video ad", output);
        Assert.Contains("lives 3", s[3]);
        Assert.Contains("ball (0.00, -4.05)", s[3]);
        Assert.Contains("time scale 1", s[4]);
        Assert.Contains("scene: Game", s[4]);
    }

    [Fact]
    public void PauseFreezesPlayAndResumesAfterACountdown()
    {
        // Pauses 0.5 s after the launch, sets music to 0.3 and effects to 0.2, and waits a second
        // while paused. It then resumes: the count goes 3, 2, 1 a second apart and play continues
        // 1.5 s later.
        string[] s = Screen.Shows(Host.Run(Screen.Start + "press Space\nwait 0.5\nclick PauseButton\nshow\nslide MusicVol 0.3\nslide SFXVol 0.2\nshow\nwait 1\nshow\n" +
            "click PauseButton\nshow\nwait 1\nshow\nwait 1\nshow\nwait 1.5\nshow\n"));
        Assert.Contains("PauseText: PAUSED", s[0]);
        Assert.Contains("time scale 0 | pause screen shown", s[0]);
        Assert.Contains("music forestMusic at 0.10", s[0]);
        Assert.Contains("music forestMusic at 0.30 | effects at 0.20", s[1]);
        // Exact equality: with time stopped, the ball's x must not change at all.
        Assert.Equal(Screen.Number(s[0], @"ball \(([-\d.]+),"), Screen.Number(s[2], @"ball \(([-\d.]+),"));
        Assert.Contains("PauseCounter: 3", s[3]);
        Assert.Contains("PauseCounter: 2", s[4]);
        Assert.Contains("PauseCounter: 1", s[5]);
        Assert.Contains("time scale 1", s[6]);
        Assert.DoesNotContain("pause screen shown", s[6]);
        Assert.NotEqual(Screen.Number(s[2], @"ball \(([-\d.]+),"), Screen.Number(s[6], @"ball \(([-\d.]+),"));
    }

    [Fact]
    public void RestartAndHomeAskFirstThenStartOver()
    {
        // Two rounds. A confirmed Restart reloads a fresh game. A confirmed Home after 3 s of play
        // leads to the title with score 0, and Start from there begins a new game.
        string output = Host.Run(Screen.Start + "press Space\nwait 3\nclick PauseButton\nclick RestartButton\nshow\nclick YesButton\nwait 3\nshow\n" +
            "press Space\nwait 3\nclick PauseButton\nclick HomeButton\nshow\nclick YesButton\nwait 3\nshow\nclick StartButton\nwait 4\nshow\n");
        string[] s = Screen.Shows(output);
        Assert.Contains("ConfirmationText: RESTART\\nPROGRESS WILL BE LOST", s[0]);
        Assert.Contains("scene: Game", s[1]);
        Assert.Contains("ScoreText: 000000000", s[1]);
        Assert.Contains("LivesText: 3x", s[1]);
        Assert.Contains("ConfirmationText: GO HOME\\nPROGRESS WILL BE LOST", s[2]);
        Assert.True(Screen.Number(s[2], @"score (\d+)") > 0, s[2]);
        Assert.Contains("scene: Title Screen", s[3]);
        Assert.Contains("score 0 | progress 0/", s[3]);
        Assert.Contains("scene: Game", s[4]);
        Assert.Contains("TutorialText: TAP TO LAUNCH", s[4]);
    }

    [Fact]
    public void GameOverScreenKeepsBestsAndTotalsInTheSave()
    {
        string data = Host.NewData();
        string output = Host.Run(ToGameOver + "click CreditsButton\nshow\nclick CreditsButton\nshow\n", data);
        string[] s = Screen.Shows(output);
        // The final score is read from s[3], the screen after NoButton.
        int score = (int)Screen.Number(s[3], @"lives 0 \| score (\d+)");
        Assert.Contains("Your Score: 1 PHASES", s[3]);
        Assert.Contains("Your Numeric Score: " + score, s[3]);
        Assert.Contains("<HighScore>" + score + "</HighScore>", Save(data));
        Assert.Contains("<MostPhases>1</MostPhases>", Save(data));
        Assert.Contains("<TotSpeedUp>1</TotSpeedUp>", Save(data));
        Assert.Single(Analytics(data), l => l.Contains("\"event\":\"GamePlay\""));
        Assert.Contains("CreditsText: GAMES GRAPHICS AND MEDIA\\nGRAPHICS", s[4]);
        Assert.Contains("Board Title: RESULTS", s[5]);

        // A second, shorter game keeps the best score but adds its power-up to the totals.
        string[] again = Screen.Shows(Host.Run(Screen.Start + "press Z\nwait 1\nclick PauseButton\nclick HomeButton\nclick YesButton\nwait 3\n" +
            "click StartButton\nwait 4\npress Space\nwait 30\npress Space\nwait 30\npress Space\nwait 30\nclick NoButton\nwait 3\nshow\n", data));
        Assert.Contains("High Numeric Score: " + score, again[0]);
        Assert.Contains("<HighScore>" + score + "</HighScore>", Save(data));
        Assert.Contains("<TotSpeedUp>2</TotSpeedUp>", Save(data));

        string resetData = Host.NewData();
        // Reset on a separate fresh save: the reloaded screen shows 0, and Replay starts a new
        // game.
        string[] buttons = Screen.Shows(Host.Run(ToGameOver + "click ResetScoreButton\nwait 1\nshow\nclick ReplayButton\nwait 3\nshow\n", resetData));
        Assert.Contains("Your Numeric Score: 0", buttons[4]);
        Assert.Contains("<TotSpeedUp>1</TotSpeedUp>", Save(resetData));   // the reloaded screen does not add the game again
        Assert.Contains("scene: Game", buttons[5]);
        Assert.Contains("TutorialText: TAP TO LAUNCH", buttons[5]);
    }

    [Fact]
    public void ShareButtonsOpenTheirUrlsWithTheEscapedScore()
    {
        string output = Host.Run(ToGameOver + "click FacebookButton\nclick TwitterButton\n");
        int progress = (int)Screen.Number(Screen.Shows(output)[3], @"progress (\d+)/");
        // The expected message is form-encoded, with spaces as "+", ":" as %3A and "?" as %3F. It
        // carries the progress number, not the numeric score.
        string message = "My+last+score+was%3A+" + progress + "+Can+you+beat+it%3F";
        Assert.Contains("Application.OpenURL: https://www.facebook.com/dialog/feed?", output);
        Assert.Contains("&name=" + message + "&caption=", output);
        Assert.Contains("Application.OpenURL: http://twitter.com/intent/tweet?text=" + message, output);
    }

    [Fact]
    public void GameOverReportsTheScoreToTheLeaderboard()
    {
        string output = Host.Run(ToGameOver);
        int progress = (int)Screen.Number(Screen.Shows(output)[3], @"progress (\d+)/");
        Assert.Contains("==iOS GC authenticate OK", output);
        Assert.Contains("==iOS GC report score ok: " + progress, output);
    }

    [Fact]
    public void RecordsShowTheTotalsAndLeadBackToTheTitle()
    {
        string data = Host.NewData();
        // From game over to the title, the records, the credits toggled on and off, back to the
        // title and into a new game.
        string[] s = Screen.Shows(Host.Run(ToGameOver + "click MenuButton\nwait 3\nclick RecordsButton\nwait 1\nshow\nclick CreditsButton\nshow\n" +
            "click CreditsButton\nclick MenuButton\nwait 3\nshow\nclick StartButton\nwait 4\nshow\n", data));
        int score = (int)Screen.Number(s[3], @"lives 0 \| score (\d+)");
        Assert.Contains("scene: Achievements", s[4]);
        Assert.Contains("SpeedUpTotal: X1", s[4]);
        Assert.Contains("FireballTotal: X0", s[4]);
        Assert.Contains("HighScoreTotal: " + score, s[4]);
        Assert.Contains("PhasesTotal: 1", s[4]);
        Assert.Contains("Board Title: CREDITS", s[5]);
        Assert.Contains("scene: Title Screen", s[6]);
        Assert.Contains("TutorialText: TAP TO LAUNCH", s[7]);
        // Two GamePlay events: the finished game and the one started at the end.
        Assert.Equal(2, Analytics(data).Count(l => l.Contains("\"event\":\"GamePlay\"")));
    }

    [Fact]
    public void TitleSettingsResetsTheSaveAndCreditsToggle()
    {
        string data = Host.NewData();
        // The first run ends a game so the save holds a score. The second, on the same folder,
        // only opens settings and credits and leaves the save back at zeros.
        Host.Run(ToGameOver, data);
        Assert.DoesNotContain("<HighScore>0</HighScore>", Save(data));
        string[] s = Screen.Shows(Host.Run("click SettingsButton\nclick CreditsButton\nshow\nclick CreditsButton\nshow\n", data));
        Assert.Contains("<HighScore>0</HighScore>", Save(data));
        Assert.Contains("<TotSpeedUp>0</TotSpeedUp>", Save(data));
        Assert.Contains("CreditsBoard: CREDITS", s[0]);
        Assert.DoesNotContain("CreditsBoard", s[1]);
    }

    [Fact]
    public void SettingsScreenShowsItsValuesAndStartsTheGameWithThem()
    {
        // s[0] shows the settings defaults and s[1] the values after the sliders and the toggle.
        // s[2] is the title half a second after Start, with the chosen speed, and s[3] the game a
        // second later, with the chosen size.
        string[] s = Screen.Shows(Host.Run("show\nslide PaddleSizeSlider 5\nslide BallSpeedSlider 12\ntoggle SwipeToggle on\nwait 0.1\nshow\n" +
            "click SettingsStartButton\nwait 0.5\nshow\nwait 1\nshow\n"));
        Assert.Contains("PaddleSizeValue: 3", s[0]);
        Assert.Contains("Ball_SpeedValue: 8", s[0]);
        Assert.Contains("PaddleSizeValue: 5", s[1]);
        Assert.Contains("Ball_SpeedValue: 12", s[1]);
        Assert.Contains("scene: Title Screen", s[2]);
        Assert.Contains("ball speed 12.00", s[2]);
        Assert.Contains("scene: Game", s[3]);
        Assert.Contains("size 5", s[3]);
        Assert.DoesNotContain("LivesText", s[1]);
    }
}
