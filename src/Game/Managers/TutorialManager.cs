/*
 * Plays a fixed sequence of four hints on the tutorial screen, each held for its own Inspector-set
 * seconds, and ends on a tap-to-continue prompt. A saved PlayerPrefs flag decides whether it runs
 * at all. TryStartTutorial checks that flag, shows the screen through ScreenManager and starts the
 * coroutine. The coroutine never sets the flag itself, so the sequence runs again on every try
 * until Done is called.
 */
using System.Collections;
using Game.UI;
using Game.Utils;
using UnityEngine;

namespace Game.Managers
{
    /// <summary>
    /// Runs the first game's hints one after another, each for its number of seconds, and ends on
    /// tap to continue, which stays until the player taps.
    /// </summary>
    public class TutorialManager : Singleton<TutorialManager>
    {
        [SerializeField]
        private TutorialScreenController _tutorialScreen;

        [SerializeField]
        private float _lifeSeconds = 3;
        [SerializeField]
        private float _padSeconds = 3;
        [SerializeField]
        private float _grenadesSeconds = 3;
        [SerializeField]
        private float _shootSeconds = 3;

        public bool IsTutorialDone
        {
            // No saved key, or any saved value other than 1, counts as not done.
            get { return PlayerPrefs.GetInt(GlobalConstants.Persistence.TutorialDone, 0) == 1; }
        }

        void Awake()
        {
            base.Awake();
        }

        public bool TryStartTutorial()
        {
            if (IsTutorialDone)
            {
                return false;
            }

            ScreenManager.Instance.Show<TutorialScreenController>();
            // WaitForSeconds counts scaled time, so with timeScale at 0 the current hint stays on
            // screen until time runs again.
            StartCoroutine(TutorialProgress());

            return true;
        }

        public void Done()
        {
            PlayerPrefs.SetInt(GlobalConstants.Persistence.TutorialDone, 1);
            // Writes the flag to disk at once, so it is kept even if the app is closed before
            // quitting normally.
            PlayerPrefs.Save();
        }

        IEnumerator TutorialProgress()
        {
            _tutorialScreen.ShowLifeTutorial();
            yield return new WaitForSeconds(_lifeSeconds);

            _tutorialScreen.ShowPadTutorial();
            yield return new WaitForSeconds(_padSeconds);

            _tutorialScreen.ShowGrenadesTutorial();
            yield return new WaitForSeconds(_grenadesSeconds);

            _tutorialScreen.ShowShootTutorial();
            yield return new WaitForSeconds(_shootSeconds);

            // Nothing follows this prompt in the coroutine; leaving it is up to whoever handles
            // the tap.
            _tutorialScreen.ShowTapToContinue();
        }
    }
}
