/*
 * Shows the end-of-game results and keeps lifetime records in the shared XML save data. On Start
 * it compares this run's phase count and numeric score from the game manager singleton against the
 * stored bests, writing and saving any new record. It then adds this run's power-up counts to the
 * stored totals and saves again. Next it sends an analytics event, sets the music volume and
 * builds the credits text from the save. Button handlers switch the panel between results and
 * credits, and ResetScore clears the run's counters before reloading the Game Over scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class Game_Over_Score : MonoBehaviour{

	/// <summary>
	/// Set in the Inspector; ShowCredits and ShowResults turn these panels on and off opposite each
	/// other.
	/// </summary>
	[SerializeField] private GameObject socialMediaButtons;
	[SerializeField] private GameObject creditsScroll;
	[SerializeField] private GameObject results;
	[SerializeField] private Text creditsText;

	private Text scoreText;
	private Text highScoreText;
	private Text displayTitle;
	private Text numericScoreText;
	private Text numericHighScoreText;

	private int highPhases;
	private int highScore;

	/// <summary>
	/// Overwritten in newScore with the stored lifetime totals before this run's counts are added
	/// to them.
	/// </summary>
	public int totFireBall;
	public int totPaddleSizeUp;
	public int totBallFaster;
	public int totBallSlower;
	public int totLightning;
	public int totAddLife;

	/// <summary>
	/// False at start, so the first ToggleCredits call shows the credits.
	/// </summary>
	private bool displayCredits;

	private string activeSceneName = string.Empty;

	void Awake () {
		// GameObject.Find only matches active objects by exact name, so each of these labels must
		// exist and be active when Awake runs, or GetComponent is called on null and throws.
		scoreText = GameObject.Find("Your Score").GetComponent<Text>();
		highScoreText = GameObject.Find("High Score").GetComponent<Text>();
		displayTitle = GameObject.Find("Board Title").GetComponent<Text>();
		numericScoreText = GameObject.Find("Your Numeric Score").GetComponent<Text>();
		numericHighScoreText = GameObject.Find("High Numeric Score").GetComponent<Text>();
		PlayerPrefs.GetInt("Highscore" , 10);
		// Sets normal time speed, so anything scaled by Time.timeScale runs at full rate in this
		// scene.
		Time.timeScale = 1;
	}
	void Start () {
		// Runs before the event is built, so the XML records are already updated and saved; the
		// event's HighScore comes from PlayerPrefs, not from the XML node.
		newScore();
        string EventName = "GamePlay";
        Dictionary<string, object> eventValue = new Dictionary<string, object>(){
													{     "Score", Singleton<Game_Manager_Script>.instance.totalScore      },
													{ "HighScore", PlayerPrefs.GetInt("Highscore")                         },
													{"PhaseCount", Singleton<Game_Manager_Script>.instance.phases          },
													{   "Platform", Application.platform									 },
													{"Seconds since start", Time.time										}
													};
        Mixpanel.SendEvent(EventName, eventValue);

		Singleton<Game_Manager_Script>.instance.soundMngr.musicPlayer.volume = 1f;
		ReadRolesAndNamesFromSave();
    }

	void OnLevelWasLoaded() {
		activeSceneName = SceneManager.GetActiveScene().name;

		if(SceneManager.GetActiveScene().name == "Game Over") {
			GameOverLoaded();
		}
    }

	public void GameOverLoaded () {
		creditsScroll.gameObject.SetActive(false);
	}

	void Update () {
	}	

	void newScore () {
		// TryParse leaves highPhases at 0 if the node text is not an integer, so any positive
		// phase count then counts as a record.
		int.TryParse(Game_Assets.saveData.DocumentElement.SelectSingleNode("MostPhases").InnerXml, out highPhases);

		// Strictly greater, so a tie keeps the stored value and skips the save. Example: stored
		// "5" and phases 7 writes "7", saves, and both labels read "7 PHASES".
		if(Singleton<Game_Manager_Script>.instance.phases > highPhases) {
			Game_Assets.saveData.DocumentElement.SelectSingleNode("MostPhases").InnerXml = Singleton<Game_Manager_Script>.instance.phases.ToString();
			Game_Assets.saveDataToFile();
			highScoreText.text = Singleton<Game_Manager_Script>.instance.phases.ToString() + " PHASES";
			scoreText.text = Singleton<Game_Manager_Script>.instance.phases.ToString() + " PHASES";
        }
        else {
			highScoreText.text = highPhases.ToString() + " PHASES";
			scoreText.text = Singleton<Game_Manager_Script>.instance.phases.ToString() + " PHASES";
		}

		//HIGH SCORE
		int.TryParse(Game_Assets.saveData.DocumentElement.SelectSingleNode("HighScore").InnerXml, out highScore);

		// Same record rule as for phases, comparing numericScore against the HighScore node.
		if(Singleton<Game_Manager_Script>.instance.numericScore > highScore) {
			Game_Assets.saveData.DocumentElement.SelectSingleNode("HighScore").InnerXml = Singleton<Game_Manager_Script>.instance.numericScore.ToString();
			Game_Assets.saveDataToFile();
			numericHighScoreText.text = Singleton<Game_Manager_Script>.instance.numericScore.ToString();
			numericScoreText.text = Singleton<Game_Manager_Script>.instance.numericScore.ToString();
		}
		else {
			numericHighScoreText.text = highScore.ToString();
			numericScoreText.text = Singleton<Game_Manager_Script>.instance.numericScore.ToString();
		}
		// Reads the six lifetime power-up totals; text that does not parse reads as 0.
		int.TryParse(Game_Assets.saveData.DocumentElement.SelectSingleNode("TotFireball").InnerXml, out totFireBall);
		int.TryParse(Game_Assets.saveData.DocumentElement.SelectSingleNode("TotSpeedUp").InnerXml, out totBallFaster);
		int.TryParse(Game_Assets.saveData.DocumentElement.SelectSingleNode("TotLightning").InnerXml, out totLightning);
		int.TryParse(Game_Assets.saveData.DocumentElement.SelectSingleNode("TotSlowDown").InnerXml, out totBallSlower);
		int.TryParse(Game_Assets.saveData.DocumentElement.SelectSingleNode("TotPaddleBig").InnerXml, out totPaddleSizeUp);
		int.TryParse(Game_Assets.saveData.DocumentElement.SelectSingleNode("TotLifeAdd").InnerXml, out totAddLife);

		// Each total grows by this run's count, e.g. stored TotFireball "3" plus gameFireBall 2
		// becomes "5"; the single save at the end writes all six.
		Game_Assets.saveData.DocumentElement.SelectSingleNode("TotFireball").InnerXml = (totFireBall + Singleton<Game_Manager_Script>.instance.gameFireBall).ToString();
		Game_Assets.saveData.DocumentElement.SelectSingleNode("TotSpeedUp").InnerXml = (totBallFaster + Singleton<Game_Manager_Script>.instance.gameBallFaster).ToString();
		Game_Assets.saveData.DocumentElement.SelectSingleNode("TotLightning").InnerXml = (totLightning + Singleton<Game_Manager_Script>.instance.gameLightning).ToString();
		Game_Assets.saveData.DocumentElement.SelectSingleNode("TotSlowDown").InnerXml = (totBallSlower + Singleton<Game_Manager_Script>.instance.gameBallSlower).ToString();
		Game_Assets.saveData.DocumentElement.SelectSingleNode("TotPaddleBig").InnerXml = (totPaddleSizeUp + Singleton<Game_Manager_Script>.instance.gamePaddleSizeUp).ToString();
		Game_Assets.saveData.DocumentElement.SelectSingleNode("TotLifeAdd").InnerXml = (totAddLife + Singleton<Game_Manager_Script>.instance.gameAddLife).ToString();
		Game_Assets.saveDataToFile();
	}

	public void ToggleCredits() {
		if(displayCredits) {
			ShowResults();
		}
		else {
			ShowCredits();
		}
	}

	public void ShowCredits() {
		displayTitle.text = "CREDITS";
		displayCredits = true;
		socialMediaButtons.SetActive(false);
		results.gameObject.SetActive(false);
		creditsScroll.SetActive(true);
	}

	public void ShowResults() {
		displayTitle.text = "RESULTS";
		displayCredits = false;
		socialMediaButtons.SetActive(true);
		results.gameObject.SetActive(true);
		creditsScroll.SetActive(false);
	}

	public void ResetScore() {
		// Zeroes the PlayerPrefs high score and the run's score fields; the MostPhases and
		// HighScore XML records are not touched here.
		PlayerPrefs.SetInt("Highscore", 0);
		Singleton<Game_Manager_Script>.instance.progress = 0;
		Singleton<Game_Manager_Script>.instance.numericScore = 0;
		Singleton<Game_Manager_Script>.instance.displayNumericScore = 0;
		// This game's power-ups are already in the totals, so Start must not add them again.
		Singleton<Game_Manager_Script>.instance.gameAddLife = 0;
		Singleton<Game_Manager_Script>.instance.gameBallFaster = 0;
		Singleton<Game_Manager_Script>.instance.gameBallSlower = 0;
		Singleton<Game_Manager_Script>.instance.gameFireBall = 0;
		Singleton<Game_Manager_Script>.instance.gameLightning = 0;
		Singleton<Game_Manager_Script>.instance.gamePaddleSizeUp = 0;
		// Reloads the Game Over scene only after the counters are cleared, so code that reads them
		// on load sees zeros.
		SceneManager.LoadScene("Game Over");
	}

	public void ReadRolesAndNamesFromSave() {		
		// Roles are split on '+' and names on ','. The loop runs once per role and reads names at
		// the same index, so Names needs at least as many entries as Roles. Example: Roles
		// "Art+Code" and Names "a,b" give "A\nART\n\nB\nCODE\n\n".
		string[] rolesToAdd = Game_Assets.saveData.DocumentElement.SelectSingleNode("Roles").InnerXml.Split('+');
		string[] namesToAdd = Game_Assets.saveData.DocumentElement.SelectSingleNode("Names").InnerXml.Split(',');
		creditsText.text = string.Empty;
		for (int i = 0; i < rolesToAdd.Length; i++) {
			creditsText.text+= namesToAdd[i] + "\n";
			// Upper-casing the whole text after each addition leaves every name and role in
			// capitals.
			creditsText.text = creditsText.text.ToUpper();
			creditsText.text+= rolesToAdd[i] + "\n\n";
			creditsText.text = creditsText.text.ToUpper();
		}
	}

	void OnApplicationQuit() {
		// Writes pending PlayerPrefs changes, such as the high score reset, to disk on quit.
		PlayerPrefs.Save();
	}
	
}
