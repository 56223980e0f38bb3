/*
 * Drives ads through the native bridge: Awake starts it with automatic fetching off and hooks two
 * listeners, FetchAds requests the four tagged placements, and each Show method stores a one-shot
 * callback and asks the bridge to show its tag. The bridge then calls the interstitial or
 * incentivized listener with a state string and a tag. The listener pauses or resumes audio and
 * Time.timeScale, passes true or false to the callback stored for that tag, and clears it. The
 * shared _showingAd flag turns every Show request into a no-op while an ad is on screen, so only
 * one ad runs at a time.
 */
using Game.Utils;
using UnityEngine;

namespace Game.Managers
{
    public class AdsManager : Singleton<AdsManager>
    {
        /// <summary>
        /// Pending callback for the initial placement's fetch; it fires once on either "available"
        /// or "fetch_failed" for that tag and is then cleared, so it signals that the fetch ended,
        /// not that it succeeded.
        /// </summary>
        private System.Action _fetchInitialVideoResultAction;
        /// <summary>
        /// One pending callback per placement, set by its Show method and invoked once with true
        /// (watched) or false (failed or not finished), then reset to null so a later event cannot
        /// fire it twice.
        /// </summary>
        private System.Action<bool> _initialVideoResultAction;
        private System.Action<bool> _shopVideoResultAction;
        private System.Action<bool> _mainMenuResultAction;
        private System.Action<bool> _tryAgainResultAction;

        /// <summary>
        /// Set on "show" and cleared on hide, failure or a reward result; while true each Show
        /// method returns without requesting an ad or storing its callback.
        /// </summary>
        private bool _showingAd = false;

        /// <summary>
        /// Placement tags sent to the bridge and matched against the listeners' tag argument to
        /// route each result to the right callback.
        /// </summary>
        private const string TAG_INITIAL = "scoremenu";
        private const string TAG_SHOP = "store";
        private const string TAG_MAIN_MENU = "mainmenu";
        private const string TAG_TRY_AGAIN = "continueforfree";

        private void Awake()
        {
            base.Awake();

            // Automatic fetching is disabled here, so no placement is ready until FetchAds has
            // been called.
            LabCave.Bridge.startHeyzapAds("YOUR_HEYZAP_PUBLISHER_ID", "FLAG_DISABLE_AUTOMATIC_FETCHING");
            LabCave.Bridge.setDisplayListenerHeyzapAds("InterstitialAdDisplayListener");
            LabCave.Bridge.setDisplayListenerHeyzapAds("IncentivizedAdDisplayListener");

            // Both delegates route every bridge display event into the two listener methods below.
            LabCave.Bridge.InterstitialAdDisplayListenerDelegate += InterstitialAdDisplayListener;
            LabCave.Bridge.IncentivizedAdDisplayListenerDelegate += IncentivizedAdDisplayListener;
        }

        // =============================================================================
        // EVENTS
        // =============================================================================

        public void FetchAds()
        {
            FetchAds(null);
        }

        /// <summary>
        /// Requests both interstitial and both incentivized placements; a second call overwrites a
        /// still-pending successAction, which then never runs.
        /// </summary>
        public void FetchAds(System.Action successAction)
        {
            Debug.Log("FetchAds");
            LabCave.Bridge.fetchHZInterstitialAd(TAG_INITIAL);
            LabCave.Bridge.fetchHZInterstitialAd(TAG_MAIN_MENU);
            LabCave.Bridge.fetchHZIncentivizedAd(TAG_SHOP);
            LabCave.Bridge.fetchHZIncentivizedAd(TAG_TRY_AGAIN);

            _fetchInitialVideoResultAction = successAction;
        }

        public void ShowMediationSuite()
        {
            LabCave.Bridge.showMediationTestSuiteHeyzapAds();
        }

        public void ShowInitialVideo()
        {
            ShowInitialVideo(null);
        }

        public void ShowInitialVideo(System.Action<bool> successAction)
        {
            Debug.Log("ShowInitialVideo");

            // Skipped while an ad shows, before the tutorial is done, or when NoAds is set; in
            // those cases successAction is dropped without ever being called.
            if (!_showingAd && TutorialManager.Instance.IsTutorialDone && !ShopManager.Instance.NoAds)
            {
                _initialVideoResultAction = successAction;
                LabCave.Bridge.showHZInterstitialAd(TAG_INITIAL);
            }
        }

        public void ShowShopVideo(System.Action<bool> successAction = null)
        {
            // Only _showingAd gates the shop video; tutorial state and NoAds are not checked.
            if (!_showingAd)
            {
                _shopVideoResultAction = successAction;
                LabCave.Bridge.showHZIncentivizedAd(TAG_SHOP);
            }
        }

        public void ShowTryAgainVideo(System.Action<bool> successAction = null)
        {
            // Requires LevelManager.Instance.IsGameEven but, being a rewarded placement, ignores
            // NoAds.
            if (!_showingAd && LevelManager.Instance.IsGameEven)
            {
                _tryAgainResultAction = successAction;
                LabCave.Bridge.showHZIncentivizedAd(TAG_TRY_AGAIN);
            }
        }

        public void ShowMainMenuVideo(System.Action<bool> successAction = null)
        {
            // Needs IsGameEven true and NoAds unset, the same purchase check as the initial
            // interstitial.
            if (!_showingAd && LevelManager.Instance.IsGameEven && !ShopManager.Instance.NoAds)
            {
                _mainMenuResultAction = successAction;
                LabCave.Bridge.showHZInterstitialAd(TAG_MAIN_MENU);
            }
        }





        // =============================================================================
        // AD LISTENERS
        // =============================================================================

        private void InterstitialAdDisplayListener(string state, string tag)
        {
            Debug.Log("InterstitialAdDisplayListener - " + state + " - " + tag);

            // States arrive as strings from the bridge; a state matching no branch is ignored.
            if (state.Equals("show"))
            {
                _showingAd = true;
                PauseAllSounds();
                // A timeScale of 0 freezes scaled-time gameplay while the ad covers the screen;
                // every closing branch sets it back to 1, not to any earlier value.
                Time.timeScale = 0;
            }
            else if (state.Equals("hide"))
            {
                _showingAd = false;
                UnpauseAllSounds();

                // For interstitials, closing the ad counts as success: the callback gets true and
                // an analytics event is sent for that tag, even when no callback was stored.
                if (tag == TAG_INITIAL)
                {
                    if (_initialVideoResultAction != null)
                    {
                        _initialVideoResultAction(true);
                        _initialVideoResultAction = null;
                    }

                    AnalyticsManager.Instance.SendEventAd("Video", TAG_INITIAL);
                }
                else if (tag == TAG_MAIN_MENU)
                {
                    if (_mainMenuResultAction != null)
                    {
                        _mainMenuResultAction(true);
                        _mainMenuResultAction = null;
                    }

                    AnalyticsManager.Instance.SendEventAd("Video", TAG_MAIN_MENU);
                }

                Time.timeScale = 1;
            }
            else if (state.Equals("available") || state.Equals("fetch_failed"))
            {
                Debug.Log("ShowInitial - " + _fetchInitialVideoResultAction);
                // Runs on both "available" and "fetch_failed"; events for other tags leave the
                // fetch callback pending.
                if (tag == TAG_INITIAL && _fetchInitialVideoResultAction != null)
                {
                    _fetchInitialVideoResultAction();
                    _fetchInitialVideoResultAction = null;
                }

            }
            else if (state.Equals("failed"))
            {
                _showingAd = false;
                UnpauseAllSounds();
                // Failure shows a message, then reports false to the callback of the matching tag.
                LabCave.Bridge.showMessage("Video not available", "Oops, sorry but we are out of videos. Please try again later.");

                if (tag == TAG_INITIAL && _initialVideoResultAction != null)
                {
                    _initialVideoResultAction(false);
                    _initialVideoResultAction = null;
                }
                else if (tag == TAG_MAIN_MENU && _mainMenuResultAction != null)
                {
                    _mainMenuResultAction(false);
                    _mainMenuResultAction = null;
                }

                Time.timeScale = 1;
            }
            else if (state.Equals("audio_starting"))
            {
                PauseAllSounds();
            }
            else if (state.Equals("audio_finished"))
            {
                UnpauseAllSounds();
            }
            else if (state.Equals("incentivized_result_complete"))
            {

            }
            else if (state.Equals("incentivized_result_incomplete"))
            {
                // Reports false to the matching callback and resumes game time.
                _showingAd = false;

                if (tag == TAG_INITIAL)
                {
                    if (_initialVideoResultAction != null)
                    {
                        _initialVideoResultAction(false);
                        _initialVideoResultAction = null;
                    }
                }
                else if (tag == TAG_MAIN_MENU)
                {
                    if (_mainMenuResultAction != null)
                    {
                        _mainMenuResultAction(false);
                        _mainMenuResultAction = null;
                    }
                }

                Time.timeScale = 1;
            }
        }

        private void IncentivizedAdDisplayListener(string state, string tag)
        {
            Debug.Log("IncentivizedAdDisplayListener - " + state + " - " + tag);

            if (state.Equals("show"))
            {
                _showingAd = true;
                PauseAllSounds();
                Time.timeScale = 0;
            }
            else if (state.Equals("hide"))
            {
                // For rewarded placements "hide" only restores audio and time; the outcome arrives
                // separately as a complete or incomplete result.
                _showingAd = false;
                UnpauseAllSounds();
                Time.timeScale = 1;
            }
            else if (state.Equals("failed"))
            {
                _showingAd = false;
                UnpauseAllSounds();
                LabCave.Bridge.showMessage("Video not available", "Oops, sorry but we are out of videos. Please try again later.");

                if (tag == TAG_SHOP && _shopVideoResultAction != null)
                {
                    _shopVideoResultAction(false);
                    _shopVideoResultAction = null;
                }
                else if (tag == TAG_TRY_AGAIN && _tryAgainResultAction != null)
                {
                    _tryAgainResultAction(false);
                    _tryAgainResultAction = null;
                }

                Time.timeScale = 1;
            }
            else if (state.Equals("audio_starting"))
            {
                PauseAllSounds();
            }
            else if (state.Equals("audio_finished"))
            {
                UnpauseAllSounds();
            }
            else if (state.Equals("incentivized_result_complete"))
            {
                // Only a completed rewarded video reports true and sends a Rewarded analytics
                // event; for example, a finished shop video calls _shopVideoResultAction(true)
                // once and then clears it.
                _showingAd = false;

                if (tag == TAG_SHOP)
                {
                    if (_shopVideoResultAction != null)
                    {
                        _shopVideoResultAction(true);
                        _shopVideoResultAction = null;
                    }

                    AnalyticsManager.Instance.SendEventAd("Rewarded", TAG_SHOP);
                }
                else if (tag == TAG_TRY_AGAIN)
                {
                    if (_tryAgainResultAction != null)
                    {
                        _tryAgainResultAction(true);
                        _tryAgainResultAction = null;
                    }

                    AnalyticsManager.Instance.SendEventAd("Rewarded", TAG_TRY_AGAIN);
                }


                Time.timeScale = 1;
            }
            else if (state.Equals("incentivized_result_incomplete"))
            {
                // The viewer stopped before the end, so the callback gets false and no analytics
                // event is sent.
                _showingAd = false;

                if (tag == TAG_SHOP)
                {
                    if (_shopVideoResultAction != null)
                    {
                        _shopVideoResultAction(false);
                        _shopVideoResultAction = null;
                    }
                }
                else if (tag == TAG_TRY_AGAIN)
                {
                    if (_tryAgainResultAction != null)
                    {
                        _tryAgainResultAction(false);
                        _tryAgainResultAction = null;
                    }
                }

                Time.timeScale = 1;
            }
        }






        // =============================================================================
        // UTILS
        // =============================================================================

        private void PauseAllSounds()
        {
            // Pausing goes through AudioManager, which leaves the listener untouched when the
            // player has turned sound off.
            AudioManager.Instance.PauseSounds();
        }

        private void UnpauseAllSounds()
        {
            AudioManager.Instance.UnpauseSounds();
        }
    }
}
