using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "Game Over" (build index 2) and "Achievements" (build index 3) scenes. Their menu and replay
/// buttons on Game Over are the persistent Game_UI's MenuButton and ReplayButton
/// (Game_UI_Manager.SetGameOverUIVisible); the Records screen has its own "MenuButton".
/// </summary>
public static class OtherScenes
{
    public static void BuildGameOver()
    {
        TitleScene.MainCamera();
        GameObject board = Wire.UI(null, "Game Over Board", typeof(Canvas));
        TitleScene.Label(board, "Board Title", "RESULTS");
        GameObject results = Wire.UI(board, "Results");
        foreach (string name in new[] { "Your Score", "High Score", "Your Numeric Score", "High Numeric Score" })
        {
            TitleScene.Label(results, name, "");
        }
        GameObject credits = Wire.UI(board, "CreditsScroll");
        Text creditsText = TitleScene.Label(credits, "CreditsText", "");
        credits.SetActive(false);
        GameObject social = Social(board);

        Game_Over_Score score = board.AddComponent<Game_Over_Score>();
        Wire.Set(score, "socialMediaButtons", social);
        Wire.Set(score, "creditsScroll", credits);
        Wire.Set(score, "results", results);
        Wire.Set(score, "creditsText", creditsText);
        TitleScene.Button(board, "CreditsButton", score.ToggleCredits);
        TitleScene.Button(board, "ResetScoreButton", score.ResetScore);

        new GameObject("Leaderboard", typeof(Game_Center_Leaderboard));
    }

    public static void BuildAchievements()
    {
        TitleScene.MainCamera();
        GameObject board = Wire.UI(null, "Records Board", typeof(Canvas));
        TitleScene.Label(board, "Board Title", "RESULTS");
        GameObject results = Wire.UI(board, "Results");
        foreach (string name in new[] { "FireballTotal", "SpeedUpTotal", "LightningTotal", "SpeedDownTotal",
                                        "BigPaddleTotal", "LifeUpTotal", "HighScoreTotal", "PhasesTotal" })
        {
            TitleScene.Label(results, name, "");
        }
        GameObject credits = Wire.UI(board, "CreditsScroll");
        Text creditsText = TitleScene.Label(credits, "CreditsText", "");
        credits.SetActive(false);
        GameObject social = Social(board);

        Achievement_Handler records = board.AddComponent<Achievement_Handler>();
        Wire.Set(records, "socialMediaButtons", social);
        Wire.Set(records, "creditsScroll", credits);
        Wire.Set(records, "results", results);
        Wire.Set(records, "creditsText", creditsText);
        // Achievement_Handler.Awake finds "MenuButton" by name; it goes back to the title.
        Button menu = TitleScene.Button(board, "MenuButton", records.gotoTitle);
        Wire.Set(records, "menuButton", menu.gameObject);
        TitleScene.Button(board, "CreditsButton", records.ToggleCredits);
    }

    /// <summary>The share buttons (SocialIntegrationHandler).</summary>
    static GameObject Social(GameObject parent)
    {
        GameObject social = Wire.UI(parent, "SocialButtons");
        SocialIntegrationHandler share = social.AddComponent<SocialIntegrationHandler>();
        TitleScene.Button(social, "FacebookButton", share.OnShareFBButtonClicked);
        TitleScene.Button(social, "TwitterButton", share.OnShareToTwitter);
        return social;
    }
}
