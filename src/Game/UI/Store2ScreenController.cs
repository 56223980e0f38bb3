/*
 * Runs a store screen where health and armor can each be obtained in three ways: normal, ad, and
 * in-app. Start wires eight button handlers; each plays a click sound and then either asks
 * ShopManager to buy an item or schedules a screen change. The view is pulled rather than pushed:
 * Show and every Update frame call UpdateValues, which reads the selection from InventoryManager,
 * the bought state from ShopManager and prices from InAppsManager. A purchase therefore appears on
 * screen at the next frame, and the handlers never touch the view.
 */
using Game.Managers;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class Store2ScreenController : ScreenController
    {
        #region Fields
        /// <summary>
        /// Selection highlights come in groups of three per item, and UpdateHealth and UpdateArmor
        /// switch on only the one whose option is currently selected.
        /// </summary>
        [Header("View")]
        [SerializeField]
        private Image _buyNormalHealthSelected;
        [SerializeField]
        private Image _buyAdHealthSelected;
        [SerializeField]
        private Image _buyInAppHealthSelected;
        [SerializeField]
        private GameObject _buyAdHealthAdIcon;
        [SerializeField]
        private Text _buyAdHealthText;
        [SerializeField]
        private Text _buyInAppHealthPrice;
        [SerializeField]
        private GameObject _buyInAppHealthOKText;

        [SerializeField]
        private Image _buyNormalArmorSelected;
        [SerializeField]
        private Image _buyAdArmorSelected;
        [SerializeField]
        private Image _buyInAppArmorSelected;
        [SerializeField]
        private GameObject _buyAdArmorAdIcon;
        [SerializeField]
        private Text _buyAdArmorText;
        [SerializeField]
        private Text _buyInAppArmorPrice;
        [SerializeField]
        private GameObject _buyInAppArmorOKText;

        [Header("Handlers")]
        [SerializeField]
        private ButtonHandler _back;
        [SerializeField]
        private ButtonHandler _continue;
        [SerializeField]
        private ButtonHandler _buyNormalHealth;
        [SerializeField]
        private ButtonHandler _buyAdHealth;
        [SerializeField]
        private ButtonHandler _buyInAppHealth;
        [SerializeField]
        private ButtonHandler _buyNormalArmor;
        [SerializeField]
        private ButtonHandler _buyAdArmor;
        [SerializeField]
        private ButtonHandler _buyInAppArmor;

        #endregion // Fields

        #region Private Methods
        /// <summary>
        /// Handlers are subscribed once here, so the buttons respond from the first frame this
        /// component starts.
        /// </summary>
        private void Start()
        {
            _back.OnButtonDown += OnBackDown;
            _continue.OnButtonDown += OnContinueDown;
            _buyNormalHealth.OnButtonDown += OnBuyNormalHealth;
            _buyAdHealth.OnButtonDown += OnBuyAdHealth;
            _buyInAppHealth.OnButtonDown += OnInAppAdHealth;
            _buyNormalArmor.OnButtonDown += OnBuyNormalArmor;
            _buyAdArmor.OnButtonDown += OnBuyAdArmor;
            _buyInAppArmor.OnButtonDown += OnInAppAdArmor;
        }
        #endregion // Private Methods

        #region Public Methods
        public override void Show()
        {
            // Refreshing right after the base Show means the first visible frame already has the
            // correct highlights and prices, without waiting for Update.
            base.Show();

            UpdateValues();
        }

        public override void Hide()
        {
            base.Hide();
        }

        /// <summary>
        /// Polls every frame while the component is enabled, which keeps the GetTimeLeft text and
        /// any bought-state change current without event wiring.
        /// </summary>
        private void Update()
        {
            UpdateValues();
        }

        /// <summary>
        /// The selection updates and the bought updates touch separate objects, so calling them in
        /// a different order would give the same result.
        /// </summary>
        public override void UpdateValues()
        {
            UpdateHealth();
            UpdateArmor();
            UpdateHealthBought();
            UpdateArmorBought();
        }

        private void UpdateHealth()
        {
            // If SelectedHealth matches none of the three options, no branch runs and all three
            // highlights keep whatever state they had on the previous frame.
            if (InventoryManager.Instance.SelectedHealth == InventoryManager.Instance.HealthNormal)
            {
                _buyNormalHealthSelected.gameObject.SetActive(true);
                _buyAdHealthSelected.gameObject.SetActive(false);
                _buyInAppHealthSelected.gameObject.SetActive(false);
            }
            else if (InventoryManager.Instance.SelectedHealth == InventoryManager.Instance.HealthAd)
            {
                _buyNormalHealthSelected.gameObject.SetActive(false);
                _buyAdHealthSelected.gameObject.SetActive(true);
                _buyInAppHealthSelected.gameObject.SetActive(false);
            }
            else if (InventoryManager.Instance.SelectedHealth == InventoryManager.Instance.HealthInApp)
            {
                _buyNormalHealthSelected.gameObject.SetActive(false);
                _buyAdHealthSelected.gameObject.SetActive(false);
                _buyInAppHealthSelected.gameObject.SetActive(true);
            }
        }

        private void UpdateArmor()
        {
            // Mirrors UpdateHealth for armor: a match with ArmorAd, for example, turns on only
            // _buyAdArmorSelected.
            if (InventoryManager.Instance.SelectedArmor == InventoryManager.Instance.ArmorNormal)
            {
                _buyNormalArmorSelected.gameObject.SetActive(true);
                _buyAdArmorSelected.gameObject.SetActive(false);
                _buyInAppArmorSelected.gameObject.SetActive(false);
            }
            else if (InventoryManager.Instance.SelectedArmor == InventoryManager.Instance.ArmorAd)
            {
                _buyNormalArmorSelected.gameObject.SetActive(false);
                _buyAdArmorSelected.gameObject.SetActive(true);
                _buyInAppArmorSelected.gameObject.SetActive(false);
            }
            else if (InventoryManager.Instance.SelectedArmor == InventoryManager.Instance.ArmorInApp)
            {
                _buyNormalArmorSelected.gameObject.SetActive(false);
                _buyAdArmorSelected.gameObject.SetActive(false);
                _buyInAppArmorSelected.gameObject.SetActive(true);
            }
        }

        private void UpdateHealthBought()
        {
            // While the ad route is not yet bought, the ad icon is shown in place of the time
            // text; once it is bought, the two swap.
            if (!ShopManager.Instance.CheckBought(ItemType.HEALTH, ItemUnlockType.AD, false))
            {
                _buyAdHealthAdIcon.SetActive(true);
                _buyAdHealthText.gameObject.SetActive(false);
            }
            else
            {
                _buyAdHealthAdIcon.SetActive(false);
                _buyAdHealthText.gameObject.SetActive(true);
            }               
            if (!ShopManager.Instance.CheckBought(ItemType.HEALTH, ItemUnlockType.INAPP, false))
            {
                // The label is the currency symbol followed by the price, both looked up with the
                // same product id. For example, a symbol "$" and a price of 0.99 give "$0.99".
                _buyInAppHealthPrice.text = InAppsManager.Instance.GetProductCurrencySymbol(InApps.Prefix + InApps.Ids.health1) + InAppsManager.Instance.GetPrice(InApps.Prefix + InApps.Ids.health1);
                _buyInAppHealthPrice.gameObject.SetActive(true);
                _buyInAppHealthOKText.SetActive(false);
            }
            else
            {
                // After the in-app purchase is bought, the price is hidden and the OK text takes
                // its place. The price text is then no longer rewritten.
                _buyInAppHealthPrice.gameObject.SetActive(false);
                _buyInAppHealthOKText.SetActive(true);
            }
            // This text is written every frame, even while it is hidden because the ad route is
            // not bought.
            _buyAdHealthText.text = ShopManager.Instance.GetTimeLeft(ItemType.HEALTH);
        }

        private void UpdateArmorBought()
        {
            // Same logic as UpdateHealthBought, but it uses ItemType.ARMOR and the armor1 product
            // id.
            if (!ShopManager.Instance.CheckBought(ItemType.ARMOR, ItemUnlockType.AD, false))
            {
                _buyAdArmorAdIcon.SetActive(true);
                _buyAdArmorText.gameObject.SetActive(false);
            }
            else
            {
                _buyAdArmorAdIcon.SetActive(false);
                _buyAdArmorText.gameObject.SetActive(true);
            }               
            if (!ShopManager.Instance.CheckBought(ItemType.ARMOR, ItemUnlockType.INAPP, false))
            {
                _buyInAppArmorPrice.text = InAppsManager.Instance.GetProductCurrencySymbol(InApps.Prefix + InApps.Ids.armor1) + InAppsManager.Instance.GetPrice(InApps.Prefix + InApps.Ids.armor1);
                _buyInAppArmorPrice.gameObject.SetActive(true);
                _buyInAppArmorOKText.SetActive(false);
            }
            else
            {
                _buyInAppArmorPrice.gameObject.SetActive(false);
                _buyInAppArmorOKText.SetActive(true);
            }
            _buyAdArmorText.text = ShopManager.Instance.GetTimeLeft(ItemType.ARMOR);
        }
        #endregion // Methods

        #region Event handlers
        private void OnBackDown()
        {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            // The method group is handed to ExecuteDelay, so the screen change runs 0.1 seconds
            // after the press, while the click sound has already started.
            UtilsManager.Instance.ExecuteDelay(ScreenManager.Instance.ChangeScreen<Store1ScreenController>, 0.1f);
        }

        private void OnContinueDown()
        {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            // Uses the ChangeScreen overload that takes two screen types, gameplay and HUD, and it
            // is likewise delayed by 0.1 seconds.
            UtilsManager.Instance.ExecuteDelay(ScreenManager.Instance.ChangeScreen<GameplayScreenController, HUDScreenController>, 0.1f);
        }

        private void OnBuyNormalHealth()
        {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            // The handler only asks for the purchase; the highlight and labels change when the
            // next UpdateValues reads the new state.
            ShopManager.Instance.Buy(ItemType.HEALTH, ItemUnlockType.NORMAL);
        }

        private void OnBuyAdHealth()
        {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            ShopManager.Instance.Buy(ItemType.HEALTH, ItemUnlockType.AD);
        }

        private void OnInAppAdHealth()
        {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            // This is bound to the in-app health button in Start and buys with
            // ItemUnlockType.INAPP.
            ShopManager.Instance.Buy(ItemType.HEALTH, ItemUnlockType.INAPP);
        }

        private void OnBuyNormalArmor()
        {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            ShopManager.Instance.Buy(ItemType.ARMOR, ItemUnlockType.NORMAL);
        }

        private void OnBuyAdArmor()
        {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            // The ad route for armor goes through the same Buy call; the bought state that
            // ShopManager reports afterwards swaps the ad icon for the time text.
            ShopManager.Instance.Buy(ItemType.ARMOR, ItemUnlockType.AD);
        }

        private void OnInAppAdArmor()
        {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            // This is bound to the in-app armor button. Once ShopManager reports it as bought,
            // UpdateArmorBought hides the price and shows the OK text.
            ShopManager.Instance.Buy(ItemType.ARMOR, ItemUnlockType.INAPP);
        }
        #endregion // Event handlers
    }
}
