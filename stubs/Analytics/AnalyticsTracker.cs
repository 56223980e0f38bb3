// Stand-in for the Google Analytics tracker: records each hit and prints it.
using System.Collections.Generic;
using UnityEngine;

namespace Analytics
{
    public class AnalyticsTracker
    {
        /// <summary>Every hit sent this run, e.g. "event Game/Level1/Start" or "screen Store1ScreenController".</summary>
        public static readonly List<string> Hits = new List<string>();

        readonly string _trackingId;

        public AnalyticsTracker(string trackingId) { _trackingId = trackingId; }

        public void LogEvent(string category, string action, string label) { Send("event " + category + "/" + action + "/" + label); }
        public void LogScreen(string screen) { Send("screen " + screen); }

        void Send(string hit)
        {
            Hits.Add(hit);
            Host.Print("Analytics " + _trackingId + ": " + hit);
        }
    }
}
