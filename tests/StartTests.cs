using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartingARunFromTheTitleLoadsTheGameScene()
    {
        string output = Host.Run("show\nclick StartButton\nwait 3\nshow\n");
        Assert.Contains("scene: Title Screen", output);
        string game = Host.LastShow(output);
        Assert.Contains("scene: Game", game);
        Assert.Contains("TutorialText: TAP TO LAUNCH", game);
        Assert.Contains("LivesText: 3x", game);
        Assert.Contains("ScoreText: 000000000", game);
        Assert.Contains("ProgressText: 0/25", game);
        Assert.DoesNotContain("Exception", output);
    }
}
