/*
 * Binds the shoot and grenade buttons to the player controller, and redraws life, armour, score
 * and the grenade cooldown every frame from LevelManager's player. Show first sets each bar's
 * maximum from the selected health and armour items, then draws, so the bars are scaled before any
 * value reaches them.
 */
using Game.Managers;
using Game.Player;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// In-game overlay: shoot and grenade buttons, life and armour bars, score and the grenades'
    /// cooldown, refreshed every frame.
    /// </summary>
    public class HUDScreenController : ScreenController
    {
        [Header("View")]
        [SerializeField]
        private LifeBar _life;
        [SerializeField]
        private LifeBar _armor;
        [SerializeField]
        private Text _score;
        [SerializeField]
        private Text _grenadesCoolDown;

        [Header("Handlers")]
        [SerializeField]
        private ButtonHandler _shoot;
        [SerializeField]
        private ButtonHandler _grenades;

        private void Start()
        {
            // The handlers are attached once, in Start, to whatever PlayerController LevelManager
            // holds at that moment.
            _shoot.OnButtonDown += LevelManager.Instance.PlayerController.StartShooting;
            _shoot.OnButtonUp += LevelManager.Instance.PlayerController.StopShooting;
            _grenades.OnButtonDown += LevelManager.Instance.PlayerController.GrenadesController.Throw;
        }

        /// <summary>
        /// The bars take their maximum from the selected health and armour.
        /// </summary>
        public override void Show()
        {
            base.Show();

            // The maxima come from the inventory's selected items, while the current values in
            // UpdateValues come from the live player.
            _life.UpdateMaxLife(InventoryManager.Instance.SelectedHealth.Life);
            _armor.UpdateMaxLife(InventoryManager.Instance.SelectedArmor.Armor);

            UpdateValues();
        }

        /// <summary>
        /// Runs every frame while this component updates, on top of the refresh in Show.
        /// </summary>
        private void Update()
        {
            UpdateValues();
        }

        public override void UpdateValues()
        {
            PlayerController player = LevelManager.Instance.PlayerController;

            _life.UpdateLife(player.Life);
            _armor.UpdateLife(player.Armor);
            _score.text = LevelManager.Instance.Score.ToString();

            // The cooldown text shows only in COOLDOWN and is blanked in every other state, so no
            // old number is left once the grenades are ready.
            if (player.GrenadesController.CurrentState == GrenadesController.State.COOLDOWN)
            {
                _grenadesCoolDown.text = player.GrenadesController.CurrentSecondsCoolDown.ToString();
            }
            else
            {
                _grenadesCoolDown.text = string.Empty;
            }
        }
    }
}
