/*
 * Holds four play counters and exposes them as a name-to-value dictionary that
 * MixpanelEventFactory.AppendDatas can merge.
 */
using UnityEngine;
using System.Collections.Generic;

    public class PlayerData : AnalyticsData
    {
        public int timesPlayed = 0;
        public int gamesPlayed = 0;
        public int tutorialsPlayed = 0;
        public float totalMinutesPlayed = 0;


        /// <summary>
        /// Builds a new dictionary on each call, boxing the ints and the float, with keys equal to
        /// the field names; another AnalyticsData using these keys would collide when merged.
        /// </summary>
        public Dictionary<string, System.Object> GenerateEventDict()
        {
            Dictionary<string, System.Object> dict = new Dictionary<string, System.Object>();
            dict.Add("timesPlayed", timesPlayed);
            dict.Add("gamesPlayed", gamesPlayed);
            dict.Add("tutorialsPlayed", tutorialsPlayed);
            dict.Add("totalMinutesPlayed", totalMinutesPlayed);
            return dict;
        }

        /// <summary>
        /// Sets all four counters back to zero.
        /// </summary>
        public void Reset()
        {
             timesPlayed = 0;
             gamesPlayed = 0;
             tutorialsPlayed = 0;
             totalMinutesPlayed = 0;
        }

     }
