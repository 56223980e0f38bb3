/*
 * Boots the game: it caps the frame rate at 60, shows the first store screen, sends a load-screen
 * analytics event, then waits for the pools to load. When they do, it unsubscribes, unloads unused
 * assets, starts the main music looping and fetches ads. The ads callback initialises Game Center
 * with the initial video as its callback.
 */
using Game.Managers;
using Game.UI;
using UnityEngine;

namespace Game
{
    public class StartUp : MonoBehaviour
    {
        void Start()
        {
            Application.targetFrameRate = 60;

            PoolsManager.Instance.OnLoaded += OnPoolLoaded;

            ScreenManager.Instance.Show<Store1ScreenController>();
            AnalyticsManager.Instance.SendEventLoadScreen();
        }

        void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                // A time scale of 0 stops time-scaled updates. Resuming sets it back to 1 and
                // overwrites any other scale.
                Time.timeScale = 0;
            }
            else
            {
                Time.timeScale = 1;
            }
        }

        void OnPoolLoaded()
        {
            // Unsubscribing keeps a later OnLoaded from running this setup again.
            PoolsManager.Instance.OnLoaded -= OnPoolLoaded;

            Resources.UnloadUnusedAssets();
            AudioManager.Instance.Play(GlobalConstants.Audio.Main, true, AudioManager.Line.Main);
           
            AdsManager.Instance.FetchAds(Callback);
        }

        void Callback()
        {
            NativeManager.Instance.InitGameCenter(AdsManager.Instance.ShowInitialVideo);
        }
    }
}
