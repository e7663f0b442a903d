/*
 * Merges the event dictionaries of several AnalyticsData objects into a single dictionary.
 */
using UnityEngine;
using System.Collections.Generic;


    class MixpanelEventFactory
    {
        public static Dictionary<string, System.Object> AppendDatas(AnalyticsData[] datas)
        {
            Dictionary<string, System.Object> dict = new Dictionary<string, System.Object>();

            foreach (AnalyticsData data in datas)
            {
                Dictionary<string, System.Object> tempDict = data.GenerateEventDict();
                foreach (KeyValuePair<string, System.Object> pair in tempDict)
                {
                    // Add throws ArgumentException when two entries produce the same key, so keys
                    // must be unique across the whole array.
                    dict.Add(pair.Key, pair.Value);
                }
            }
            return dict;
        }
    }
