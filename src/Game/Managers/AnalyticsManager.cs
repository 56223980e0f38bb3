/*
 * Records an install event the first time the game runs and forwards gameplay, ad and screen
 * events to a tracker built from BasicInfo.GATracking. Each event is sent as a category, action
 * and label triple. Real-money purchases go to Bridge instead of the tracker. The install time is
 * kept in PlayerPrefs so that later runs read it back and send no install event.
 */
using Game.Utils;
using LabCave;
using System;
using UnityEngine;

namespace Game.Managers
{
    public class AnalyticsManager : Singleton<AnalyticsManager>
    {

        DateTime _dateInstall;
        Analytics.AnalyticsTracker _tracker = new Analytics.AnalyticsTracker(BasicInfo.GATracking);

        private void Start()
        {
            // An empty result means the key has never been written, so this is treated as the
            // first run.
            string dateInstall = PlayerPrefs.GetString("dateInstallEvent", string.Empty);

            if (string.IsNullOrEmpty(dateInstall))
            {
                _dateInstall = DateTime.Now;
                LogEventGoogleAnalytics("Install", "-", "-");
                // The install event is logged first and the marker is then saved, so later runs
                // take the else branch and send no further install event.
                PlayerPrefs.SetString("dateInstallEvent", _dateInstall.ToString());
                PlayerPrefs.Save();
            }
            else
            {
                DateTime.TryParse(dateInstall, out _dateInstall);
            }
        }

        public void SendEventLoadScreen()
        {
            LogEventGoogleAnalytics("LoadScreen", "Start", "Start");
        }

        public void SendEventStartGame(int wave)
        {
            // Pairs with SendEventEndGame: both use the action "Level" plus the wave number, for
            // example "Level2", and differ only in the Start or End label.
            LogEventGoogleAnalytics("Game", "Level" + wave.ToString(), "Start");

        }

        public void SendEventEndGame(int wave)
        {
            LogEventGoogleAnalytics("Game", "Level" + wave.ToString(), "End");
        }

        public void SendEventDead(int wave, int type, int numberEnemiesEliminatedType1, int numberEnemiesEliminatedType2, int numberEnemiesEliminatedType3, int numberShots, int numberGrenadesThrown)
        {
            // For wave 3, type 0, kills 4, 1 and 0, 20 shots and 2 grenades, this sends category
            // "Dead3_1", action "4_1_0" and label "20_2"; the type is shifted to count from one.
            LogEventGoogleAnalytics("Dead" + wave.ToString() + "_" + (type + 1).ToString(), numberEnemiesEliminatedType1.ToString() + "_" + numberEnemiesEliminatedType2.ToString() + "_" + numberEnemiesEliminatedType3.ToString(), numberShots.ToString() + "_" + numberGrenadesThrown.ToString());
        }

        public void SendEventAd(string format, string placement)
        {
            LogEventGoogleAnalytics("Ads", "Show " + format, placement);
        }

        public void SendEventRealMoneyPurchase(string productId, int quantity, string affiliation, double price, string currencyCode)
        {
            // This path bypasses _tracker and passes null as the final argument.
            Bridge.logRealMoneyPurchase(productId, quantity, affiliation, price, currencyCode, null);
        }

        public void SendScreen(string screen)
        {
            LogScreenGoogleAnalytics(screen);
        }

        void LogEventGoogleAnalytics(string category, string action, string label)
        {
            _tracker.LogEvent(category, action, label);
        }

        private void LogScreenGoogleAnalytics(string screen)
        {
            _tracker.LogScreen(screen);
        }

        private string _Ftue
        {
            get
            {
                return (DateTime.Now - _dateInstall).TotalSeconds < 600 ? "_ftue" : string.Empty; // 10 min
            }
        }

    }
}
