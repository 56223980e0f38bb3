/*
 * Drives the game through its services bridge and checks the results in the log, the analytics
 * hits and the saved prefs. Covers kill achievements, remote score reconciliation, leaderboard
 * sign-in, ads pausing time and sound, install and screen analytics, the quit dialog, application
 * pause, and mute surviving an ad. Most tests call Launch or FinishTutorial before acting.
 * Start(true) restarts the game between phases of a test.
 */
using System.Linq;
using Game;
using Game.Managers;
using Game.UI;
using LabCave;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ServicesTests : GameTest
    {
        /// <summary>
        /// Leaderboard id that the leaderboard log lines are expected to contain.
        /// </summary>
        const string Board = "ANDROID_LEADERBOARD_ID_PLACEHOLDER";

        [Fact]
        public void KillMilestonesUnlockAchievementsAndTheRemoteScoreIsReconciled()
        {
            FinishTutorial();
            Launch();
            HoldWaves();
            EnterGame();
            // Seeding 15 kills means the single grenade kill below brings the count to 16. The
            // asserts expect the infantry achievement at 16 but not captain, and 16 saved as
            // MaxNumberEnemies.
            LevelManager.Instance.NumberNormalEnemiesEliminated = 15;
            Enemy("EnemyNormal", 0, 20);
            Tap("HUDScreenController/_grenades");
            Assert.True(Logged("Game services: achievement unlocked achievement_infantry"));
            Assert.False(Logged("achievement_captain"));
            Assert.Equal(16, PlayerPrefs.GetInt("MaxNumberEnemies"));

            // Reconciling runs both ways. A remote 500 above the local score is pulled into
            // HighScore and the Score pref. A local 900 above the remote 500 is reported up
            // instead.
            Bridge.reportScore(500, Board);
            NativeManager.Instance.InitGameCenter();
            Wait(0.1f);
            Assert.Equal(500, LevelManager.Instance.HighScore);
            Assert.Equal(500, PlayerPrefs.GetInt("Score"));

            LevelManager.Instance.HighScore = 900;
            NativeManager.Instance.InitGameCenter();
            Wait(0.1f);
            Assert.True(Logged("Game services: score 900 reported"));
        }

        [Fact]
        public void AfterThreeFailedSignInsTheLeaderboardAsksAndSignsInOnYes()
        {
            // With three failed attempts stored, start-up must not try to sign in, so the count
            // stays at 3 and the player stays signed out until the leaderboard asks.
            PlayerPrefs.SetInt("ConnectionAttemps", 3);
            PlayerPrefs.Save();
            Start(true);
            Launch();
            Assert.False(Bridge.IsPlayerConnected);
            Assert.Equal(3, PlayerPrefs.GetInt("ConnectionAttemps"));

            Tap("Store1ScreenController/_settings");
            Tap("SettingsScreenController/_leaderboard");
            Assert.True(Logged("Dialog: Leaderboard"));
            // Answer returns true when a dialog was open to answer. Declining must leave the
            // player signed out.
            Assert.True(Dialog.Answer(false));
            Wait(0.1f);
            Assert.False(Bridge.IsPlayerConnected);

            Tap("SettingsScreenController/_leaderboard");
            Assert.True(Dialog.Answer(true));
            Wait(0.1f);
            Assert.True(Bridge.IsPlayerConnected);
            Assert.True(Logged("Game services: leaderboard " + Board));
        }

        [Fact]
        public void AdsFreezeTimeAndSoundWhileShowingAndReportFailures()
        {
            // Once the tutorial is done, the score-menu interstitial appears after about a second.
            // While it shows, time scale is 0 and the audio listener is paused.
            FinishTutorial();
            Wait(1.1f);
            Assert.True(Logged("Ads: showing interstitial scoremenu"));
            Assert.Equal(0f, Time.timeScale);
            Assert.True(AudioListener.pause);
            AdsManager.Instance.ShowShopVideo();
            Wait(2);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(AudioListener.pause);
            // The shop video requested while the interstitial is up is expected not to play. Only
            // the interstitial's show event is tracked.
            Assert.False(Logged("rewarded video store"));
            Assert.True(Hit("event Ads/Show Video/scoremenu"));

            // With NoAds set, neither interstitial request shows anything, so the count stays at
            // the one from before.
            PlayerPrefs.SetInt("NoAds", 1);
            AdsManager.Instance.ShowInitialVideo();
            AdsManager.Instance.ShowMainMenuVideo();
            Wait(0.1f);
            Assert.Equal(1, Count("Ads: showing interstitial"));

            Start(true);
            // With ad fetches failing, the video tap shows a message, leaves time running and
            // grants nothing.
            Bridge.FailAdFetchesForTest();
            Launch();
            Tap("Store1ScreenController/_buyAdWeapon");
            Wait(0.1f);
            Assert.True(Logged("Message: Video not available"));
            Assert.Equal(1f, Time.timeScale);
            Assert.False(ShopManager.Instance.CheckBought(ItemType.WEAPON, ItemUnlockType.AD, false));
        }

        [Fact]
        public void AnalyticsSendsTheInstallOnceAndScreenGameAndAdEvents()
        {
            Launch();
            // The install event is counted, not just found, so that a second send on first launch
            // would fail the test.
            Assert.Equal(1, Analytics.AnalyticsTracker.Hits.Count(h => h == "event Install/-/-"));
            EnterGame();
            Assert.True(Hit("screen Store2ScreenController"));
            Assert.True(Hit("screen GameplayScreenController"));
            Assert.True(Hit("screen HUDScreenController"));

            Start(true);
            Launch();
            // The restarted launch must not send the install event again, but it still sends the
            // load-screen start event.
            Assert.False(Hit("event Install/-/-"));
            Assert.True(Hit("event LoadScreen/Start/Start"));
        }

        [Fact]
        public void EscapeAsksBeforeQuitting()
        {
            Host.RaiseKey(KeyCode.Escape);
            // Two steps let the key press open the quit dialog. Quit is requested only after a
            // yes.
            Host.Step(2);
            Assert.True(Logged("Dialog: Quit"));
            Dialog.Answer(false);
            Host.Step();
            Assert.False(Host.QuitRequested);
            Host.RaiseKey(KeyCode.Escape);
            Host.Step(2);
            Dialog.Answer(true);
            Assert.True(Host.QuitRequested);
        }

        [Fact]
        public void ApplicationPauseFreezesTimeUntilResumed()
        {
            Host.Pause(true);
            Assert.Equal(0f, Time.timeScale);
            Host.Pause(false);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void MutedSoundStaysMutedThroughAnAd()
        {
            Launch();
            Tap("Store1ScreenController/_settings");
            Tap("SettingsScreenController/_sound");
            Assert.False(AudioManager.Instance.IsSoundSettings);
            AdsManager.Instance.ShowShopVideo();
            // The ad finishing must not unpause the listener while sound is muted in settings.
            // Only the sound toggle unpauses it.
            Wait(3);
            Assert.True(AudioListener.pause);
            Tap("SettingsScreenController/_sound");
            Assert.False(AudioListener.pause);
        }
    }
}
