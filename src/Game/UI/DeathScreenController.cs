using Game.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// End of a round: the score against the high score, then try again or back to the store.
    /// </summary>
    public class DeathScreenController : ScreenController
    {
        [Header("View")]
        [SerializeField]
        private Text _score;
        [SerializeField]
        private Text _highScore;

        [Header("Handlers")]
        [SerializeField]
        private ButtonHandler _tryAgain;
        [SerializeField]
        private ButtonHandler _mainMenu;

        private void Start()
        {
            _tryAgain.OnButtonDown += OnTryAgainDown;
            _mainMenu.OnButtonDown += OnMainMenuDown;
        }

        /// <summary>
        /// The round's score is saved as the high score when it beats it, and reported.
        /// </summary>
        public override void Show()
        {
            base.Show();

            LevelManager.Instance.CheckNewHighScore();
            NativeManager.Instance.ReportScore(LevelManager.Instance.Score);

            UpdateValues();
        }

        public override void UpdateValues()
        {
            _score.text = LevelManager.Instance.Score.ToString();
            _highScore.text = LevelManager.Instance.HighScore.ToString();
        }

        private void OnTryAgainDown()
        {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            AdsManager.Instance.ShowTryAgainVideo();
            UtilsManager.Instance.ExecuteDelay(ScreenManager.Instance.ChangeScreen<GameplayScreenController, HUDScreenController>, 0.1f);
        }

        private void OnMainMenuDown()
        {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            AdsManager.Instance.ShowMainMenuVideo();
            UtilsManager.Instance.ExecuteDelay(ScreenManager.Instance.ChangeScreen<Store1ScreenController>, 0.1f);
        }
    }
}
