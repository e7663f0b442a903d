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
        Game_Over_Score score = Board<Game_Over_Score>("Game Over Board", "Your Score", "High Score", "Your Numeric Score", "High Numeric Score");
        TitleScene.Button(score.gameObject, "CreditsButton", score.ToggleCredits);
        TitleScene.Button(score.gameObject, "ResetScoreButton", score.ResetScore);

        new GameObject("Leaderboard", typeof(Game_Center_Leaderboard));
    }

    public static void BuildAchievements()
    {
        Achievement_Handler records = Board<Achievement_Handler>("Records Board", "FireballTotal", "SpeedUpTotal", "LightningTotal", "SpeedDownTotal",
                                                                 "BigPaddleTotal", "LifeUpTotal", "HighScoreTotal", "PhasesTotal");
        // Achievement_Handler.Awake finds "MenuButton" by name; it goes back to the title.
        Button menu = TitleScene.Button(records.gameObject, "MenuButton", records.gotoTitle);
        Wire.Set(records, "menuButton", menu.gameObject);
        TitleScene.Button(records.gameObject, "CreditsButton", records.ToggleCredits);
    }

    /// <summary>
    /// A results board with the camera: its title, the named result texts, the hidden credits
    /// scroll and the share buttons, wired into the board script's fields of those names.
    /// </summary>
    static T Board<T>(string name, params string[] texts) where T : MonoBehaviour
    {
        TitleScene.MainCamera();
        GameObject board = Wire.UI(null, name, typeof(Canvas));
        TitleScene.Label(board, "Board Title", "RESULTS");
        GameObject results = Wire.UI(board, "Results");
        foreach (string text in texts)
        {
            TitleScene.Label(results, text, "");
        }
        GameObject credits = Wire.UI(board, "CreditsScroll");
        Text creditsText = TitleScene.Label(credits, "CreditsText", "");
        credits.SetActive(false);
        GameObject social = Social(board);

        T script = board.AddComponent<T>();
        Wire.Set(script, "socialMediaButtons", social);
        Wire.Set(script, "creditsScroll", credits);
        Wire.Set(script, "results", results);
        Wire.Set(script, "creditsText", creditsText);
        return script;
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
