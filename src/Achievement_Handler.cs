/*
 * Drives the end-of-game results board. Awake looks up the board's text fields by object name.
 * Start fills them with power-up totals, the high score and the best phase count from the shared
 * save XML, then sends a GamePlay event to Mixpanel and builds the credits text. ShowCredits and
 * ShowResults swap which panel is visible and record the choice in displayCredits, which
 * ToggleCredits reads to flip between them. Awake must run before Achievement_Load, because the
 * loader writes into the Text references that Awake finds.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class Achievement_Handler : MonoBehaviour
{
    [SerializeField]
    private GameObject socialMediaButtons;
    [SerializeField]
    private GameObject creditsScroll;
    [SerializeField]
    private GameObject results;
    [SerializeField]
    private GameObject menuButton;
    [SerializeField]
    private Text creditsText;
    private Text lifeUpText;
    private Text bigPaddleText;
    private Text speedDownText;
    private Text speedUpText;
    private Text fireballText;
    private Text lightningText;
    private Text displayTitle;
    private Text highScoreText;
    private Text phaseTotalText;
    /// <summary>
    /// Best phase count and high score, both read from the save XML in Achievement_Load.
    /// </summary>
    private int highPhases;
    private int highScore;
    /// <summary>
    /// Lifetime power-up counts, filled from the save XML and shown as "X" plus the count.
    /// </summary>
    public int totFireBall;
    public int totPaddleSizeUp;
    public int totBallFaster;
    public int totBallSlower;
    public int totLightning;
    public int totAddLife;
    /// <summary>
    /// True while the credits panel is shown; it starts false, so the first ToggleCredits call
    /// shows credits.
    /// </summary>
    private bool displayCredits;
    private string activeSceneName = string.Empty;

    void Awake()
    {
        // GameObject.Find returns only active objects, so each named object must be active in the
        // scene when Awake runs.
        lifeUpText = GameObject.Find("LifeUpTotal").GetComponent<Text>();
        bigPaddleText = GameObject.Find("BigPaddleTotal").GetComponent<Text>();
        speedDownText = GameObject.Find("SpeedDownTotal").GetComponent<Text>();
        speedUpText = GameObject.Find("SpeedUpTotal").GetComponent<Text>();
        fireballText = GameObject.Find("FireballTotal").GetComponent<Text>();
        lightningText = GameObject.Find("LightningTotal").GetComponent<Text>();
        displayTitle = GameObject.Find("Board Title").GetComponent<Text>();
        highScoreText = GameObject.Find("HighScoreTotal").GetComponent<Text>();
        phaseTotalText = GameObject.Find("PhasesTotal").GetComponent<Text>();
        // Replaces any Inspector value for menuButton with the scene object named MenuButton.
        menuButton = GameObject.Find("MenuButton");
        PlayerPrefs.GetInt("Highscore", 10); //Get the Highscore
        // Resets the time scale to normal, so time-driven behaviour runs even if the previous
        // scene left it at zero.
        Time.timeScale = 1f;
    }

    // Use this for initialization
    void Start()
    {
        Achievement_Load();
        //Show Title Screen Button
        menuButton.SetActive(true);
        //Make Analytic handle to place in Event/Dictionary.
        string eventPlayed = "GamePlay";
        // Score and phase count come from the game manager singleton, and HighScore comes from
        // PlayerPrefs rather than the save XML.
        Dictionary<string, object> eventInfo = new Dictionary<string, object>
        {
            {"Score",Singleton<Game_Manager_Script>.instance.totalScore},
            {"HighScore",PlayerPrefs.GetInt("Highscore")},
            {"PhaseCount",Singleton<Game_Manager_Script>.instance.phases},
            {"Platform", Application.platform},
            {"Seconds since start", Time.time}
        };
        Mixpanel.SendEvent(eventPlayed, eventInfo);
        Singleton<Game_Manager_Script>.instance.soundMngr.musicPlayer.volume = 1;
        // Runs after the event is sent, so the credits text is built only once Start reaches this
        // point.
        ReadRolesAndNamesFromSave();
    }

    void OnLevelWasLoaded()
    {
        activeSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Achievements")
        {
        }
    }

    public void GameOverLoaded()
    {
        creditsScroll.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update () {

	}

    //Load Title Screen
    public void gotoTitle()
    {
        // Build index 0 is loaded as the title screen.
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Flips between the two panels based on which one was last shown.
    /// </summary>
    public void ToggleCredits()
    {
        if (displayCredits)
        {
            ShowResults();
        }
        else
        {
            ShowCredits();
        }
    }


    /// <summary>
    /// Each node's inner text is parsed into its field; if parsing fails, TryParse leaves 0. For
    /// example, "7" in TotFireball gives totFireBall 7 and the label "X7".
    /// </summary>
    public void Achievement_Load()
    {
        //Get the Tots from the Save File.
        Int32.TryParse(Game_Assets.saveData.DocumentElement.SelectSingleNode("TotFireball").InnerXml, out totFireBall);
        fireballText.text = "X" + totFireBall;
        Int32.TryParse(Game_Assets.saveData.DocumentElement.SelectSingleNode("TotSpeedUp").InnerXml, out totBallFaster);
        speedUpText.text = "X" + totBallFaster;

        Int32.TryParse(Game_Assets.saveData.DocumentElement.SelectSingleNode("TotLightning").InnerXml, out totLightning);
        lightningText.text = "X" + totLightning;
        Int32.TryParse(Game_Assets.saveData.DocumentElement.SelectSingleNode("TotSlowDown").InnerXml, out totBallSlower);
        speedDownText.text = "X" + totBallSlower;

        Int32.TryParse(Game_Assets.saveData.DocumentElement.SelectSingleNode("TotPaddleBig").InnerXml, out totPaddleSizeUp);
        bigPaddleText.text = "X" + totPaddleSizeUp;
        Int32.TryParse(Game_Assets.saveData.DocumentElement.SelectSingleNode("TotLifeAdd").InnerXml, out totAddLife);
        lifeUpText.text = "X" + totAddLife;
        //Highscore

        Int32.TryParse(Game_Assets.saveData.DocumentElement.SelectSingleNode("HighScore").InnerXml, out highScore);
        highScoreText.text = highScore.ToString();
        //Sets the phases
        Int32.TryParse(Game_Assets.saveData.DocumentElement.SelectSingleNode("MostPhases").InnerXml, out highPhases);
        phaseTotalText.text = highPhases.ToString();
    }

    public void ShowCredits()
    {
        displayTitle.text = "CREDITS"; 
        displayCredits = true;
        socialMediaButtons.SetActive(false);
        results.gameObject.SetActive(false);
        creditsScroll.SetActive(true);
    }


    public void ShowResults()
    {
        displayTitle.text = "RESULTS";
        displayCredits = false;
        socialMediaButtons.SetActive(true);
        results.gameObject.SetActive(true);
        creditsScroll.SetActive(false);
    }

    public void ReadRolesAndNamesFromSave()
    {
        // Roles are split on '+' and names on ','. A name is read for each role, so Names must
        // hold at least as many entries as Roles.
        string[] roles = Game_Assets.saveData.DocumentElement.SelectSingleNode("Roles").InnerXml.Split('+');
        string[] personNames = Game_Assets.saveData.DocumentElement.SelectSingleNode("Names").InnerXml.Split(',');
        creditsText.text = string.Empty;
        for (int i = 0; i < roles.Length; i++)
        {
            creditsText.text += personNames[i] + "\n";
            // Uppercases the whole accumulated text after each append. For example, names "ab" and
            // roles "c" give "AB\nC\n\n".
            creditsText.text = creditsText.text.ToUpper();
            creditsText.text += roles[i] + "\n\n";
            creditsText.text = creditsText.text.ToUpper();
        }
    }

    void OnApplicationQuit()
    {
        // Writes PlayerPrefs to disk before the application exits.
        PlayerPrefs.Save();
    }
}
