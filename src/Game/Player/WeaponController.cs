/*
 * Drives the player's gun as a three-state machine that Update polls each frame. IDLE does
 * nothing, SHOOTING fires whenever Time.time reaches the next allowed shot, and RELOADING refills
 * the magazine once its deadline passes. Init copies the selected weapon's stats from
 * InventoryManager and has to run before shooting, since the magazine size and DPS start at zero.
 * Each shot plays sound and pooled particles and casts a ray from the player camera. When the
 * collider hit carries an EnemyController, the shot broadcasts OnEnemyHit with the weapon's
 * damage; emptying the magazine switches to RELOADING.
 */
using Game.Enemies;
using Game.Events;
using Game.Managers;
using Game.Utils;
using UnityEngine;

namespace Game.Player
{
    /// <summary>
    /// Fires the selected weapon while shooting, one shot every 1 / DPS seconds along the player's
    /// view, and reloads the magazine when it runs empty.
    /// </summary>
    public class WeaponController : MonoBehaviour
    {
        [SerializeField]
        private AnimWeaponController _animWeaponController;
        [SerializeField]
        private AudioWeaponController _audioWeaponController;
        [SerializeField]
        private ParticlesWeaponController _shootParticles;

        private State _currentState;
        private int _maxBullets;
        private int _bullets;
        private float _reloadTime;
        private float _DPS;
        private float _damage;
        private int _numberShots;
        /// <summary>
        /// Starts at 0, so the first SHOOTING frame fires at once.
        /// </summary>
        private float _nextShot;
        private float _reloadFinish;

        public float DPS { get { return _DPS; } }
        public float ReloadTime { get { return _reloadTime; } }
        public int NumberShots { get { return _numberShots; } }

        void Update()
        {
            switch (_currentState)
            {
                case State.SHOOTING:
                    // At most one shot per frame: if a frame is longer than 1 / DPS, the missed
                    // shots are not made up, because the next shot is counted from the current
                    // time.
                    if (Time.time >= _nextShot)
                    {
                        Shoot();
                    }
                    break;
                case State.RELOADING:
                    if (Time.time >= _reloadFinish)
                    {
                        _bullets = _maxBullets;
                        _animWeaponController.StopReloading();
                        _currentState = State.IDLE;
                    }
                    break;
            }
        }

        /// <summary>
        /// Loads the selected weapon's stats and model, and ends any shooting or reloading left
        /// from the last round.
        /// </summary>
        public void Init()
        {
            InventoryManager inventory = Singleton<InventoryManager>.Instance;
            InventoryManager.WeaponData weapon = inventory.SelectedWeapon;

            _maxBullets = weapon.MaxBullets;
            _bullets = _maxBullets;
            _reloadTime = weapon.ReloadTime;
            _DPS = weapon.DPS;
            _damage = weapon.Damage;
            _numberShots = 0;

            // Only the model whose WeaponData equals the selected one stays active; the other two
            // are hidden.
            inventory.WeaponNormal.Graphics.gameObject.SetActive(weapon == inventory.WeaponNormal);
            inventory.WeaponAd.Graphics.gameObject.SetActive(weapon == inventory.WeaponAd);
            inventory.WeaponInApp.Graphics.gameObject.SetActive(weapon == inventory.WeaponInApp);

            // Clears animation flags left by a round that ended mid-shot or mid-reload, since the
            // state is forced to IDLE here without waiting for the reload to finish.
            _animWeaponController.StopShooting();
            _animWeaponController.StopReloading();
            _currentState = State.IDLE;

            _animWeaponController.Init();
        }

        /// <summary>
        /// Refused while reloading.
        /// </summary>
        public bool StartShooting()
        {
            // A press during a reload is dropped, not queued, so holding the button through a
            // reload does not resume fire when it ends.
            if (_currentState == State.RELOADING)
            {
                return false;
            }

            _animWeaponController.StartShooting();
            _currentState = State.SHOOTING;
            return true;
        }

        public void StopShooting()
        {
            // The animation stops in any state, but the state changes only from SHOOTING, so a
            // release during a reload does not cut the reload short.
            _animWeaponController.StopShooting();

            if (_currentState == State.SHOOTING)
            {
                _currentState = State.IDLE;
            }
        }

        void Shoot()
        {
            // For example, DPS 4 spaces shots 1 / 4 = 0.25 s apart.
            _nextShot = Time.time + 1 / _DPS;
            _bullets--;
            _numberShots++;

            _audioWeaponController.Play(GlobalConstants.Audio.Bullet);

            GameObject particle = Singleton<PoolsManager>.Instance.Pull(_shootParticles.gameObject);
            particle.GetComponent<ParticlesWeaponController>().Play();

            // The ray follows the camera's forward axis with no length limit, and only the nearest
            // collider counts, so an enemy behind another collider is not hit.
            Transform view = Singleton<LevelManager>.Instance.PlayerController.Camera.transform;
            RaycastHit hit;
            if (Physics.Raycast(view.position, view.forward, out hit) && hit.collider.GetComponent<EnemyController>() != null)
            {
                MessageWrapperFloatGameObject message = new MessageWrapperFloatGameObject(_damage, hit.collider.gameObject);
                Singleton<EventsManager>.Instance.GetEventCenter<DefaultEventsCenter>().Broadcast(DefaultEventsCenter.OnEnemyHit, this, message);
            }

            // Checked after the shot is made, so the last bullet still fires: a 30-round magazine
            // starts reloading right after the 30th shot.
            if (_bullets == 0)
            {
                StartReloading();
            }
        }

        void StartReloading()
        {
            // The state leaves SHOOTING here without StopShooting being called, and the button may
            // still be held, so the shooting animation is stopped here.
            _animWeaponController.StopShooting();
            _animWeaponController.StartReloading();
            _audioWeaponController.Play(GlobalConstants.Audio.Reload);

            // The reload lasts ReloadTime seconds of scaled time, counted from the shot that
            // emptied the magazine.
            _reloadFinish = Time.time + _reloadTime;
            _currentState = State.RELOADING;
        }

        enum State
        {
            IDLE,
            SHOOTING,
            RELOADING
        }
    }
}
