using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Signs in to the platform social service and sends the current progress value as the score.
/// </summary>
public class Game_Center_Leaderboard : MonoBehaviour {
	 
	// Use this for initialization
    void Start()
    {
        Social.localUser.Authenticate(success =>
        {
            if (success)
            {
                Debug.Log("==iOS GC authenticate OK");
            }
            else
            {
                Debug.Log("==iOS GC authenticate Failed");
            }
            // Called once sign-in has finished, so the score is sent when it succeeded.
            GameOver();
        });
    }

    // Update is called once per frame
    void Update()
    {

    }

    void GameOver()
	{
		string iOS_LeaderboardID = "com.me.myself.Leaderboard";
		if( Social.localUser.authenticated )
		{
			// Sends progress, not numericScore, to the leaderboard.
			Social.ReportScore(Singleton<Game_Manager_Script>.instance.progress, iOS_LeaderboardID, success => {
				if( success )
				{
                        Debug.Log("==iOS GC report score ok: "+Singleton<Game_Manager_Script>.instance.progress+"\n");
				}
				else
				{
                        Debug.Log("==iOS GC report score Failed: "+iOS_LeaderboardID+"\n");
				}       
			});
		}
		else
		{
            Debug.Log("==iOS GC can't report score, not authenticated\n");
		}
		
	}
}
