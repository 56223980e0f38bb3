/*
 * Runs a tutorial overlay. Each Show*Tutorial method hides every hint panel, shows the mask
 * canvas, fits the mask images around one target graphic so only that area stays uncovered, and
 * then turns on the matching panel. ShowTapToContinue hides the mask and shows only the continue
 * prompt. Tapping that prompt ends the tutorial. Start subscribes the dummy shoot button to the
 * player's shooting, so LevelManager and its PlayerController must already exist by then.
 */
namespace Game.UI {
    using Game.Managers;
    using Game.Utils;
    using UnityEngine;
    using UnityEngine.UI;

    public class TutorialScreenController : ScreenController {

        [Header("View - Mask")]
        [SerializeField]
        private Canvas _maskCanvas;
        [SerializeField]
        private Image _maskCenter;
        [SerializeField]
        private Image _maskTopLeft;
        [SerializeField]
        private Image _maskTopRight;
        [SerializeField]
        private Image _maskBotLeft;
        [SerializeField]
        private Image _maskBotRight;

        [Header("View")]
        [SerializeField]
        private GameObject _life;
        [SerializeField]
        private Image _lifeMask;

        [SerializeField]
        private GameObject _pad;
        [SerializeField]
        private Image _padMask;

        [SerializeField]
        private GameObject _grenades;
        [SerializeField]
        private Image _grenadesMask;

        [SerializeField]
        private GameObject _shoot;
        [SerializeField]
        private Image _shootMask;

        [SerializeField]
        private GameObject _tapToContinue;

        [Header("Handlers")]
        [SerializeField]
        private ButtonHandler _dummyShoot;
        [SerializeField]
        private ButtonHandler _tapToContinueHandler;

        #region MonoBehaviour

        private void Awake() {
            HideMaskCanvas();
            DeactivateAll();
        }

        private void Start() {
            // These subscriptions are never removed in the code shown.
            _dummyShoot.OnButtonDown += Singleton<LevelManager>.Instance.PlayerController.StartShooting;
            _dummyShoot.OnButtonUp += Singleton<LevelManager>.Instance.PlayerController.StopShooting;
            _tapToContinueHandler.OnButtonDown += OnTapToContinue;
        }

        #endregion

        #region ScreenController

        public override void Show() {
            base.Show();
        }

        public override void Hide() {
            base.Hide();
            // Clears the overlay as well, so a later Show starts with no mask until a tutorial
            // step turns it on.
            HideMaskCanvas();
        }

        public override void UpdateValues() { }

        #endregion

        #region TutorialScreenController

        /// <summary>
        /// Order matters: DeactivateAll clears any earlier step first, then the mask is fitted
        /// before this step's panel becomes visible.
        /// </summary>
        public void ShowLifeTutorial() {
            DeactivateAll();
            ShowMaskCanvas();
            UpdateMaskGraphic(_lifeMask);
            _life.SetActive(true);
        }

        public void ShowPadTutorial() {
            DeactivateAll();
            ShowMaskCanvas();
            UpdateMaskGraphic(_padMask);
            _pad.SetActive(true);
        }

        public void ShowGrenadesTutorial() {
            DeactivateAll();
            ShowMaskCanvas();
            UpdateMaskGraphic(_grenadesMask);
            _grenades.SetActive(true);
        }

        public void ShowShootTutorial() {
            DeactivateAll();
            ShowMaskCanvas();
            UpdateMaskGraphic(_shootMask);
            _shoot.SetActive(true);
        }

        /// <summary>
        /// The final step has no highlighted target, so the mask canvas is hidden instead of
        /// fitted.
        /// </summary>
        public void ShowTapToContinue() {
            DeactivateAll();
            HideMaskCanvas();
            _tapToContinue.SetActive(true);
        }

        private void DeactivateAll() {
            _life.SetActive(false);
            _pad.SetActive(false);
            _grenades.SetActive(false);
            _shoot.SetActive(false);
            _tapToContinue.SetActive(false);
        }

        private void ShowMaskCanvas() {
            _maskCanvas.gameObject.SetActive(true);
        }

        private void HideMaskCanvas() {
            _maskCanvas.gameObject.SetActive(false);
        }
        #endregion

        #region HANDLERS

        /// <summary>
        /// Order: hide this screen, tell TutorialManager the tutorial is done, then start enemy
        /// spawning.
        /// </summary>
        private void OnTapToContinue() {
            DeactivateAll();
            Singleton<ScreenManager>.Instance.Hide<TutorialScreenController>();
            Singleton<TutorialManager>.Instance.Done();
            Singleton<EnemySpawnerManager>.Instance.Init();
        }

        #endregion

        #region PRIVATE

        /// <summary>
        /// Sizes four corner images and one centre frame around the graphic's rectangle, all in
        /// canvas units.
        /// </summary>
        private void UpdateMaskGraphic(Graphic graphic) {
            // Padding that widens the uncovered area by 30 units on each side.
            float button_offset = 30;
            // Returns corners ordered bottom-left, top-left, top-right, bottom-right, the order
            // GetWorldCorners uses.
            Vector2[] corners = RectTransformToCanvasCorners(_maskCanvas, graphic.rectTransform);
            // Pixel size divided by scaleFactor, the same units the corners are converted to.
            Vector2 canvasSize = new Vector2(_maskCanvas.pixelRect.width / _maskCanvas.scaleFactor, _maskCanvas.pixelRect.height / _maskCanvas.scaleFactor);

            // Example: top-left corner (100, 500) on a canvas 800 high gives a size of (70, 330).
            _maskTopLeft.rectTransform.sizeDelta = new Vector2(corners[0].x - button_offset, canvasSize.y - corners[0].y + button_offset);
            _maskTopRight.rectTransform.sizeDelta = new Vector2(canvasSize.x - corners[1].x + button_offset, canvasSize.y - corners[1].y - button_offset);
            _maskBotRight.rectTransform.sizeDelta = new Vector2(canvasSize.x - corners[2].x - button_offset, corners[2].y + button_offset);
            _maskBotLeft.rectTransform.sizeDelta = new Vector2(corners[3].x + button_offset, corners[3].y - button_offset);

            // The y value is the distance of the target's top edge below the canvas top, negated
            // and then raised by the padding.
            _maskCenter.rectTransform.anchoredPosition = new Vector2(corners[1].x - button_offset, -canvasSize.y + corners[1].y + button_offset);
            // Target width and height, each plus 60 for the padding on both sides.
            _maskCenter.rectTransform.sizeDelta = new Vector2(corners[3].x - corners[1].x + (2 * button_offset), corners[1].y - corners[3].y + (2 * button_offset));
        }

        private Vector2[] RectTransformToCanvasCorners(Canvas c, RectTransform r) {
            Vector3[] corners = new Vector3[4];
            // Fills the array with world-space corners, clockwise from bottom-left.
            r.GetWorldCorners(corners);

            // Dividing by scaleFactor turns the world values into the canvas's unscaled units.
            Vector2 bottom_left = new Vector2(corners[0].x / c.scaleFactor, corners[0].y / c.scaleFactor);
            Vector2 top_left = new Vector2(corners[1].x / c.scaleFactor, corners[1].y / c.scaleFactor);
            Vector2 top_right = new Vector2(corners[2].x / c.scaleFactor, corners[2].y / c.scaleFactor);
            Vector2 bot_right = new Vector2(corners[3].x / c.scaleFactor, corners[3].y / c.scaleFactor);

            return new Vector2[] { bottom_left, top_left, top_right, bot_right };
        }

        #endregion
    }
}
