/*
 * A screen that calls the base Show and Hide unchanged and updates no values.
 */
using UnityEngine;

namespace Game.UI
{
    public class ScreenControllerTemplate : ScreenController
    {
        public override void Show()
        {
            base.Show();
        }

        public override void Hide()
        {
            base.Hide();
        }

        public override void UpdateValues()
        {
        }
    }
}
