/*
 * Runs the settings panel. Start wires its buttons to sound toggling, the leaderboard, rating and
 * social links, and closing. Every frame, Update redraws the version label and the sound-on/mute
 * icons from AudioManager. Nothing is pushed to the panel. A change to the sound setting, from
 * here or elsewhere, shows on the next frame because the view polls that state.
 */
using Game.Managers;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class SettingsScreenController : ScreenController
    {
        [Header("View")]
        [SerializeField]
        private Text _version;
        [SerializeField]
        private GameObject _soundOn;
        [SerializeField]
        private GameObject _mute;

        [Header("Handlers")]
        [SerializeField]
        private ButtonHandler _close;
        [SerializeField]
        private ButtonHandler _sound;
        [SerializeField]
        private ButtonHandler _leaderboard;
        [SerializeField]
        private ButtonHandler _rate;
        [SerializeField]
        private ButtonHandler _restore;
        [SerializeField]
        private ButtonHandler _facebook;
        [SerializeField]
        private ButtonHandler _twitter;
        [SerializeField]
        private ButtonHandler _google;
		
        /// <summary>
        /// Runs once, when the component first runs, so each button has one handler. Start then
        /// forces restore hidden and Google visible, whatever the scene had set.
        /// </summary>
        private void Start()
        {
            this._close.OnButtonDown += this.OnSettingsDown;
            this._sound.OnButtonDown += this.OnSoundDown;
            this._leaderboard.OnButtonDown += this.OnLeaderBoardDown;
            this._rate.OnButtonDown += this.OnRateDown;
            this._restore.OnButtonDown += this.OnRestoreDown;
            this._facebook.OnButtonDown += this.OnFacebookDown;
            this._twitter.OnButtonDown += this.OnTwitterDown;
            this._google.OnButtonDown += this.OnGoogleDown;

            // hide restore
            this._restore.gameObject.SetActive(false);

            // show google
            this._google.gameObject.SetActive(true);
        }

        public override void Show()
        {
            base.Show();
        }

        public override void Hide()
        {
            base.Hide();
        }

        /// <summary>
        /// Redraws every frame rather than on events, so the icons follow AudioManager even when
        /// another screen changes the sound setting.
        /// </summary>
        private void Update()
        {
            this.UpdateValues();
        }

        /// <summary>
        /// Prefixes the version with "v", so a Version of "1.2" shows "v1.2". Exactly one of the
        /// two sound objects ends up active.
        /// </summary>
        public override void UpdateValues()
        {
            this._version.text = "v" + BasicInfo.Version;

            if(AudioManager.Instance.IsSoundSettings)
            {
                this._soundOn.SetActive(true);
                this._mute.SetActive(false);
            }
            else
            {
                this._soundOn.SetActive(false);
                this._mute.SetActive(true);
            }
        }

        /// <summary>
        /// The close button. It hides this panel by type through ScreenManager.
        /// </summary>
        private void OnSettingsDown()
        {
            ScreenManager.Instance.Hide<SettingsScreenController>();
        }

        private void OnLeaderBoardDown()
        {
            NativeManager.Instance.ShowLeaderboard();
        }

        /// <summary>
        /// Flips the stored sound setting. The icons are not touched here; the next Update call
        /// redraws them.
        /// </summary>
        private void OnSoundDown()
        {
            if (AudioManager.Instance.IsSoundSettings)
            {
                AudioManager.Instance.DisableSoundSettings();
            }
            else
            {
                AudioManager.Instance.EnableSoundSettings();
            }
        }

        private void OnRestoreDown()
        {
        }

        private void OnFacebookDown()
        {
            SocialManager.Instance.ShowFacebook();
        }

        private void OnTwitterDown()
        {
            SocialManager.Instance.ShowTwitter();
        }

        private void OnGoogleDown()
        {
            SocialManager.Instance.ShowGoogle();
        }

        private void OnRateDown()
        {
            SocialManager.Instance.ShowRateUs();
        }
		
    }
}
