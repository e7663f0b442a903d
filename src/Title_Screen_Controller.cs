/*
 * Title-screen button handlers that start the game through the game manager, overwrite the save
 * data, load scene 3, and toggle the credits panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Title_Screen_Controller : MonoBehaviour 
{
	/// <summary>
	/// Start sets this to false without hiding the board, so the board must start inactive for the
	/// first toggle to show it.
	/// </summary>
	bool showCredits;
	[SerializeField] GameObject creditsBoard;

	// Use this for initialization
	void Start () 
	{
		showCredits = false;
	}
	
	// Update is called once per frame
	void Update () 
	{

	}

	public void start()
	{
		Game_Manager_Script.instance.tapStart ();
	}

	public void Settings()
	{
		Game_Assets.overWriteSaveData ();
	}

	public void LoadRecords ()
	{
		SceneManager.LoadScene (3);
	}

	public void ToggleCredits ()
	{
		if (showCredits)
		{
			creditsBoard.SetActive (false);
			showCredits = false;
		}else 
		{
			creditsBoard.SetActive(true);
			showCredits = true;
		}
	}
}
