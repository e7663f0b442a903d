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
        Assert.True(m.Success, "no match for " + pattern + " in\n" + text);
        return float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>The screens printed by each "show", in order.</summary>
    public static string[] Shows(string output)
    {
        return output.Split("> show").Skip(1).ToArray();
    }

    public const string Start = "click StartButton\nwait 4\n";
}

// ---------- issue 4: play ----------

public class PlayJobs
{
    [Fact]
    public void StartingARunFromTheTitleLoadsTheGameScene()
    {
        string[] shows = Screen.Shows(Host.Run("show\nclick StartButton\nwait 3\nshow\nwait 5\nshow\n"));
        Assert.Contains("scene: Title Screen", shows[0]);
        Assert.Contains("scene: Game", shows[1]);
        Assert.Contains("TutorialText: TAP TO LAUNCH", shows[1]);
        Assert.Contains("LivesText: 3x", shows[1]);
        Assert.Contains("ScoreText: 000000000", shows[1]);
        Assert.Contains("ProgressText: 0/25", shows[1]);
        Assert.Contains("theme Forest", shows[1]);
        Assert.Contains("ball (0.00, -4.05)", shows[1]);
        Assert.Contains("TutorialText: SMASH THE\\nBRICKS", shows[2]);
        Assert.DoesNotContain("Exception", string.Join("", shows));
    }

    [Fact]
    public void PaddleMovesWhileHeldStopsAtTheBumperAndWaitsForTheLaunch()
    {
        string[] s = Screen.Shows(Host.Run(Screen.Start +
            "down LeftButton\nwait 1\nshow\nup LeftButton\npress Space\nwait 0.2\ndown LeftButton\nwait 1\nshow\nup LeftButton\nwait 0.5\nshow\nwait 0.5\nshow\n" +
            "down RightButton\nwait 6\nshow\nwait 1\nshow\nup RightButton\n"));
        Assert.Equal(0f, Screen.Number(s[0], @"paddle x ([-\d.]+)"));
        float left = Screen.Number(s[1], @"paddle x ([-\d.]+)");
        Assert.True(left < -3f, s[1]);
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
        string[] left = Screen.Shows(Host.Run(Screen.Start + "show\ntouch 200 300\nwait 0.5\nshow\n"));
        Assert.Contains("control hints shown", left[0]);
        Assert.True(Screen.Number(left[1], @"ball \(([-\d.]+),") < -1f, left[1]);
        Assert.DoesNotContain("control hints shown", left[1]);
        string[] right = Screen.Shows(Host.Run(Screen.Start + "touch 800 300\nwait 0.5\nshow\n"));
        Assert.True(Screen.Number(right[0], @"ball \(([-\d.]+),") > 1f, right[0]);

        string[] paused = Screen.Shows(Host.Run(Screen.Start + "click PauseButton\npress Space\nwait 1\nshow\n"));
        Assert.Contains("ball (0.00, -4.05)", paused[0]);

        // With seed 1 the first ball is lost about 4.7 s after the launch; a press at once and
        // 0.5 s later finds the ball not ready, one a second later launches it.
        string[] respawn = Screen.Shows(Host.Run(Screen.Start + "press Space\nwait 4.75\nshow\npress Space\nwait 0.5\npress Space\nwait 0.3\nshow\nwait 0.5\npress Space\nwait 0.5\nshow\n"));
        Assert.Contains("lives 2", respawn[0]);
        Assert.Contains("ball (0.00, -4.05)", respawn[1]);
        Assert.True(Screen.Number(respawn[2], @"ball \([-\d.]+, ([-\d.]+)\)") > -3.5f, respawn[2]);
    }

    [Fact]
    public void BallBreaksBricksAndScores()
    {
        string log = Host.AutoPlay(Host.NewData(), 90);
        foreach (string seen in new[] { "(world): +25", "(world): 2x Combo!", "(world): HALFWAY THERE!", "(world): 5 MORE!", "(world): +1", "drops: (", "ComboCount: 2x" })
        {
            Assert.Contains(seen, log);
        }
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
        for (int i = 0; i < 70; i++) commands += "wait 0.2\nshow\n";
        string[] s = Screen.Shows(Host.Run(commands + "wait 10\nshow\n"));
        int[] counts = s.Select(x => Regex.Matches(x, @"\[").Count).ToArray();
        float[] appear = Enumerable.Range(1, 69).Where(i => counts[i] > counts[i - 1]).Select(i => i * 0.2f).ToArray();
        Assert.True(appear.Length >= 3, string.Join(",", counts));
        Assert.Equal(2.4f, appear[2] - appear[1], 1);   // 3 x spawnMultiplier 0.8 between clusters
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
        string[] pulled = Screen.Shows(Host.Run(Screen.Start + "press Space\nclick MagnetButton\nwait 0.5\nshow\n"));
        Assert.True(Screen.Number(plain[0], @"ball \(([-\d.]+),") > 1f, plain[0]);
        Assert.Equal(0f, Screen.Number(pulled[0], @"ball \(([-\d.]+),"));
        Assert.True(Screen.Number(pulled[0], @"ball \([-\d.]+, ([-\d.]+)\)") > -3f, pulled[0]);
    }

    [Fact]
    public void SlideMovesSidewaysOnlyWithinItsRange()
    {
        string[] s = Screen.Shows(Host.Run(Screen.Start + "drag Slide 3\nshow\ndrag Slide -3\nshow\n"));
        Assert.InRange(Screen.Number(s[0], @"Slide at \(([-\d.]+),"), 1.4f, 1.76f);
        Assert.InRange(Screen.Number(s[1], @"Slide at \(([-\d.]+),"), -1.76f, -1.4f);
        Assert.Equal(-12f, Screen.Number(s[1], @"Slide at \([-\d.]+, ([-\d.]+)\)"));
    }
}
