/*
 * Wraps RevMob rewarded video ads for the game. startRevMob starts the SDK, SessionIsStarted then
 * requests a rewarded video, and DisplayAd plays that video or, when none is ready, takes a life
 * instead. RewardedVideoCompleted resumes play and requests the next video. The fullscreen field
 * is the shared state: it stays null until DownloadAdData has run, and DownloadAdData needs the
 * revmob instance created by startRevMob.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AdManager : MonoBehaviour, IRevMobListener {

    private RevMob revmob;
    private RevMobBanner banner;
    private RevMobFullscreen fullscreen;
    private RevMobLink link;

    /// <summary>
    /// Maps platform keys to the app ids passed to RevMob.Start.
    /// </summary>
    private static readonly Dictionary<string, string> REVMOB_APP_IDS = new Dictionary<string, string>
        {
            { "Android", "YOUR_ANDROID_APP_ID" },
            { "IOS", "YOUR_IOS_APP_ID" }
        };

    public void DownloadAdData()
    {
        // Replaces any previous video object, so each call prepares one new rewarded video.
        fullscreen = revmob.CreateRewardedVideo();
    }

	public void DisplayAd()
    {
        // Music is muted before showing; on the video path it stays at zero here.
        Singleton<Game_Manager_Script>.instance.soundMngr.musicPlayer.volume = 0.0f;
        Debug.Log("Show ad");
        if(fullscreen == null)
        {
            // With no video prepared, a life is taken and music is set back to the music slider's
            // value.
            Singleton<Game_Manager_Script>.instance.lives--;
            Singleton<Game_Manager_Script>.instance.soundMngr.musicPlayer.volume = Singleton<Game_Manager_Script>.instance.UI_Mngr_Script.MusicVol.GetComponent<Slider>().value;
            return;
        }
        fullscreen.ShowRewardedVideo();
    }

    public void startRevMob()
    {
        Debug.Log("Revmob started");
        // Passes the game manager object's name along with the platform id table.
        revmob = RevMob.Start(REVMOB_APP_IDS, Singleton<Game_Manager_Script>.instance.gameObject.name);
    }

    public void SessionIsStarted()
    {
        Debug.Log("GG session started");
        // Called once the session starts, so a rewarded video is requested only after the SDK is
        // up.
        DownloadAdData();
    }

    public void SessionNotStarted(string message)
    {
    }

    public void AdDidReceive(string revMobAdType)
    {
    }

    public void AdDidFail(string revMobAdType)
    {
    }

    public void AdDisplayed(string revMobAdType)
    {
    }

    public void UserClickedInTheAd(string revMobAdType)
    {
    }

    public void UserClosedTheAd(string revMobAdType)
    {
    }

    public void VideoLoaded()
    {
    }

    public void VideoNotCompletelyLoaded()
    {
    }

    public void VideoStarted()
    {
    }

    public void VideoFinished()
    {
    }

    public void RewardedVideoLoaded()
    {
    }

    public void RewardedVideoNotCompletelyLoaded()
    {
    }

    public void RewardedVideoStarted()
    {
    }

    public void RewardedVideoFinished()
    {
    }

    public void RewardedVideoCompleted()
    {
        // Requests the next rewarded video first, so a later DisplayAd has one to show.
        DownloadAdData();
        // Sets the pause overlay to fully transparent black.
        Game_Assets.PauseFade.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        Singleton<Game_Manager_Script>.instance.soundMngr.fadeOut();
        Singleton<Game_Manager_Script>.instance.soundMngr.fadeIn();
        Singleton<Game_Manager_Script>.instance.pauseflag = true;
        // Pause is called with pauseflag set to true, which takes its resume branch: the
        // countdown runs and play goes on after the ad.
        Singleton<Game_Manager_Script>.instance.Pause();
        // Turning Instructions off and on restarts the object before its Animator's Paused flag is
        // set.
        Game_Assets.Instructions.SetActive(false);
        Game_Assets.Instructions.SetActive(true);
        Game_Assets.Instructions.GetComponent<Animator>().SetBool("Paused", true);
        // Respawns the ball after the reward is granted.
        Singleton<Game_Manager_Script>.instance.ballScript.respawn();
    }

    public void RewardedPreRollDisplayed()
    {
    }
}
