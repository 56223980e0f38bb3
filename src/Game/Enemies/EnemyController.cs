/*
 * Drives one enemy through a small state machine that Update advances each frame. Init loads stats
 * for its Type from the spawner's EnemiesData and sets IDLE, then Move or StartAttack switch it to
 * MOVING or ATTACKING. Hits arrive as OnEnemyHit broadcasts filtered by GameObject: Damage lowers
 * life, stuns the enemy, remembers the state to resume and calls Die at zero. A grenade broadcast
 * kills every registered enemy that is not already dying. Die turns off collision, plays effects,
 * updates level counters and score, and starts a coroutine that sets DEAD once the death animation
 * reports finished.
 */
using System.Collections;
using Game.Events;
using Game.Managers;
using UnityEngine;
using Game.UI;
using Utils = Game.Utils;
using System.Collections.Generic;

namespace Game.Enemies
{
    [RequireComponent(typeof(AudioSource))]
	public class EnemyController : MonoBehaviour 
	{
		/// <summary>
		/// DYING lasts from Die until the death animation reports it has finished; DEAD follows.
		/// </summary>
		public enum State {IDLE, MOVING, STUN, ATTACKING, DYING, DEAD}

		#region Public properties

        public AnimEnemyController AnimEnemyController
        {
            get { return _animEnemyController; }
        }
				
		public Vector3 Forward {
			get { return _forward; }
		}
				
		public Type Type {
			get { return _type; }
		}
		
		public State CurrentState {
			get { return _currentState; }
		}
		
		#endregion
		
		#region Private variables

		[SerializeField] private ParticlesEnemyController	_enemyParticleController 	= null;
		[SerializeField] private AnimEnemyController		_animEnemyController 		= null;
        [SerializeField] private LifeBar                    _lifeBar                    = null;
		[SerializeField] private Type                       _type;
			
		private AudioSource				_audioSource						= null;		
		private State 					_currentState 						= State.IDLE;
		private State 					_previousState 						= State.IDLE;
		private Vector3					_cachedDisplacement 				= Vector3.zero;
		private Vector3 				_direction							= Vector3.zero;
		private Vector3 				_forward 							= Vector3.zero;
		private DefaultEventsCenter 	_cachedEnemiesEventsCenter			= null;
		private IEnumerator 			_dieProgress						= null;
		/// <summary>
		/// Init overwrites life, speed and damage from EnemyData; attack rate and stun time keep
		/// these defaults.
		/// </summary>
		private float					_life								= 100f;
		private Collider				_collider							= null;
		private float					_speed								= 0.1f;
		private float					_damage								= 10f;
		private float					_attackRate							= 1f;
		/// <summary>
		/// Earliest Time.time at which Attack may broadcast again; starting at 0 lets the first
		/// attack land at once.
		/// </summary>
		private float					_nextAttackAvaliable				= 0;
		private float					_stunTime							= 1f;
		/// <summary>
		/// Time.time at which the current stun ends; each new hit pushes it forward.
		/// </summary>
		private float					_stunRelease						= 0;

		#endregion

		#region MonoBehaviour methods

		void Awake()
		{
			_collider 		= GetComponent<Collider> ();
            _audioSource    = GetComponent<AudioSource>();
        }

		void OnEnable() 
		{
			// The event center is fetched once and reused, so OnDisable unregisters from the same
			// center it registered with.
			if (_cachedEnemiesEventsCenter == null)
			{
                _cachedEnemiesEventsCenter = Utils.Singleton<EventsManager>.Instance.GetEventCenter<DefaultEventsCenter>();
			}
			
			_cachedEnemiesEventsCenter.Register(DefaultEventsCenter.OnEnemyHit, 		  OnEnemyHit);
			_cachedEnemiesEventsCenter.Register(DefaultEventsCenter.OnPlayerThrowGrenade, OnEnemyThrowGrenade);
		}
		
		void OnDisable()
		{
			_cachedEnemiesEventsCenter.UnRegister(DefaultEventsCenter.OnEnemyHit,		  OnEnemyHit);
			_cachedEnemiesEventsCenter.UnRegister(DefaultEventsCenter.OnPlayerThrowGrenade, OnEnemyThrowGrenade);
		}
				
		void Update () 
		{
			switch (_currentState)
			{
				case State.MOVING:
				{	
					_cachedDisplacement = transform.position;

					// The step is not scaled by Time.deltaTime, so speed is in units per frame:
					// speed 0.1 at 60 fps covers about 6 units a second.
					transform.position += _direction * _speed;
				}
				break;
				case State.STUN:
				{	
					// Once the stun time passes, the state saved before the first hit is restored;
					// an attack also restarts its animation through StartAttack.
					if (Time.time > _stunRelease)
					{
						if (_previousState == State.MOVING)
						{
							Move (Forward);
						}
						else if (_previousState == State.ATTACKING)
						{
							StartAttack();
						}

						_currentState = _previousState;
					}
				}
				break;
				case State.ATTACKING:
				{	
					Attack();
				}
				break;
			}
		}
		
		#endregion
		
		#region Public and Internal methods

		/// <summary>
		/// Must run before the enemy acts, because the stats come from here; it also turns back on
		/// the collider and life bar that Die switches off.
		/// </summary>
		public void Init()
		{
			EnemyData enemyData = Utils.Singleton<EnemySpawnerManager>.Instance.EnemiesData.GetData (_type);

			_life 	 = enemyData.Life;
			_speed 	 = enemyData.Speed;
			_damage	 = enemyData.Damage;

			_animEnemyController.ApplyRootMotion (false);

			_collider.enabled = true;

            _lifeBar.UpdateMaxLife(_life);
            _lifeBar.gameObject.SetActive (true);

            _animEnemyController.Init ();
			_currentState = State.IDLE;
		}

		/// <summary>
		/// The body turns fully toward the player, but _forward is flattened to the ground plane:
		/// an offset of (3, 5, 4) becomes (3, 0, 4) and normalizes to (0.6, 0, 0.8).
		/// </summary>
		public void LookPlayer()
		{
			transform.LookAt (Utils.Singleton<Game.Managers.LevelManager>.Instance.PlayerController.transform);

			Vector3 forward = Utils.Singleton<Game.Managers.LevelManager>.Instance.PlayerController.transform.position - transform.position;
			forward.y = 0;

			_forward = forward;
			_forward.Normalize ();
		}

		/// <summary>
		/// Ignored while STUN or DEAD, so a stunned enemy keeps its stored direction.
		/// </summary>
		public void Move (Vector3 direction)
		{
			if (_currentState != State.STUN && _currentState != State.DEAD)
			{
				_direction 	   = direction;
				_currentState  = State.MOVING;
			}
		}

		/// <summary>
		/// Has no state guard, so it overrides whatever state the enemy is in.
		/// </summary>
		public void StartAttack()
		{
			_animEnemyController.StartAttacking ();
			_currentState = State.ATTACKING;
		}

		/// <summary>
		/// Runs every frame in ATTACKING but broadcasts at most once per _attackRate seconds: with
		/// a rate of 1, a hit at 2.3 s allows the next at 3.3 s or later.
		/// </summary>
		void Attack()
		{
			if (Time.time >= _nextAttackAvaliable) 
			{
				MessageWrapperFloat messageWrapperFloat = new MessageWrapperFloat(_damage);
                Utils.Singleton<EventsManager>.Instance.GetEventCenter<DefaultEventsCenter>().Broadcast(DefaultEventsCenter.OnPlayerHit, this, messageWrapperFloat);
			
				_nextAttackAvaliable = Time.time + _attackRate;
			}
		}

		/// <summary>
		/// Life is clamped at zero, so life 30 with damage 40 becomes exactly 0 and triggers Die.
		/// _previousState is saved only when not already stunned, so repeated hits keep the state
		/// from before the first stun.
		/// </summary>
		void Damage(float damage)
		{
			if (_life - damage > 0f)
			{
				_life -= damage;
			}
			else
			{
				_life = 0f;
			}

			_stunRelease  = Time.time + _stunTime;

			_animEnemyController.StartStun ();

			if (_currentState != State.STUN)
			{
				_previousState = _currentState;
			}

			_currentState = State.STUN;

			_lifeBar.UpdateLife(_life);
			
			if (_life == 0f)
			{
				Die ();
			}
		}
				
		void Die()
		{
			_animEnemyController.ApplyRootMotion(true);

			_collider.enabled = false;
					
			_dieProgress = DieProgress ();
			_animEnemyController.StartDeath ();
			StartCoroutine (_dieProgress);
					
			_lifeBar.gameObject.SetActive(false);

            Utils.Singleton<AudioManager>.Instance.PlayExtern (GlobalConstants.Audio.RobotDeath, _audioSource, false);

            // The death particles are taken from the pool and placed one unit above the enemy's
            // position.
            GameObject particle = Utils.Singleton<PoolsManager>.Instance.Pull(_enemyParticleController.gameObject, false, true);
			Vector3 particlePosition = transform.position;
			particlePosition.y ++;
			particle.transform.position  = particlePosition;
			particle.GetComponent<ParticlesEnemyController>().Play();
					
			// The kill counters and score are updated before CheckUnlockAchievement, so that check
			// already counts this kill.
			UpdateLevelManagerData();

            Utils.Singleton<LevelManager>.Instance.CheckUnlockAchievement();

			// Set last; the grenade handler reads DYING to avoid killing and scoring the same
			// enemy twice.
			_currentState = State.DYING;
		}
				
		void UpdateLevelManagerData()
		{
			switch (_type)
			{
				case Type.NORMAL:
				{
					Utils.Singleton<LevelManager>.Instance.NumberNormalEnemiesEliminated ++;
				}
				break;
				
				case Type.FAST:
				{
					Utils.Singleton<LevelManager>.Instance.NumberFastEnemiesEliminated ++;
				}
				break;
				
				case Type.HEAVY:
				{
					Utils.Singleton<LevelManager>.Instance.NumberHeavyEnemiesEliminated ++;
				}
				break;
			}
			
			EnemyData enemyData = Utils.Singleton<EnemySpawnerManager>.Instance.EnemiesData.GetData(_type);
			
            Utils.Singleton<LevelManager>.Instance.Score += enemyData.Score;
		}
		
		/// <summary>
		/// Polls the death animation every 0.1 s; when it reports finished, it broadcasts
		/// OnEnemyDie with an empty message, stops the animation and marks the enemy DEAD.
		/// </summary>
		IEnumerator DieProgress()
		{
			while(true)
			{
				bool finish = _animEnemyController.CheckDieFinish();
				
				if (finish)
				{
				    MessageWrapper messageWrapper	= new MessageWrapper();	
					
					Utils.Singleton<EventsManager>.Instance.GetEventCenter<DefaultEventsCenter>().Broadcast(DefaultEventsCenter.OnEnemyDie, this, messageWrapper);
					
					_animEnemyController.Stop();
					
					_currentState = State.DEAD;
				}
				
				yield return new WaitForSeconds(0.1f);
			}
		}
		
		#endregion
		
		#region Service methods
	
		#region Observer events response
		
		void OnEnemyHit (MonoBehaviour sender, MessageWrapper e)
		{	
			// Every enemy receives each hit broadcast, so the cast assumes the payload type and
			// the GameObject check picks out the target.
			MessageWrapperFloatGameObject data = (MessageWrapperFloatGameObject)e;
			
			if (data.MessageGameObject == gameObject)
			{
				Damage (data.FloatValue);
			}
		}
		
		/// <summary>
		/// Kills outright by zeroing life and calling Die directly, so no stun is applied.
		/// </summary>
		void OnEnemyThrowGrenade (MonoBehaviour sender, MessageWrapper e)
		{
			if (_currentState == State.DYING || _currentState == State.DEAD)	
			{
				return;
			}

			_life = 0f;
		
			_lifeBar.UpdateLife(_life);
		
			Die();
		}
		
		#endregion
					
		#endregion
	}
}
