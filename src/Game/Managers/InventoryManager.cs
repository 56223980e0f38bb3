/*
 * Holds the inspector-set stats for four item kinds: weapon, grenades, health and armor. Each kind
 * has three variants keyed by ItemUnlockType: NORMAL, AD and INAPP. The Select methods record
 * which variant is active for each kind, and the matching Selected property maps that choice back
 * to its data object through a switch on every read. The data classes expose read-only getters
 * over serialized fields, so their values come from the Unity inspector or from the defaults in
 * the field initializers.
 */
using UnityEngine;
using LabCave;
using Game.Utils;
using Game.Managers;
using System;

using Game.Player;


namespace Game.Managers
{
  public class InventoryManager : Singleton<InventoryManager>
  {
    /// <summary>
    /// Marked Serializable so Unity shows and saves it inline in the manager's inspector. The field
    /// initializers are the values a new entry starts with.
    /// </summary>
    [Serializable]
    public class WeaponData
    {
      [SerializeField] CanonWeaponController _graphics;
      public CanonWeaponController Graphics{get{return _graphics;}}
      [SerializeField] Sprite _sprite;
      public Sprite Sprite{get{return _sprite;}}
      /// <summary>
      /// Starting values until the inspector overrides them: 50 bullets, reload time 2, DPS 10 and
      /// damage 10.
      /// </summary>
      [SerializeField] int _maxBullets = 50;
      public int MaxBullets{get{return _maxBullets;}}
      [SerializeField] float _reloadTime = 2;
      public float ReloadTime{get{return _reloadTime;}}
      [SerializeField] float _DPS = 10;
      public float DPS{get{return _DPS;}}
      [SerializeField] float _damage = 10;
      public float Damage{get{return _damage;}}
    }

    [Serializable]
    public class GrenadesData
    {
      [SerializeField] Sprite _sprite;
      public Sprite Sprite{get{return _sprite;}}
      /// <summary>
      /// Starts at 10 until set in the inspector.
      /// </summary>
      [SerializeField] float _secondsCoolDown = 10;
      public float SecondsCoolDown{get{return _secondsCoolDown;}}
    }

    [Serializable]
    public class HealthData
    {
      /// <summary>
      /// Starts at 100 until set in the inspector.
      /// </summary>
      [SerializeField] float _life = 100;
      public float Life{get{return _life;}}
    }

    [Serializable]
    public class ArmorData
    {
      /// <summary>
      /// Starts at 100 until set in the inspector.
      /// </summary>
      [SerializeField] float _armor = 100;
      public float Armor{get{return _armor;}}
    }

    /// <summary>
    /// Three variants per item kind. The Selected properties below choose among them using the
    /// stored ItemUnlockType.
    /// </summary>
    [Header("Weapon Data")]
    [SerializeField] WeaponData _weaponNormal;
    public WeaponData WeaponNormal{get{return _weaponNormal;}}
    [SerializeField] WeaponData _weaponAd;
    public WeaponData WeaponAd{get{return _weaponAd;}}
    [SerializeField] WeaponData _weaponInApp;
    public WeaponData WeaponInApp{get{return _weaponInApp;}}
    [Header("Grenades Data")]
    [SerializeField] GrenadesData _grenadesNormal;
    public GrenadesData GrenadesNormal{get{return _grenadesNormal;}}
    [SerializeField] GrenadesData _grenadesAd;
    public GrenadesData GrenadesAd{get{return _grenadesAd;}}
    [SerializeField] GrenadesData _grenadesInApp;
    public GrenadesData GrenadesInApp{get{return _grenadesInApp;}}
    [Header("Health Data")]
    [SerializeField] HealthData _healthNormal;
    public HealthData HealthNormal{get{return _healthNormal;}}
    [SerializeField] HealthData _healthAd;
    public HealthData HealthAd{get{return _healthAd;}}
    [SerializeField] HealthData _healthInApp;
    public HealthData HealthInApp{get{return _healthInApp;}}
    [Header("Armor Data")]
    [SerializeField] ArmorData _armorNormal;
    public ArmorData ArmorNormal{get{return _armorNormal;}}
    [SerializeField] ArmorData _armorAd;
    public ArmorData ArmorAd{get{return _armorAd;}}
    [SerializeField] ArmorData _armorInApp;
    public ArmorData ArmorInApp{get{return _armorInApp;}}

    /// <summary>
    /// Zero-initialized by C#, so until SelectWeapon is called the selection is whichever
    /// ItemUnlockType member has value 0. The same holds for the other three selections.
    /// </summary>
    ItemUnlockType _selectedWeapon;
    public WeaponData SelectedWeapon
    {
      get
      {
        switch (_selectedWeapon)
        {
          case ItemUnlockType.NORMAL:
            return _weaponNormal;
          case ItemUnlockType.AD:
            return _weaponAd;
          case ItemUnlockType.INAPP:
            return _weaponInApp;
        }

        // Reached only for an ItemUnlockType value that has no case above, in which case callers
        // get null.
        return null;
      }
    }
    ItemUnlockType _selectedGrenades;
    public GrenadesData SelectedGrenades
    {
      get
      {
        switch (_selectedGrenades)
        {
          case ItemUnlockType.NORMAL:
            return _grenadesNormal;
          case ItemUnlockType.AD:
            return _grenadesAd;
          case ItemUnlockType.INAPP:
            return _grenadesInApp;
        }

        return null;
      }
    }
    ItemUnlockType _selectedHealth;
    public HealthData SelectedHealth
    {
      get
      {
        switch (_selectedHealth)
        {
          case ItemUnlockType.NORMAL:
            return _healthNormal;
          case ItemUnlockType.AD:
            return _healthAd;
          case ItemUnlockType.INAPP:
            return _healthInApp;
        }

        return null;
      }
    }
    ItemUnlockType _selectedArmor;
    public ArmorData SelectedArmor
    {
      get
      {
        switch (_selectedArmor)
        {
          case ItemUnlockType.NORMAL:
            return _armorNormal;
          case ItemUnlockType.AD:
            return _armorAd;
          case ItemUnlockType.INAPP:
            return _armorInApp;
        }

        return null;
      }
    }

    void Awake()
    {
      base.Awake();
    }

    /// <summary>
    /// Only records the choice; no data is copied. SelectedWeapon returns the stored data object
    /// for that variant each time it is read.
    /// </summary>
    public void SelectWeapon(ItemUnlockType itemType)
    {
      _selectedWeapon = itemType;
    }

    public void SelectGrenades(ItemUnlockType itemType)
    {
      _selectedGrenades = itemType;
    }

    public void SelectHealth(ItemUnlockType itemType)
    {
      _selectedHealth = itemType;
    }

    public void SelectArmor(ItemUnlockType itemType)
    {
      _selectedArmor = itemType;
    }
  }
}
