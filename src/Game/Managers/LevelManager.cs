/*
 * Tracks one run's kill counts and score against records that Awake loads from PlayerPrefs, and
 * saves a record only when a check finds it beaten. Init clears the per-run counters, starts the
 * player and, unless told to delay, the enemy spawner, then counts the game. When the player-death
 * event fires, spawning stops and the death screen is shown. CheckUnlockAchievement and
 * CheckNewHighScore then compare the finished run with the records.
 */
using UnityEngine;
using Game.Events;
using Game.Player;
using Game.UI;

namespace Game.Managers
{
	public class LevelManager : Utils.Singleton<LevelManager>
	{
		#region variables
		/// <summary>
		/// Assigned in the Inspector. Init calls Init on it, so it must be set before the first
		/// Init.
		/// </summary>
		[SerializeField]
		private PlayerController _playerController;
		/// <summary>
		/// Counts Init calls and is read only by IsGameEven.
		/// </summary>
		private int _numberGamesPlayed;
		private int _numberNormalEnemiesEliminated;
		private int _numberFastEnemiesEliminated;
		private int _numberHeavyEnemiesEliminated;
		private int _maxEnemiesDefeated;
		private int _score;
		private int _highScore;
		#endregion

		#region Properties
		public PlayerController PlayerController
		{
			get { return _playerController; }
		}

		public bool IsGameEven
		{
			// True before any Init, when the count is 0. After the first Init the count is 1, so
			// it is false; after the second it is 2, so it is true again.
			get { return _numberGamesPlayed % 2 != 1; }
		}

		public int NumberNormalEnemiesEliminated
		{
			get { return _numberNormalEnemiesEliminated; }
			set { _numberNormalEnemiesEliminated = value; }
		}

		public int NumberFastEnemiesEliminated
		{
			get { return _numberFastEnemiesEliminated; }
			set { _numberFastEnemiesEliminated = value; }
		}

		public int NumberHeavyEnemiesEliminated
		{
			get { return _numberHeavyEnemiesEliminated; }
			set { _numberHeavyEnemiesEliminated = value; }
		}

		public int Score
		{
			get { return _score; }
			set { _score = value; }
		}

		public int HighScore
		{
			get { return _highScore; }
			set { _highScore = value; }
		}

		public int MaxEnemiesDefeated
		{
			get { return _maxEnemiesDefeated; }
		}
		#endregion

		#region Unity methods
		void Awake()
		{
			base.Awake(); //Asegura que solo este una vez en el juego

			// Both records default to 0 when no key has been stored yet.
			_maxEnemiesDefeated = PlayerPrefs.GetInt(GlobalConstants.Persistence.MaxNumberEnemies, 0);
			_highScore = PlayerPrefs.GetInt(GlobalConstants.Persistence.Score, 0);
		}

		void Start()
		{
			EventsManager.Instance.GetEventCenter<DefaultEventsCenter>().Register(DefaultEventsCenter.OnPlayerDie, OnPlayerDie);
		}
		#endregion

		#region public methods
		public void Init(bool delayEnemySpawnerManagerInit = false)
		{
			_numberNormalEnemiesEliminated = 0;
			_numberFastEnemiesEliminated = 0;
			_numberHeavyEnemiesEliminated = 0;
			_score = 0;

			_playerController.Init();
			// Passing true leaves the call to EnemySpawnerManager.Init to the caller.
			if (!delayEnemySpawnerManagerInit)
			{
				EnemySpawnerManager.Instance.Init();
			}

			// Incremented after setup, so IsGameEven reflects the game that has just started.
			_numberGamesPlayed++;
		}

		public void CheckUnlockAchievement()
		{
			// Updates and saves the record first, so milestones are checked against a record that
			// includes the current run.
			CheckMaxEnemiesDefeated();

			//REWARDS SYSTEM
			for (int i = 0; i < StoreService.achievementPoints.Count; i++)
			{
				// A record equal to a milestone point unlocks that achievement. Loop index i is cast
				// to StoreService.Elements, so the order of achievementPoints must match that enum.
				if (_maxEnemiesDefeated >= StoreService.achievementPoints[i])
				{
					// Each reached milestone is unlocked on every call, not only milestones newly
					// crossed by this run.
					NativeManager.Instance.UnlockAchievements(StoreService.AndroidIDs[(StoreService.Elements)i]);
				}
			}
		}

		public void SaveMaxEnemiesDefeated()
		{
			PlayerPrefs.SetInt(GlobalConstants.Persistence.MaxNumberEnemies, _maxEnemiesDefeated);
			PlayerPrefs.Save();
		}

		public bool CheckMaxEnemiesDefeated()
		{
			//Evaluamos puntaje total de enemigos derribados
			int intKilledEnemies = (_numberNormalEnemiesEliminated
				+ _numberFastEnemiesEliminated
				+ _numberHeavyEnemiesEliminated);
			// The record must be strictly exceeded. For example, 5+3+2 = 10 against a record of 10
			// saves nothing and returns false.
			if (intKilledEnemies > _maxEnemiesDefeated)
			{
				_maxEnemiesDefeated = intKilledEnemies;
				SaveMaxEnemiesDefeated();
				return true;
			}
			return false;
		}

		public void SaveHighScore()
		{
			PlayerPrefs.SetInt(GlobalConstants.Persistence.Score, _highScore);
			PlayerPrefs.Save();
		}

		public bool CheckNewHighScore()
		{
			//Evaluamos puntaje total de la partida actual
			if (_score > _highScore)
			{
				_highScore = _score;
				SaveHighScore();
				return true;
			}
			return false;
		}
		#endregion

		#region events handlers
		private void OnPlayerDie(MonoBehaviour sender, MessageWrapper e)
		{
			// Counters and score are left as they are, so the run's results stay readable until
			// the next Init clears them.
			EnemySpawnerManager.Instance.Stop();
			ScreenManager.Instance.ChangeScreen<DeathScreenController>();
		}
		#endregion
	}
}
