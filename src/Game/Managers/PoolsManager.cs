using System.Collections.Generic;
using Game.Pools;
using Game.Utils;
using UnityEngine;

namespace Game.Managers
{
    /// <summary>
    /// Keeps inactive copies of prefabs for reuse. The copies listed in _pools are made in Start,
    /// and OnLoaded is raised once, in the first Update, after every Start has subscribed.
    /// </summary>
    public class PoolsManager : Singleton<PoolsManager>
    {
        [System.Serializable]
        public class Pool
        {
            [SerializeField] private GameObject _prefab;
            [SerializeField] private int _amount;

            public GameObject Prefab { get { return _prefab; } }
            public int Amount { get { return _amount; } }
        }

        public event System.Action OnLoaded;

        [SerializeField]
        private List<Pool> _pools;

        private Dictionary<GameObject, Queue<GameObject>> _pooled;
        private bool _loaded;

        void Awake()
        {
            base.Awake();

            _pooled = new Dictionary<GameObject, Queue<GameObject>>();
        }

        void Start()
        {
            for (int i = 0; i < _pools.Count; i++)
            {
                for (int j = 0; j < _pools[i].Amount; j++)
                {
                    GameObject obj = Instantiate(_pools[i].Prefab);
                    obj.SetActive(false);
                    GetQueue(_pools[i].Prefab).Enqueue(obj);
                }
            }
        }

        void Update()
        {
            if (!_loaded)
            {
                _loaded = true;

                if (OnLoaded != null)
                {
                    OnLoaded();
                }
            }
        }

        /// <summary>
        /// An inactive copy of the prefab, or a new one when none is left. It is activated first, so
        /// its Awake has run before it learns its prefab and, when init is true, is reset.
        /// </summary>
        public GameObject Pull(GameObject prefab, bool init = true, bool active = true)
        {
            Queue<GameObject> queue = GetQueue(prefab);
            GameObject obj = queue.Count > 0 ? queue.Dequeue() : Instantiate(prefab);

            obj.SetActive(true);

            IGameObjectPool[] pooled = obj.GetComponents<IGameObjectPool>();
            for (int i = 0; i < pooled.Length; i++)
            {
                pooled[i].Prefab = prefab;

                if (init)
                {
                    pooled[i].Init();
                }
            }

            obj.SetActive(active);

            return obj;
        }

        /// <summary>
        /// Deactivates the object and keeps it for its prefab; the caller's reference is cleared.
        /// </summary>
        public void Push(ref GameObject obj, bool init = false)
        {
            IGameObjectPool[] pooled = obj.GetComponents<IGameObjectPool>();
            if (init)
            {
                for (int i = 0; i < pooled.Length; i++)
                {
                    pooled[i].Init();
                }
            }

            obj.SetActive(false);

            if (pooled.Length > 0 && !GetQueue(pooled[0].Prefab).Contains(obj))
            {
                GetQueue(pooled[0].Prefab).Enqueue(obj);
            }

            obj = null;
        }

        private Queue<GameObject> GetQueue(GameObject prefab)
        {
            if (!_pooled.ContainsKey(prefab))
            {
                _pooled.Add(prefab, new Queue<GameObject>());
            }

            return _pooled[prefab];
        }
    }
}
