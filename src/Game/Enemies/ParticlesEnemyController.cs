/*
 * Plays a pooled particle effect and returns its GameObject to the PoolsManager once no particles
 * are alive. Pool Init resets the effect before reuse, and Play starts it.
 */
namespace Game.Enemies
{
	public class ParticlesEnemyController : UnityEngine.MonoBehaviour, Game.Pools.IGameObjectPool
	{
		private UnityEngine.GameObject _prefab;

		private UnityEngine.ParticleSystem _particleSystem;

		/// <summary>
		/// Only Play sets this flag, so an effect that was never played is not pushed back while it
		/// sits idle and empty.
		/// </summary>
		private bool _simulating;

		private void Awake()
		{
			_prefab = this.gameObject;
			_particleSystem = this.GetComponent<UnityEngine.ParticleSystem>();
		}

		private void Update()
		{
			if( _simulating && !_particleSystem.IsAlive() )
			{
				UnityEngine.GameObject obj = this.gameObject;
				Game.Utils.Singleton<Game.Managers.PoolsManager>.Instance.Push( ref obj, true );
			}
		}

		UnityEngine.GameObject Game.Pools.IGameObjectPool.Prefab { get { return _prefab; } set { _prefab = value; } }

		void Game.Pools.IGameObjectPool.Init()
		{
			this.transform.position = UnityEngine.Vector3.zero;

			_simulating = false;

			_particleSystem.Clear();
		}

		public void Play()
		{
			_simulating = true;

			_particleSystem.Play();
		}
	}
}
