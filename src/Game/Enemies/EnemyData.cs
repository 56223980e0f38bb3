/*
 * Holds per-enemy tuning values that are set in the Unity inspector and exposes them read-only.
 */
namespace Game.Enemies
{
	[System.Serializable]
	public class EnemyData
	{
		[UnityEngine.SerializeField]
		private float _life = 100.0f;
		[UnityEngine.SerializeField]
		private float _speed = 0.1f;
		[UnityEngine.SerializeField]
		private float _damage = 10.0f;
		[UnityEngine.SerializeField]
		private int _score = 100;

		/// <summary>
		/// This field is not serialized and is never assigned, so Points always returns 1.
		/// </summary>
		private int _points = 1;

		/// <summary>
		/// The inspector limits this value to a slider from 0 to 1.
		/// </summary>
		[UnityEngine.SerializeField]
		[UnityEngine.Range( 0.0f, 1.0f )]
		private float _probability = 1.0f;

		public float Life { get { return _life; } }
		public float Speed { get { return _speed; } }
		public float Damage { get { return _damage; } }
		public int Points { get { return _points; } }
		public int Score { get { return _score; } }
		public float Probability { get { return _probability; } }
	}
}
