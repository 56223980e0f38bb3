using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using Game.Enemies;
using Game.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each test starts the game as the example does: a clean engine, the scene, play.</summary>
    public abstract class GameTest : IDisposable
    {
        protected GameTest()
        {
            Host.Echo = false;
            Start(false);
        }

        /// <summary>Game code must not have thrown: the engine logs such exceptions and goes on.</summary>
        public void Dispose() { Assert.Empty(Host.Errors); }

        /// <summary>A start of the program; with keepSaved it sees what the last start saved.</summary>
        protected static void Start(bool keepSaved)
        {
            Host.Reset(keepSaved);
            Scene.Build();
            Host.Play();
        }

        protected static void FinishTutorial()
        {
            PlayerPrefs.SetInt("TutorialDone", 1);
            PlayerPrefs.Save();
        }

        protected static void Wait(float seconds) { Host.Run(seconds); }

        protected static void Tap(string path)
        {
            Down(path);
            Host.PointerUp(Find(path), Vector2.zero);
            Host.Step();
        }

        protected static void Down(string path) { Assert.True(Host.PointerDown(Find(path), Vector2.zero), path); Host.Step(); }
        protected static void Up(string path) { Assert.True(Host.PointerUp(Find(path), Vector2.zero), path); Host.Step(); }

        protected static GameObject Find(string path)
        {
            GameObject go = Scene.Find(path);
            Assert.True(go != null, path);
            return go;
        }

        protected static bool Active(string path) { return Find(path).activeInHierarchy; }
        protected static string Text(string path) { return Find(path).GetComponent<Text>().text; }
        protected static bool Logged(string part) { return Host.Log.Any(l => l.Contains(part)); }
        protected static int Count(string part) { return Host.Log.Count(l => l.Contains(part)); }
        protected static bool Hit(string hit) { return Analytics.AnalyticsTracker.Hits.Contains(hit); }

        protected static bool Showing<T>() where T : ScreenController
        {
            return Find("ScreenManager").GetComponentsInChildren<T>(true)[0].IsShowing;
        }

        /// <summary>Start-up done: stores loaded, ads fetched, signed in, any initial video over.</summary>
        protected static void Launch() { Wait(4); }

        /// <summary>From the first store through the second into a game.</summary>
        protected static void EnterGame()
        {
            Tap("Store1ScreenController/_continue");
            Wait(0.2f);
            Tap("Store2ScreenController/_continue");
            Wait(0.2f);
        }

        /// <summary>No wave comes unless the test starts one.</summary>
        protected static void HoldWaves() { Scene.Set(EnemySpawnerManager.Instance, "_timeBetweenWaves", 1000f); }

        protected static EnemyController Enemy(string prefab, float x, float z)
        {
            GameObject enemy = PoolsManager.Instance.Pull(Find(prefab));
            enemy.transform.position = new Vector3(x, 0, z);
            return enemy.GetComponent<EnemyController>();
        }

        protected static List<EnemyController> LivingEnemies()
        {
            return Host.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<EnemyController>())
                .Where(e => e != null && e.CurrentState != EnemyController.State.DYING && e.CurrentState != EnemyController.State.DEAD).ToList();
        }

        /// <summary>Steps frames until the condition holds, failing after the given seconds.</summary>
        protected static void Until(Func<bool> condition, float seconds = 30)
        {
            for (int i = 0; i < seconds * 60 && !condition(); i++) Host.Step();
            Assert.True(condition());
        }

        protected static Game.Player.PlayerController Player { get { return LevelManager.Instance.PlayerController; } }

        /// <summary>A heavy enemy beside the player until the death screen shows; then it goes back to its pool.</summary>
        protected static void Die()
        {
            GameObject enemy = Enemy("EnemyHeavy", 0, 1).gameObject;
            Until(() => Showing<Game.UI.DeathScreenController>());
            PoolsManager.Instance.Push(ref enemy);
            Host.Step();
        }
    }
}
