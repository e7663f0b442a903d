/*
 * Sends analytics to Mixpanel from one persistent object and a set of static helpers. Awake keeps
 * the first instance alive across scene loads, destroys any later copy and sets the token. Start
 * clears super properties and, on the first launch only, records install data as an event, as
 * super properties and as set_once people fields. On every launch it sets the current version. The
 * static methods send gameplay events, edit super properties and format a time value without
 * needing an instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class MixpanelController : MonoBehaviour {
    public string versionNumber;
    public static MixpanelController instance;
	private DateTime timeGameOpened;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

        }
        else
        {
            Destroy(gameObject);
        }
        Mixpanel.Token = "YOUR_MIXPANEL_TOKEN";

    }
	// Use this for initialization
	void Start () 
	{
		Mixpanel.SuperProperties.Clear();

        // PlayerPrefs.GetInt returns 0 for a missing key, so this branch runs until the flag is
        // stored as 1; PlayerPrefs.Save below writes it out at once.
        if(PlayerPrefs.GetInt("FirstUse") == 0)
        {
            // One timestamp is reused so the event, super properties and people record all carry
            // the same install time.
            DateTime time = DateTime.UtcNow;
            PlayerPrefs.SetInt("FirstUse", 1);
            Dictionary<string, object> results = new Dictionary<string, object>();
            string category = "Fresh Install";
            results.Add("Original Version", versionNumber);
            results.Add("UTC Time of Install", time);
            results.Add("Distinct Id", Mixpanel.DistinctID);
            Mixpanel.SendEvent(category, results);

            Mixpanel.SuperProperties.Add("Install Version", versionNumber);
            Mixpanel.SuperProperties.Add("UTC Time of Install", time);
            Mixpanel.SuperProperties.Add("DistinctId", Mixpanel.DistinctID);
            
            Dictionary<string, object> people = new Dictionary<string, object>();
            people.Add("Original Version", versionNumber);
            people.Add("UTC Time of Install", time);
            people.Add("Distinct Id", Mixpanel.DistinctID);
            // set_once leaves existing people fields as they are, while the set call below
            // overwrites Current Version on each launch.
            Mixpanel.SendPeople(people, "set_once");
            PlayerPrefs.Save();
        }
        Dictionary<string, object> peeps = new Dictionary<string, object>();
        peeps.Add("Current Version", versionNumber);
        Mixpanel.SendPeople(peeps, "set");

        // If Add throws ArgumentException for a key already present, the entry is removed and
        // added again, so the value ends up as versionNumber either way.
        try
        {
            Mixpanel.SuperProperties.Add("Current Version", versionNumber);
        }
        catch(ArgumentException)
        {
            Mixpanel.SuperProperties.Remove("Current Version");
            Mixpanel.SuperProperties.Add("Current Version", versionNumber);
        }
		
	}

    public static void GamePlay(bool isReplay)
    {
        string category = "Game Play";
        Dictionary<string, object> results = new Dictionary<string, object>();
        results.Add("Replay", isReplay);
        Mixpanel.SendEvent(category, results);
    }

    static void FirstUse(string date, string distinct_id)
    {
        Dictionary<string, object> firstUse = new Dictionary<string, object>();
        firstUse.Add("First Use", date);
        firstUse.Add("distinct_id", distinct_id);
        Mixpanel.SendPeople(firstUse, "set_once");
    }

    public static void AddSuperProperties(string propertyName , string propertyValue)
    {
        Mixpanel.SuperProperties.Add(propertyName, propertyValue);
    }

    public static void RemoveSuperProperties(string property)
    {
        Mixpanel.SuperProperties.Remove(property);
    }

	/// <summary>
	/// Only the Minutes, Seconds and Milliseconds parts are shown, so hours are dropped and
	/// milliseconds can take three digits; 75.25 seconds gives 01:15:250.
	/// </summary>
	public static string ConvertFloatToTimeString(float _time)
	{
		TimeSpan t = TimeSpan.FromSeconds(_time);
		return string.Format("{0:D2}:{1:D2}:{2:D2}", t.Minutes, t.Seconds, t.Milliseconds);
	}

}
