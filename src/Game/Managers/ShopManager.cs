using System;
using System.Globalization;
using Game.Utils;
using UnityEngine;

namespace Game.Managers
{
    /// <summary>
    /// Which tier of each item is bought: NORMAL always, AD until its unlock date passes, INAPP
    /// while the store says it is owned. Buying a tier that is already bought selects it.
    /// </summary>
    public class ShopManager : Singleton<ShopManager>
    {
        [SerializeField]
        private int _adUnlockHours = 24;

        public bool NoAds
        {
            get { return PlayerPrefs.GetInt(GlobalConstants.Persistence.NoAds, 0) == 1; }
        }

        void Awake()
        {
            base.Awake();
        }

        public bool CheckBought(ItemType item, ItemUnlockType unlockType, bool select)
        {
            bool bought = false;

            switch (unlockType)
            {
                case ItemUnlockType.NORMAL:
                    bought = true;
                    break;
                case ItemUnlockType.AD:
                    bought = GetUnlockDate(item) > DateTime.Now;
                    break;
                case ItemUnlockType.INAPP:
                    bought = PlayerPrefs.GetInt(GetInAppKey(item), 0) == 1;
                    break;
            }

            if (bought && select)
            {
                Select(item, unlockType);
            }

            return bought;
        }

        public void Buy(ItemType item, ItemUnlockType unlockType)
        {
            if (CheckBought(item, unlockType, true))
            {
                return;
            }

            switch (unlockType)
            {
                case ItemUnlockType.AD:
                    AdsManager.Instance.ShowShopVideo((result) =>
                    {
                        if (result)
                        {
                            PlayerPrefs.SetString(GetDateKey(item), DateTime.Now.AddHours(_adUnlockHours).ToString("o", CultureInfo.InvariantCulture));
                            PlayerPrefs.Save();
                            Select(item, ItemUnlockType.AD);
                        }
                    });
                    break;
                case ItemUnlockType.INAPP:
                    InAppsManager.Instance.BuyProduct(InApps.Prefix + (InApps.Ids)item, (productId) =>
                    {
                        ItemType boughtItem;
                        if (TryGetItem(productId, out boughtItem))
                        {
                            UnlockInAppItem(productId);
                            Select(boughtItem, ItemUnlockType.INAPP);
                        }
                    });
                    break;
            }
        }

        public void UnlockInAppItem(string productId)
        {
            ItemType item;
            if (TryGetItem(productId, out item))
            {
                PlayerPrefs.SetInt(GetInAppKey(item), 1);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// The store does not own the product: its tier is locked again, and an item using it goes
        /// back to the normal tier.
        /// </summary>
        public void TryRefund(string productId)
        {
            ItemType item;
            if (TryGetItem(productId, out item))
            {
                PlayerPrefs.SetInt(GetInAppKey(item), 0);
                PlayerPrefs.Save();

                if (IsInAppSelected(item))
                {
                    Select(item, ItemUnlockType.NORMAL);
                }
            }
        }

        /// <summary>
        /// Time left of the AD unlock as hh:mm:ss, or 00:00:00 when it is locked.
        /// </summary>
        public string GetTimeLeft(ItemType item)
        {
            TimeSpan left = GetUnlockDate(item) - DateTime.Now;
            if (left <= TimeSpan.Zero)
            {
                return "00:00:00";
            }

            return string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
        }

        private DateTime GetUnlockDate(ItemType item)
        {
            DateTime date;
            DateTime.TryParse(PlayerPrefs.GetString(GetDateKey(item), string.Empty), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date);
            return date;
        }

        private bool TryGetItem(string productId, out ItemType item)
        {
            foreach (ItemType candidate in Enum.GetValues(typeof(ItemType)))
            {
                if (productId == InApps.Prefix + (InApps.Ids)candidate)
                {
                    item = candidate;
                    return true;
                }
            }

            item = ItemType.WEAPON;
            return false;
        }

        private string GetInAppKey(ItemType item)
        {
            return GlobalConstants.Persistence.ItemLockPrefix + GlobalConstants.Persistence.ItemLockInAppModifier + item;
        }

        private string GetDateKey(ItemType item)
        {
            switch (item)
            {
                case ItemType.WEAPON:
                    return GlobalConstants.Persistence.NextWeaponLockDate;
                case ItemType.GRENADES:
                    return GlobalConstants.Persistence.NextGrenadesLockDate;
                case ItemType.HEALTH:
                    return GlobalConstants.Persistence.NextHealthLockDate;
            }

            return GlobalConstants.Persistence.NextArmorLockDate;
        }

        private bool IsInAppSelected(ItemType item)
        {
            InventoryManager inventory = InventoryManager.Instance;
            switch (item)
            {
                case ItemType.WEAPON:
                    return inventory.SelectedWeapon == inventory.WeaponInApp;
                case ItemType.GRENADES:
                    return inventory.SelectedGrenades == inventory.GrenadesInApp;
                case ItemType.HEALTH:
                    return inventory.SelectedHealth == inventory.HealthInApp;
            }

            return inventory.SelectedArmor == inventory.ArmorInApp;
        }

        private void Select(ItemType item, ItemUnlockType unlockType)
        {
            switch (item)
            {
                case ItemType.WEAPON:
                    InventoryManager.Instance.SelectWeapon(unlockType);
                    break;
                case ItemType.GRENADES:
                    InventoryManager.Instance.SelectGrenades(unlockType);
                    break;
                case ItemType.HEALTH:
                    InventoryManager.Instance.SelectHealth(unlockType);
                    break;
                case ItemType.ARMOR:
                    InventoryManager.Instance.SelectArmor(unlockType);
                    break;
            }
        }
    }
}
