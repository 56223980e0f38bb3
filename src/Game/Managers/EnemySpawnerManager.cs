/*
 * Runs enemy waves as a per-frame state machine. Each wave gets a point budget, and enemies are
 * pulled from a pool at random unlocked spawn points until that budget is spent. The next wave is
 * scheduled once every tracked enemy has died, with a larger budget, a shorter spawn interval and
 * more unlocked points. Init must follow Start because it registers with the events center cached
 * there, and Stop must follow Init because it clears the unlock route that Init builds. Wave
 * starts and ends are reported to AnalyticsManager.
 */
using Game.Enemies;
using Game.Events;
using Game.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Managers
{
    public class EnemySpawnerManager : Singleton<EnemySpawnerManager>
    {
        [Header("Spawn")]
        [SerializeField]
        private int _initialSpawnPointsUnlocked = 1;
        [SerializeField]
        private int _spawnPointsUnlockIncreasePerWave = 1;
        /// <summary>
        /// Upper bound of the random offset added to a spawn point's x and z.
        /// </summary>
        [SerializeField]
        private float _spawnPointRadio = 15f;
        [Header("Points")]
        [SerializeField]
        private int _initialPoints = 10;
        [SerializeField]
        private int _pointsIncreasePerWave = 2;
        [Header("Time")]
        [SerializeField]
        private float _maxSpawnTime = 3;
        [SerializeField]
        private float _minSpawnTime = 0.5f;
        /// <summary>
        /// With the defaults of 3, 0.5 and 0.5, the interval goes 3, 2.5, 2, 1.5, 1, 0.5 and then
        /// stays at 0.5 from the fifth finished wave on.
        /// </summary>
        [SerializeField]
        private float _reductionSpawnTime = 0.5f;
        [SerializeField]
        private float _timeBetweenWaves = 5;

        /// <summary>
        /// Stays at its default IDLE until Init runs, so Update does nothing before then.
        /// </summary>
        private State _currentState;

        [Header("References")]
        [SerializeField]
        private EnemyController _normal;
        [SerializeField]
        private EnemyController _fast;
        [SerializeField]
        private EnemyController _heavy;
        [SerializeField]
        private GameObject[] _spawnPoints;
        [Header("Data")]
        [SerializeField]
        private EnemiesData _enemiesData;

        /// <summary>
        /// Indexes into _spawnPoints in the order they unlock; it is consumed by UnlockSpawnPoint.
        /// </summary>
        private Queue<int> _spawnPointsRoute;
        private List<GameObject> _avaliableSpawnPoints;
        
        public EnemiesData EnemiesData
        {
            get
            {
                return _enemiesData;
            }
        }

        /// <summary>
        /// Enemies pulled and not yet reported dead; a wave only finishes when this list is empty.
        /// </summary>
        private List<GameObject> _spawnedEnemies;
        /// <summary>
        /// Indicates number of current wave
        /// </summary>
        public int Wave
        {
            get
            {
                return _wave;
            }
        }

        /// <summary>
        /// Created once and reused by every later Init.
        /// </summary>
        private System.Random seed;

        private DefaultEventsCenter _cachedEnemiesEventsCenter;

        /// <summary>
        /// Init never sets this value, so when a wave starts it is usually already past and the
        /// first enemy appears on the first SPAWNING frame.
        /// </summary>
        private float _nextEnemySpawn;
        private float _nextWaveSpawn;
        private float _currentEnemySpawnTime;

        /// <summary>
        /// _points is the budget left in the current wave, and _maxPoints is the full budget each
        /// wave starts with.
        /// </summary>
        private int _points;
        private int _maxPoints;
        private int _wave;

        private void Awake()
        {
            base.Awake();
            _avaliableSpawnPoints = new List<GameObject>();
            _spawnedEnemies = new List<GameObject>();
        }

        private void Start()
        {
            _cachedEnemiesEventsCenter = EventsManager.Instance.GetEventCenter<DefaultEventsCenter>();
        }

        private void Update()
        {
            // The cycle is WAITING, then SPAWNING until the budget reaches zero, then
            // WAITING_ENEMY_DIE until the list empties, then back to WAITING.
            switch (_currentState)
            {
                case State.WAITING:
                        if (Time.time > _nextWaveSpawn)
                        {
                            StartSpawnWave();
                        }
                    break;
                case State.SPAWNING:
                        if (Time.time > _nextEnemySpawn)
                        {
                            SpawnEnemy();
                        }
                    break;
                case State.WAITING_ENEMY_DIE:
                        if (_spawnedEnemies.Count == 0)
                        {
                            FinishSpawnWave();
                        }
                    break;
            }
        }

        public void Init()
        {
            _points = _initialPoints;
            _maxPoints = _initialPoints;
            _wave = 0;

            // The first wave starts _timeBetweenWaves seconds after Init.
            _nextWaveSpawn = Time.time + _timeBetweenWaves;
            _currentEnemySpawnTime = _maxSpawnTime;

            // The route must exist before the loop below, because UnlockSpawnPoint dequeues from
            // it.
            GenerateSpawPointUnlockRoute();
            for (int i = 0; i < _initialSpawnPointsUnlocked; i++)
            {
                UnlockSpawnPoint();
            }

            // This registration is paired with UnRegister in Stop.
            _cachedEnemiesEventsCenter.Register(DefaultEventsCenter.OnEnemyDie, OnEnemyDie);

            _currentState = State.WAITING;
        }

        public void Stop()
        {
            GameObject enemy = null;
            for (int i = 0; i < _spawnedEnemies.Count; i++)
            {
                enemy = _spawnedEnemies[i];
                PoolsManager.Instance.Push(ref enemy);
            }

            _spawnPointsRoute.Clear();
            _spawnedEnemies.Clear();
            _avaliableSpawnPoints.Clear();

            _cachedEnemiesEventsCenter.UnRegister(DefaultEventsCenter.OnEnemyDie, OnEnemyDie);

            _currentState = State.IDLE;
        }

        private void GenerateSpawPointUnlockRoute()
        {
            if (seed == null)
            {
                seed = new System.Random();
            }

            _spawnPointsRoute = Utils.Random.GenerateRandomExcluding(seed, 0, _spawnPoints.Length);
        }

        private void UnlockSpawnPoint()
        {
            // Once the route is used up, further unlocks add nothing, so the available list never
            // exceeds the route's length.
            if (_spawnPointsRoute.Count > 0)
            {
                _avaliableSpawnPoints.Add(_spawnPoints[_spawnPointsRoute.Dequeue()]);
            }
        }

        private void SpawnEnemy()
        {
            EnemyController enemyController = SelectEnemy();
            GameObject enemyGameObject = PoolsManager.Instance.Pull(enemyController.gameObject);
            Vector3 spawnPoint = SelectSpawnPoint();
            // The offsets are only ever positive, so a point at (10, 0, 10) with radius 15 yields
            // x and z between 10 and 25.
            spawnPoint = new Vector3(UnityEngine.Random.Range(0, _spawnPointRadio) + spawnPoint.x, spawnPoint.y, UnityEngine.Random.Range(0, _spawnPointRadio) + spawnPoint.z);
            enemyGameObject.transform.position = spawnPoint;

            _spawnedEnemies.Add(enemyGameObject);

            _nextEnemySpawn = Time.time + _currentEnemySpawnTime;

            // The cost is charged after the enemy is placed, so the last enemy of a wave may cost
            // more than the budget that remained.
            SubstractPoints(_enemiesData.GetData(enemyController.Type).Points);
        }

        private EnemyController SelectEnemy()
        {
            switch (SelectType())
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

        private Type SelectType()
        {
            float rand = UnityEngine.Random.Range(0.0f,1.0f);
            // Cumulative check: with a normal probability of 0.5 and a fast probability of 0.3, a
            // roll of 0.6 gives FAST and a roll of 0.85 gives HEAVY.
            if (_points >= 3)
            {
                if (rand < _enemiesData.GetData(Type.NORMAL).Probability)
                {
                    return Type.NORMAL;
                }
                else if (rand < _enemiesData.GetData(Type.NORMAL).Probability+ _enemiesData.GetData(Type.FAST).Probability)
                {
                    return Type.FAST;
                }
                
                return Type.HEAVY;
            }

            // With a budget of exactly 2, only normal or fast enemies can appear, at even odds.
            if (_points >= 2)
            {
                if (rand < .5f)
                {
                    return Type.NORMAL;
                }
                
                return Type.FAST;
            }
            
            return Type.NORMAL;
        }

        private Vector3 SelectSpawnPoint()
        {
            // The integer Range excludes its upper bound, so every returned index is valid; at
            // least one point must already be unlocked.
            return _avaliableSpawnPoints[UnityEngine.Random.Range(0, _avaliableSpawnPoints.Count)].transform.position;
        }

        private void SubstractPoints(int points)
        {
            // The budget is clamped at zero: 4 minus a cost of 5 leaves 0 rather than -1.
            if (_points-points > 0)
            {
                _points -= points;
            }
            else
            {
                _points = 0;
            }

            // Spending stops as soon as the budget reaches zero, even when the cost exactly equals
            // what remained.
            if (_points == 0)
            {
                _currentState = State.WAITING_ENEMY_DIE;
            }
        }

        private void StartSpawnWave()
        {
            _points = _maxPoints;
            _wave++;
            AnalyticsManager.Instance.SendEventStartGame(_wave);

            _currentState = State.SPAWNING;
        }

        private void FinishSpawnWave()
        {
            _nextWaveSpawn = Time.time + _timeBetweenWaves;

            if (_currentEnemySpawnTime > _minSpawnTime)
            {
                // The check happens before the subtraction, so a step that is not a multiple of
                // the gap can take the interval below _minSpawnTime once.
                _currentEnemySpawnTime -= _reductionSpawnTime;
            }
            // With the defaults, the budget grows 10, 12, 14 and so on.
            _maxPoints += _pointsIncreasePerWave;
            _points = _maxPoints;

            for (int i = 0; i < _spawnPointsUnlockIncreasePerWave; i++)
            {
                UnlockSpawnPoint();
            }
            AnalyticsManager.Instance.SendEventEndGame(_wave);

            _currentState = State.WAITING;
        }

        private void OnEnemyDie(MonoBehaviour sender, MessageWrapper e)
        {
            GameObject enemyGO = sender.gameObject;
            // Only tracked enemies are removed from the list, but the sender is pushed back to the
            // pool either way.
            if (_spawnedEnemies.Contains(enemyGO))
            {
                _spawnedEnemies.Remove(enemyGO);
            }

            PoolsManager.Instance.Push(ref enemyGO);
        }

        private enum State
        {
            IDLE,
            WAITING,
            SPAWNING,
            WAITING_ENEMY_DIE
        }

    }
}
