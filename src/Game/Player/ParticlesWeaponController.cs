/*
 * A pooled weapon particle effect. Play starts the particle system. While it is simulating, each
 * frame the effect sits at the selected weapon's cannon location and mirrors the player's
 * rotation, and once the particles have died it pushes itself back into PoolsManager.
 * IGameObjectPool.Init resets the transform, the flag and the particles so the object can be
 * reused.
 */
using UnityEngine;

using Game.Pools;
using Game.Managers;
using Game.Utils;


namespace Game.Player
{
    public class ParticlesWeaponController : MonoBehaviour, IGameObjectPool
    {
        private GameObject _prefab;

        GameObject IGameObjectPool.Prefab { get { return _prefab; } set { _prefab = value; } }

        private bool _simulating;

        private ParticleSystem _particleSystem;

        private Vector3 _eulerAngles;

        void Awake()
        {
            // The object is its own Prefab for the pool interface.
            _prefab = gameObject;
            _eulerAngles = new Vector3();
            _particleSystem = GetComponent<ParticleSystem>();
        }

        // Update is called once per frame
        void Update()
        {
            if (_simulating)
            {
                gameObject.transform.position = Singleton<InventoryManager>.Instance.SelectedWeapon.Graphics.CanonLocation.position;

                Vector3 rot = Singleton<LevelManager>.Instance.PlayerController.transform.rotation.eulerAngles;
                // Negating pitch and adding 180 to yaw points the effect opposite to the player's
                // facing. For example, a player at (10, 30, 0) gives (-10, 210, 0).
                _eulerAngles.x = -rot.x;
                _eulerAngles.y = rot.y + 180;
                _eulerAngles.z = rot.z;

                gameObject.transform.rotation = Quaternion.Euler(_eulerAngles);
            }

            if (_simulating)
            {
                // The push happens only while simulating. Init then clears the flag, so each play
                // returns the object once.
                if (!_particleSystem.IsAlive())
                {
                    GameObject obj = gameObject;
                    Singleton<Game.Managers.PoolsManager>.Instance.Push(ref obj, true);
                }
            }
        }

        void IGameObjectPool.Init()
        {
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.identity;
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
