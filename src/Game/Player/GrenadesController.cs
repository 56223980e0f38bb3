/*
 * Controls grenade throws with a cooldown. Init loads the cooldown length from the inventory's
 * selected grenades and resets the counters. Throw counts the throw when not cooling down,
 * broadcasts OnPlayerThrowGrenade, plays the explosion sound and enters COOLDOWN. Update returns
 * to IDLE once Time.time passes the stored deadline. Init must run first, or the cooldown length
 * is whatever was serialized.
 */
using UnityEngine;

using Game.Events;
using Game.Managers;
using Game.Utils;

namespace Game.Player
{
    [RequireComponent(typeof(AudioSource))]
    public class GrenadesController : MonoBehaviour
    {
        public enum State
        {
            IDLE,
            COOLDOWN
        }

        [SerializeField]
        private float _secondsCoolDown;

        private AudioSource _audioSource;

        private State _currentState;

        /// <summary>
        /// Absolute Time.time at which the cooldown ends.
        /// </summary>
        private float _nextGrenadeAvaliable;
        private int _numberGrenadesThrown;

        public float SecondsCoolDown { get { return _secondsCoolDown; } }
        public State CurrentState { get { return _currentState; } }
        public float NextGrenadeAvaliable { get { return _nextGrenadeAvaliable; } }
        public int CurrentSecondsCoolDown
        {
            get
            {
                if (_currentState == State.COOLDOWN)
                {
                    // The cast truncates toward zero, so 2.7 seconds left reads as 2.
                    return (int)(_nextGrenadeAvaliable - Time.time);
                }
                else
                {
                    return 0;
                }
            }
        }
        public int NumberGrenadesThrown { get { return _numberGrenadesThrown; } }

        void Awake()
        {
            _audioSource = GetComponent<AudioSource>();

        }

        // Update is called once per frame
        void Update()
        {
            switch (_currentState)
            {
                case State.COOLDOWN:
                    // The comparison is strict, so the state flips on the first frame after the
                    // deadline.
                    if (Time.time > _nextGrenadeAvaliable)
                        _currentState = State.IDLE;
                    break;
            }
        }

        public void Init()
        {
            _nextGrenadeAvaliable = 0;
            _numberGrenadesThrown = 0;

            _secondsCoolDown = Singleton<InventoryManager>.Instance.SelectedGrenades.SecondsCoolDown;
            _currentState = State.IDLE;
        }

        public void Throw()
        {
            if (_currentState != State.COOLDOWN)
            {
                _numberGrenadesThrown++;

                // The wrapper carries no data; listeners get only the sender.
                MessageWrapper wrapper = new MessageWrapper();
                Singleton<EventsManager>.Instance.GetEventCenter<DefaultEventsCenter>().Broadcast(DefaultEventsCenter.OnPlayerThrowGrenade, this, wrapper);

                // For example, throwing at Time.time 10 with a 5-second cooldown gives 15. At
                // 10.5, CurrentSecondsCoolDown reads 4.
                _nextGrenadeAvaliable = Time.time + _secondsCoolDown;

                Singleton<AudioManager>.Instance.PlayExtern(GlobalConstants.Audio.Explosion, _audioSource, false);

                _currentState = State.COOLDOWN;
            }
        }
    }
}
