namespace Game.Pools
{
	/// <summary>
	/// Implemented by components of pooled objects: the prefab they were pulled for, and the reset
	/// that runs on reuse.
	/// </summary>
	public interface IGameObjectPool
	{
		UnityEngine.GameObject Prefab { get; set; }

		void Init();
	}
}
