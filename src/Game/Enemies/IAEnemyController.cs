/*
 * Runs a small state machine over EnemyController. After pool Init, the enemy turns toward the
 * player once and then moves forward every frame, until a trigger contact starts an attack or the
 * controller reports dying.
 */
namespace Game.Enemies
{
	[UnityEngine.RequireComponent( typeof( EnemyController ) )]
	public class IAEnemyController : UnityEngine.MonoBehaviour, Game.Pools.IGameObjectPool
	{
		private enum State
		{
			IDLE,
			MOVING,
			ATTACKING,
			DYING
		}

		private UnityEngine.GameObject _prefab;

		private EnemyController _enemyController;
		private State _currentState = State.MOVING;

		UnityEngine.GameObject Game.Pools.IGameObjectPool.Prefab { get { return _prefab; } set { _prefab = value; } }

		private void Awake()
		{
			_enemyController = this.GetComponent<EnemyController>();
		}

		/// <summary>
		/// The dying check runs before the switch, so it takes effect in the same frame. ATTACKING
		/// and DYING have no case, so Update issues no movement in those states.
		/// </summary>
		private void Update()
		{
			if( _enemyController.CurrentState == EnemyController.State.DYING )
            {
				_currentState = State.DYING;
            }

			switch( _currentState )
			{
				case State.IDLE:
					_enemyController.LookPlayer();
					_currentState = State.MOVING;
					break;
				case State.MOVING:
					_enemyController.Move( _enemyController.Forward );
					break;
			}
		}

		private void OnTriggerEnter( UnityEngine.Collider other )
		{
			_enemyController.StartAttack();
			_currentState = State.ATTACKING;
		}

		void Game.Pools.IGameObjectPool.Init()
		{
			_enemyController.Init();

			_currentState = State.IDLE;
		}
	}	
}
