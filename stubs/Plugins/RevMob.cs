// Stand-in for the RevMob ads SDK: no ads, a blank rewarded video; the listener calls arrive by SendMessage on later frames, as the SDK's do.
using System.Collections.Generic;
using UnityEngine;

// The callbacks the SDK sends by name to the object given to RevMob.Start.
public interface IRevMobListener
{
    void SessionIsStarted();
    void SessionNotStarted(string message);
    void AdDidReceive(string revMobAdType);
    void AdDidFail(string revMobAdType);
    void AdDisplayed(string revMobAdType);
    void UserClickedInTheAd(string revMobAdType);
    void UserClosedTheAd(string revMobAdType);
    void VideoLoaded();
    void VideoNotCompletelyLoaded();
    void VideoStarted();
    void VideoFinished();
    void RewardedVideoLoaded();
    void RewardedVideoNotCompletelyLoaded();
    void RewardedVideoStarted();
    void RewardedVideoFinished();
    void RewardedVideoCompleted();
    void RewardedPreRollDisplayed();
}

public class RevMob
{
    // How long the blank rewarded video "plays", in unscaled seconds.
    const float VideoLength = 1f;

    readonly string listenerName;

    RevMob(string gameObjectName)
    {
        listenerName = gameObjectName;
    }

    // Opens a session; SessionIsStarted follows on a later frame.
    public static RevMob Start(Dictionary<string, string> appIds, string gameObjectName)
    {
        RevMob session = new RevMob(gameObjectName);
        session.Send("SessionIsStarted", 0f);
        return session;
    }

    // Loads a (blank) rewarded video; RewardedVideoLoaded follows on a later frame.
    public RevMobFullscreen CreateRewardedVideo()
    {
        Send("RewardedVideoLoaded", 0f);
        return new RevMobFullscreen(this);
    }

    internal void ShowVideo()
    {
        Debug.Log("RevMob: showing a rewarded video ad (blank stand-in video)");
        Send("RewardedVideoStarted", 0f);
        Send("RewardedVideoFinished", VideoLength);
        Send("RewardedVideoCompleted", VideoLength);
    }

    void Send(string message, float delay)
    {
        RevMobCallbacks.Queue(listenerName, message, delay);
    }
}

public class RevMobFullscreen
{
    readonly RevMob session;

    internal RevMobFullscreen(RevMob session)
    {
        this.session = session;
    }

    public void ShowRewardedVideo()
    {
        session.ShowVideo();
    }
}

public class RevMobBanner
{
}

public class RevMobLink
{
}

// Hidden helper that delivers the queued callbacks on later frames, in unscaled time
// (ads play on while the game is paused).
class RevMobCallbacks : MonoBehaviour
{
    struct Pending
    {
        public string target, message;
        public float queuedAt, due;
    }

    static RevMobCallbacks instance;
    readonly List<Pending> pending = new List<Pending>();

    public static void Queue(string target, string message, float delay)
    {
        if (instance == null)
        {
            GameObject go = new GameObject("RevMob callbacks (stand-in)");
            Object.DontDestroyOnLoad(go);
            instance = go.AddComponent<RevMobCallbacks>();
        }
        float now = Time.realtimeSinceStartup;
        instance.pending.Add(new Pending { target = target, message = message, queuedAt = now, due = now + delay });
    }

    void Update()
    {
        float now = Time.realtimeSinceStartup;
        // Copy first: a callback may queue more (e.g. RewardedVideoCompleted loads the next video).
        foreach (Pending p in pending.ToArray())
        {
            // Never on the frame it was queued in.
            if (now <= p.queuedAt || now < p.due)
            {
                continue;
            }
            pending.Remove(p);
            GameObject listener = GameObject.Find(p.target);
            if (listener != null)
            {
                listener.SendMessage(p.message, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
