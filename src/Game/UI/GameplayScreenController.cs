/*
 * On show, starts the level, telling it whether a tutorial started, and turns off the main camera.
 * On hide, turns the main camera back on.
 */
using Game.Managers;

namespace Game.UI
{
    public class GameplayScreenController : ScreenController
    {
        public override void Show()
        {
            base.Show();

            // The result of TryStartTutorial picks the argument: Init gets true exactly when it
            // returns true.
            if (!TutorialManager.Instance.TryStartTutorial())
            {
                LevelManager.Instance.Init(false);
            }
            else
            {
                LevelManager.Instance.Init(true);
            }

            CameraManager.Instance.SetEnableMainCamera(false);
        }

        public override void Hide()
        {
            base.Hide();
            CameraManager.Instance.SetEnableMainCamera(true);
        }

        public override void UpdateValues()
        {
        }
    }
}
