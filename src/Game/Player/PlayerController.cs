/*
 * Keeps the player's view rotation, armor and life, and passes shooting and grenade setup on to
 * its weapon and grenade controllers. OnEnable subscribes to the player-hit event of the default
 * events center. Each hit carries a float damage value that is taken from armor first, with any
 * overflow carried into life. When life reaches zero, a player-death event is broadcast and a
 * death analytics event is sent. Init resets the view and reloads life and armor from the
 * inventory selection. MoveView adds scaled input to yaw and pitch, clamps both and writes them as
 * euler angles.
 */
using Game.Events;
using Game.Managers;
using Game.Utils;
using UnityEngine;

namespace Game.Player
{
    [RequireComponent(typeof(Camera))]
    public class PlayerController : MonoBehaviour
    {
        [Header("Player")]
        [SerializeField]
        private WeaponController _weaponController;
        [SerializeField]
        private GrenadesController _grenadesController;
        [Header("Camera")]
        [SerializeField]
        private Camera _playerCamera;

        /// <summary>
        /// Becomes SHOOTING when the weapon accepts a start, and IDLE on every stop.
        /// </summary>
        private State _currentState;
        private DefaultEventsCenter _cachedEnemiesEventsCenter;
        private float _yaw;
        private float _pitch;
        /// <summary>
        /// Starts at 100 until Init replaces it with the selected armor's value.
        /// </summary>
        private float _armor = 100;

        [SerializeField]
        private float _sensibilityX = 2.0f;
        [SerializeField]
        private float _sensibilityY = 2.0f;
        /// <summary>
        /// Limits pitch, the rotation about X, to the range from minus this value to plus it, for
        /// example -50 to 50 degrees.
        /// </summary>
        [SerializeField]
        private float _maxXRotation = 50;
        /// <summary>
        /// Limits yaw, the rotation about Y, in the same symmetric way.
        /// </summary>
        [SerializeField]
        private float _maxYRotation = 50;

        /// <summary>
        /// Reused by MoveView, which never writes its z, so the view never rolls.
        /// </summary>
        private Vector3 _cachedEulerAngled = new Vector3(0, 0, 0);
        private float _life = 100;

        public float Armor { get { return _armor; } }
        public float Life { get { return _life; } }

        public WeaponController WeaponController { get { return _weaponController; } }
        public GrenadesController GrenadesController { get { return _grenadesController; } }
        public Camera Camera { get { return _playerCamera; } }

        void OnEnable()
        {
            // The cache check keeps a second OnEnable from registering the handler twice. If
            // EventsManager does not exist yet, nothing is registered and a later enable tries
            // again.
            if (_cachedEnemiesEventsCenter == null && EventsManager.Instance != null)
            {
                _cachedEnemiesEventsCenter = EventsManager.Instance.GetEventCenter<DefaultEventsCenter>();
                _cachedEnemiesEventsCenter.Register(DefaultEventsCenter.OnPlayerHit, OnPlayerHit);
            }
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void Init()
        {
            _yaw = 0;
            _pitch = 0;
            transform.eulerAngles = Vector3.zero;
            transform.rotation = Quaternion.identity;
            // Needs an InventoryManager instance with a selected health and armor.
            _life = InventoryManager.Instance.SelectedHealth.Life;
            _armor = InventoryManager.Instance.SelectedArmor.Armor;
            _weaponController.Init();
            _grenadesController.Init();
        }

        public void MoveView(float x, float y)
        {
            // Pitch is subtracted, so positive y gives a negative X rotation. For example, with
            // sensitivity 2 and y = 1, pitch goes from 0 to -2.
            _yaw += _sensibilityX * x;
            _pitch -= _sensibilityY * y;

            if (_pitch > _maxXRotation)
                _pitch = _maxXRotation;
            if (_pitch < -_maxXRotation)
                _pitch = -_maxXRotation;

            // For example, with yaw 49 and x = 3 at sensitivity 2, the sum is 55, which clamps to
            // 50.
            if (_yaw > _maxYRotation)
                _yaw = _maxYRotation;
            if (_yaw < -_maxYRotation)
                _yaw = -_maxYRotation;
            
            _cachedEulerAngled.x = _pitch;
            _cachedEulerAngled.y = _yaw;
            transform.eulerAngles = _cachedEulerAngled;
        }

        public void StartShooting()
        {
            // The state changes only when the weapon reports that shooting started.
            if (_weaponController.StartShooting())
            {
                _currentState = State.SHOOTING;
            }
        }

        public void StopShooting()
        {
            _weaponController.StopShooting();
            // Set to IDLE even if shooting never started.
            _currentState = State.IDLE;
        }

        void Damage(Enemies.EnemyController enemy, float damage)
        {
            // A dead player takes no more hits, so Die runs once.
            if (_life == 0)
                return;

            // The branch depends on armor before the hit, and DamageArmor passes any overflow on
            // to life.
            if (_armor > 0)
                DamageArmor(damage);
            else
                DamageLife(damage);

            // Checked after the hit, so the hit that empties life is the one that triggers Die.
            if (_life == 0)
                Die(enemy);
        }

        void DamageArmor(float damage)
        {
            if (_armor - damage > 0)
            {
                _armor -= damage;
            }
            else
            {
                // In this branch damage is at least armor, so this equals damage minus armor. For
                // example, armor 10 and damage 25 gives armor 0 and 15 to life.
                damage = Mathf.Abs(_armor - damage);
                _armor = 0;

                DamageLife(damage);
            }
        }

        void DamageLife(float damage)
        {
            // Life is clamped at 0 instead of going negative, so the exact zero checks in Damage
            // hold.
            if (_life - damage > 0)
            {
                _life -= damage;
            }
            else
            {
                _life = 0;
            }
        }

        void Die(Enemies.EnemyController enemy)
        {
            MessageWrapper wrapper = new MessageWrapper();
            // Sent with this controller as sender and an empty wrapper.
            EventsManager.Instance.GetEventCenter<DefaultEventsCenter>().Broadcast(DefaultEventsCenter.OnPlayerDie, this, wrapper);
            AnalyticsManager.Instance.SendEventDead(EnemySpawnerManager.Instance.Wave, (int)enemy.Type, LevelManager.Instance.NumberNormalEnemiesEliminated, LevelManager.Instance.NumberFastEnemiesEliminated, LevelManager.Instance.NumberHeavyEnemiesEliminated, _weaponController.NumberShots, _grenadesController.NumberGrenadesThrown);
        }

        void OnPlayerHit(MonoBehaviour sender, MessageWrapper e)
        {
            // The sender must carry an EnemyController, and the message must be a
            // MessageWrapperFloat, or the cast throws InvalidCastException.
            Damage(sender.GetComponent<Enemies.EnemyController>(), ((MessageWrapperFloat)e).FloatValue);
        }

        enum State
        {
            IDLE,
            REALOADING,
            SHOOTING
        }
    }
}
