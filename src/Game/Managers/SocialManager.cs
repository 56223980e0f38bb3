/*
 * Opens outside pages through Application.OpenURL: three social pages whose addresses are set in
 * the Inspector, and the Android store's details page for this game's bundle ID.
 */
using Game.Utils;
using UnityEngine;

namespace Game.Managers
{
    /// <summary>
    /// Opens the studio's pages and the game's store page.
    /// </summary>
    public class SocialManager : Singleton<SocialManager>
    {
        [SerializeField]
        private string _facebookURL = "https://www.facebook.com/YOUR_PAGE";
        [SerializeField]
        private string _twitterURL = "https://twitter.com/YOUR_PAGE";
        [SerializeField]
        private string _googleURL = "https://plus.google.com/YOUR_PAGE";

        /// <summary>
        /// Declaring Awake here hides the base class's Awake, so this explicit call is what keeps
        /// that base setup running.
        /// </summary>
        void Awake()
        {
            base.Awake();
        }

        public void ShowFacebook()
        {
            Application.OpenURL(_facebookURL);
        }

        public void ShowTwitter()
        {
            Application.OpenURL(_twitterURL);
        }

        public void ShowGoogle()
        {
            Application.OpenURL(_googleURL);
        }

        public void ShowRateUs()
        {
            Application.OpenURL("market://details?id=" + BasicInfo.AndroidBundleID);
        }
    }
}
