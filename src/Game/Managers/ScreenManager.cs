using Game.Utils;
using UnityEngine;

namespace Game.Managers
{
    /// <summary>
    /// Shows and hides the screens under this object; every screen shown is reported to analytics.
    /// </summary>
    public class ScreenManager : Singleton<ScreenManager>
    {
        private ScreenController[] _screens;

        void Awake()
        {
            base.Awake();

            // Screens start hidden, so inactive children are included.
            _screens = GetComponentsInChildren<ScreenController>(true);
        }

        public void Show<T>() where T : ScreenController
        {
            ScreenController screen = GetScreen<T>();
            screen.Show();
            AnalyticsManager.Instance.SendScreen(screen.Name());
        }

        public void Hide<T>() where T : ScreenController
        {
            GetScreen<T>().Hide();
        }

        public void ChangeScreen<T>() where T : ScreenController
        {
            HideAll();
            Show<T>();
        }

        public void ChangeScreen<T1, T2>() where T1 : ScreenController where T2 : ScreenController
        {
            HideAll();
            Show<T1>();
            Show<T2>();
        }

        private void HideAll()
        {
            for (int i = 0; i < _screens.Length; i++)
            {
                if (_screens[i].IsShowing)
                {
                    _screens[i].Hide();
                }
            }
        }

        private ScreenController GetScreen<T>() where T : ScreenController
        {
            for (int i = 0; i < _screens.Length; i++)
            {
                if (_screens[i] is T)
                {
                    return _screens[i];
                }
            }

            return null;
        }
    }
}
