/*
 * Runs the first store screen. For both the weapon and the grenades, the player picks one of three
 * unlock tiers: normal, ad, or in-app. Each buy button plays a click on the second audio line and
 * forwards the item and tier to ShopManager.Buy, so this screen never changes purchase or
 * selection state itself. Show and Update both call UpdateValues. That method reads the current
 * selection from InventoryManager and the bought state, remaining time and store price from
 * ShopManager and InAppsManager, then switches highlights, ad icons, timer text and price/OK
 * labels to match. Continue moves on to Store2ScreenController after a short delay, and settings
 * opens the settings panel through ScreenManager.Show.
 */
using Game.Managers;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class Store1ScreenController : ScreenController
    {
        [Header("View")]
        [SerializeField]
        private Image _buyNormalWeaponSelected;
        [SerializeField]
        private Image _buyAdWeaponSelected;
        [SerializeField]
        private Image _buyInAppWeaponSelected;
        [SerializeField]
        private GameObject _buyAdWeaponAdIcon;
        [SerializeField]
        private Text _buyAdWeaponText;
        [SerializeField]
        private Text _buyInAppWeaponPrice;
        [SerializeField]
        private GameObject _buyInAppWeaponOKText;

        [SerializeField]
        private Image _buyNormalGrenadesSelected;
        [SerializeField]
        private Image _buyAdGrenadesSelected;
        [SerializeField]
        private Image _buyInAppGrenadesSelected;
        [SerializeField]
        private GameObject _buyAdGrenadesAdIcon;
        [SerializeField]
        private Text _buyAdGrenadesText;
        [SerializeField]
        private Text _buyInAppGrenadesPrice;
        [SerializeField]
        private GameObject _buyInAppGrenadesOKText;

        [Header("Handlers")]
        [SerializeField]
        private ButtonHandler _continue;
        [SerializeField]
        private ButtonHandler _settings;

        [SerializeField]
        private ButtonHandler _buyNormalWeapon;
        [SerializeField]
        private ButtonHandler _buyAdWeapon;
        [SerializeField]
        private ButtonHandler _buyInAppWeapon;

        [SerializeField]
        private ButtonHandler _buyNormalGrenades;
        [SerializeField]
        private ButtonHandler _buyAdGrenades;
        [SerializeField]
        private ButtonHandler _buyInAppGrenades;

        [Header("Debug Handlers")]
        [SerializeField]
        private ButtonHandler _heyzapSuite;
        [SerializeField]
        private ButtonHandler _crash;


        /// <summary>
        /// Subscribes each button once. The two debug buttons are deactivated here, so the scene's
        /// setup for them is overridden at start.
        /// </summary>
        private void Start()
        {
            this._continue.OnButtonDown += this.OnContinueDown;
            this._settings.OnButtonDown += this.OnSettingsDown;

            this._buyNormalWeapon.OnButtonDown += this.OnBuyNormalWeapon;
            this._buyAdWeapon.OnButtonDown += this.OnBuyAdWeapon;
            this._buyInAppWeapon.OnButtonDown += this.OnInAppAdWeapon;

            this._buyNormalGrenades.OnButtonDown += this.OnBuyNormalGrenades;
            this._buyAdGrenades.OnButtonDown += this.OnBuyAdGrenades;
            this._buyInAppGrenades.OnButtonDown += this.OnInAppAdGrenades;

            // debug
            this._heyzapSuite.gameObject.SetActive(false);
            this._crash.gameObject.SetActive(false);
        }

        /// <summary>
        /// Refreshes right after base.Show, so the screen shows the current state before its first
        /// Update.
        /// </summary>
        public override void Show()
        {
            base.Show();

            this.UpdateValues();
        }

        public override void Hide()
        {
            base.Hide();
        }

        private void Update()
        {
            this.UpdateValues();
        }

        /// <summary>
        /// The selection pass touches only the highlight images. The bought pass touches only the
        /// icons, texts and price labels. Because the two groups share no objects, their call order
        /// does not change the result.
        /// </summary>
        public override void UpdateValues()
        {
            this.UpdateWeapon();
            this.UpdateGrenades();

            this.UpdateWeaponBought();
            this.UpdateGrenadesBought();
        }

        /// <summary>
        /// Compares the selected weapon with the three tier values and shows only the matching
        /// highlight. If the selection equals none of them, no branch runs and the highlights keep
        /// whatever state they last had.
        /// </summary>
        private void UpdateWeapon()
        {
            if (InventoryManager.Instance.SelectedWeapon == InventoryManager.Instance.WeaponNormal)
            {
                this._buyNormalWeaponSelected.gameObject.SetActive(true);
                this._buyAdWeaponSelected.gameObject.SetActive(false);
                this._buyInAppWeaponSelected.gameObject.SetActive(false);
            }
            else if (InventoryManager.Instance.SelectedWeapon == InventoryManager.Instance.WeaponAd)
            {
                this._buyNormalWeaponSelected.gameObject.SetActive(false);
                this._buyAdWeaponSelected.gameObject.SetActive(true);
                this._buyInAppWeaponSelected.gameObject.SetActive(false);
            }
            else if (InventoryManager.Instance.SelectedWeapon == InventoryManager.Instance.WeaponInApp)
            {
                this._buyNormalWeaponSelected.gameObject.SetActive(false);
                this._buyAdWeaponSelected.gameObject.SetActive(false);
                this._buyInAppWeaponSelected.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Same three-way check as UpdateWeapon, run against the grenade selection and the grenade
        /// highlights.
        /// </summary>
        private void UpdateGrenades()
        {
            if (InventoryManager.Instance.SelectedGrenades == InventoryManager.Instance.GrenadesNormal)
            {
                this._buyNormalGrenadesSelected.gameObject.SetActive(true);
                this._buyAdGrenadesSelected.gameObject.SetActive(false);
                this._buyInAppGrenadesSelected.gameObject.SetActive(false);
            }
            else if (InventoryManager.Instance.SelectedGrenades == InventoryManager.Instance.GrenadesAd)
            {
                this._buyNormalGrenadesSelected.gameObject.SetActive(false);
                this._buyAdGrenadesSelected.gameObject.SetActive(true);
                this._buyInAppGrenadesSelected.gameObject.SetActive(false);
            }
            else if (InventoryManager.Instance.SelectedGrenades == InventoryManager.Instance.GrenadesInApp)
            {
                this._buyNormalGrenadesSelected.gameObject.SetActive(false);
                this._buyAdGrenadesSelected.gameObject.SetActive(false);
                this._buyInAppGrenadesSelected.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Until the ad tier is bought, its ad icon shows in place of the timer text; once bought,
        /// the two swap. The in-app tier shows its price until bought, and then the OK label.
        /// </summary>
        private void UpdateWeaponBought()
        {
            if(!ShopManager.Instance.CheckBought(ItemType.WEAPON, ItemUnlockType.AD, false))
            {
                this._buyAdWeaponAdIcon.SetActive(true);
                this._buyAdWeaponText.gameObject.SetActive(false);
            }
            else
            {
                this._buyAdWeaponAdIcon.SetActive(false);
                this._buyAdWeaponText.gameObject.SetActive(true);
            }

            if (!ShopManager.Instance.CheckBought(ItemType.WEAPON, ItemUnlockType.INAPP, false))
            {
                // Builds the label by joining the currency symbol and the price for the same
                // product id, Prefix plus weapon1. For example, a symbol "$" and a price "1.99"
                // give "$1.99". It is rebuilt every frame while the tier is unbought.
                this._buyInAppWeaponPrice.text  = InAppsManager.Instance.GetProductCurrencySymbol(InApps.Prefix + InApps.Ids.weapon1) + InAppsManager.Instance.GetPrice(InApps.Prefix + InApps.Ids.weapon1);
                this._buyInAppWeaponPrice.gameObject.SetActive(true);
                this._buyInAppWeaponOKText.SetActive(false);
            }
            else
            {
                this._buyInAppWeaponPrice.gameObject.SetActive(false);
                this._buyInAppWeaponOKText.SetActive(true);
            }

            // The timer text is written on every call, even while it is hidden, so it is already
            // current when the ad tier becomes bought and the text is shown.
            this._buyAdWeaponText.text = ShopManager.Instance.GetTimeLeft(ItemType.WEAPON);
        }

        /// <summary>
        /// Mirrors UpdateWeaponBought for grenades, using the grenades1 product id and the grenade
        /// timer.
        /// </summary>
        private void UpdateGrenadesBought()
        {
            if (!ShopManager.Instance.CheckBought(ItemType.GRENADES, ItemUnlockType.AD, false))
            {
                this._buyAdGrenadesAdIcon.SetActive(true);
                this._buyAdGrenadesText.gameObject.SetActive(false);
            }
            else
            {
                this._buyAdGrenadesAdIcon.SetActive(false);
                this._buyAdGrenadesText.gameObject.SetActive(true);
            }

            if (!ShopManager.Instance.CheckBought(ItemType.GRENADES, ItemUnlockType.INAPP, false))
            {
                // Same symbol-plus-price join as the weapon label, here for Prefix plus grenades1.
                this._buyInAppGrenadesPrice.text = InAppsManager.Instance.GetProductCurrencySymbol(InApps.Prefix + InApps.Ids.grenades1) + InAppsManager.Instance.GetPrice(InApps.Prefix + InApps.Ids.grenades1);
                this._buyInAppGrenadesPrice.gameObject.SetActive(true);
                this._buyInAppGrenadesOKText.SetActive(false);
            }
            else
            {
                this._buyInAppGrenadesPrice.gameObject.SetActive(false);
                this._buyInAppGrenadesOKText.SetActive(true);
            }

            // Like the weapon timer, this is written even while the text is hidden.
            this._buyAdGrenadesText.text = ShopManager.Instance.GetTimeLeft(ItemType.GRENADES);
        }

        /// <summary>
        /// Opens settings with Show rather than ChangeScreen.
        /// </summary>
        private void OnSettingsDown()
        {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            ScreenManager.Instance.Show<SettingsScreenController>();
        }

        private void OnContinueDown()
        {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            // The screen change is not done at once. It is handed to UtilsManager.ExecuteDelay
            // with 0.1f, and only that call runs ChangeScreen for Store2ScreenController.
            UtilsManager.Instance.ExecuteDelay(ScreenManager.Instance.ChangeScreen<Store2ScreenController>, 0.1f);
        }

        /// <summary>
        /// All six buy handlers follow the same steps: the click sound, then ShopManager.Buy with
        /// the item and tier. None of them refresh the view; the next UpdateValues shows whatever
        /// Buy changed.
        /// </summary>
        private void OnBuyNormalWeapon()
        {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            ShopManager.Instance.Buy(ItemType.WEAPON, ItemUnlockType.NORMAL);
        }

        private void OnBuyAdWeapon()
        {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            ShopManager.Instance.Buy(ItemType.WEAPON, ItemUnlockType.AD);
        }

        /// <summary>
        /// Despite its name, this handler buys the in-app weapon tier, not an ad tier.
        /// </summary>
        private void OnInAppAdWeapon()
        {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            ShopManager.Instance.Buy(ItemType.WEAPON, ItemUnlockType.INAPP);
        }

        private void OnBuyNormalGrenades()
        {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            ShopManager.Instance.Buy(ItemType.GRENADES, ItemUnlockType.NORMAL);
        }

        private void OnBuyAdGrenades()
        {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            ShopManager.Instance.Buy(ItemType.GRENADES, ItemUnlockType.AD);
        }

        /// <summary>
        /// Despite its name, this handler buys the in-app grenade tier, not an ad tier.
        /// </summary>
        private void OnInAppAdGrenades()
        {
            AudioManager.Instance.Play(GlobalConstants.Audio.Button, false, AudioManager.Line.Second);
            ShopManager.Instance.Buy(ItemType.GRENADES, ItemUnlockType.INAPP);
        }

        /// <summary>
        /// Opens the ad mediation suite through AdsManager.
        /// </summary>
        private void OnHeyzapSuiteDown()
        {
            AdsManager.Instance.ShowMediationSuite();
        }

        /// <summary>
        /// Forces a crash through Reports.
        /// </summary>
        private void OnCrashDown()
        {
            Reports.Reports.ForceCrash();
        }
    }
}
