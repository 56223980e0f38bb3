/*
 * Maps an enemy Type to one of three EnemyData assets set in the inspector, and returns null for
 * any Type other than NORMAL, FAST or HEAVY.
 */
using System;
using UnityEngine;

namespace Game.Enemies
{
	[Serializable]
	public class EnemiesData 
	{
		[SerializeField] private EnemyData _normal;
		[SerializeField] private EnemyData _fast;
		[SerializeField] private EnemyData _heavy;

		public EnemyData GetData(Type type)
		{
			switch (type)
			{
			case Type.NORMAL:
				return _normal;

			case Type.FAST:
				return _fast;

			case Type.HEAVY:
				return _heavy;

			}

			return null;
		}
	}
}
