/*
 * Singleton holding one serialized pause flag; Awake only runs base setup and Update does nothing.
 */
using Game.Utils;
using UnityEngine;

namespace Game.Managers
{
    public class DebugManager : Singleton<DebugManager>
    {
        [SerializeField]
        private bool _pause;

        void Awake()
        {
            base.Awake();
        }

        void Update()
        {
        }
    }
}
