// Stands in for the Umeng analytics Unity SDK (Umeng.Analytics, Umeng.GA): nothing is sent; each report is kept
// in Analytics.Reports and printed through Debug.Log.
using System.Collections.Generic;
using UnityEngine;

namespace Umeng
{
    public class Analytics
    {
        /// <summary>Every report made, oldest first.</summary>
        public static readonly List<string> Reports = new List<string>();

        protected static void Report(string report)
        {
            Reports.Add(report);
            Debug.Log("[Umeng] " + report);
        }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Report("start appKey=" + appKey + " channel=" + channelId);
        }

        public static void SetLogEnabled(bool value)
        {
            Report("log " + (value ? "on" : "off"));
        }

        public static void onPause() { Report("pause"); }

        public static void onResume() { Report("resume"); }

        public static void onKillProcess() { Report("kill process"); }
    }

    public class GA : Analytics
    {
        public static void StartLevel(string level) { Report("start level " + level); }

        public static void FinishLevel(string level) { Report("finish level " + level); }
    }
}
