// Stand-in for the Mixpanel analytics client: builds the records the client would send and appends them as JSON lines to persistentDataPath/mixpanel.jsonl (no network).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class Mixpanel
{
    const string DistinctIdKey = "Mixpanel.DistinctID";

    // The project token sent with every record.
    public static string Token;

    // Properties added to every event.
    public static Dictionary<string, object> SuperProperties = new Dictionary<string, object>();

    // This install's id: made once and kept in PlayerPrefs.
    public static string DistinctID
    {
        get
        {
            string id = PlayerPrefs.GetString(DistinctIdKey, "");
            if (string.IsNullOrEmpty(id))
            {
                id = Guid.NewGuid().ToString();
                PlayerPrefs.SetString(DistinctIdKey, id);
                PlayerPrefs.Save();
            }
            return id;
        }
    }

    public static void SendEvent(string eventName, Dictionary<string, object> properties)
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        foreach (KeyValuePair<string, object> p in SuperProperties)
        {
            props[p.Key] = Plain(p.Value);
        }
        if (properties != null)
        {
            foreach (KeyValuePair<string, object> p in properties)
            {
                props[p.Key] = Plain(p.Value);
            }
        }
        props["token"] = Token;
        props["distinct_id"] = DistinctID;
        props["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        Dictionary<string, object> record = new Dictionary<string, object>();
        record["event"] = eventName;
        record["properties"] = props;
        Write(record, "event \"" + eventName + "\"");
    }

    // operation is the people update, e.g. "set" or "set_once".
    public static void SendPeople(Dictionary<string, object> properties, string operation)
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        if (properties != null)
        {
            foreach (KeyValuePair<string, object> p in properties)
            {
                props[p.Key] = Plain(p.Value);
            }
        }
        Dictionary<string, object> record = new Dictionary<string, object>();
        record["$token"] = Token;
        record["$distinct_id"] = DistinctID;
        record["$time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        record["$" + operation] = props;
        Write(record, "people \"" + operation + "\"");
    }

    // One JSON line per record, appended to the file instead of sent to the server.
    static void Write(Dictionary<string, object> record, string what)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        string path = Path.Combine(Application.persistentDataPath, "mixpanel.jsonl");
        File.AppendAllText(path, JsonSerializer.Serialize(record) + "\n");
        Debug.Log("Mixpanel " + what + " written");
    }

    // Values as JSON can hold them: numbers, booleans and strings stay, the rest (dates, enums) become strings.
    static object Plain(object value)
    {
        if ((value is float && !float.IsFinite((float)value)) || (value is double && !double.IsFinite((double)value)))
        {
            return value.ToString();
        }
        if (value == null || value is string || value is bool || value is int || value is long
            || value is float || value is double || value is decimal || value is short || value is byte)
        {
            return value;
        }
        if (value is DateTime)
        {
            return ((DateTime)value).ToString("o");
        }
        return value.ToString();
    }
}
