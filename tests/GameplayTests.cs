/*
 * Plays whole sessions through the GameTest helpers, each test on a freshly built scene that is
 * already playing. Each test advances simulated time with Wait, Step and Until, and presses UI
 * objects by their scene path. It then checks what screens are showing, player and enemy fields,
 * analytics hits and the host's log. Tests that skip the tutorial call FinishTutorial. Tests that
 * need a quiet level call HoldWaves, so that the only enemies are the ones the test pulls from a
 * pool.
 */
using System.Linq;
using Example;
using Game.Enemies;
using Game.Managers;
using Game.UI;
using LabCave;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameplayTests : GameTest
    {
        [Fact]
        public void FirstGameStepsThroughTheHintsAndTapToContinueStartsTheWaves()
        {
            Launch();
            // With one second between waves, the first wave should be reported 1.1 seconds after
            // the tutorial closes, as checked further down.
            Scene.Set(EnemySpawnerManager.Instance, "_timeBetweenWaves", 1f);
            EnterGame();
            Assert.True(Showing<TutorialScreenController>());
            // While the hints still run, pressing the tap-to-continue handler is not handled, so
            // PointerDown returns false.
            Assert.False(Host.PointerDown(Find("TutorialScreenController/_tapToContinue/_tapToContinueHandler"), Vector2.zero));
            // There are four hints of three seconds each, and each is shown together with the
            // centre of the mask.
            foreach (string hint in new[] { "_life", "_pad", "_grenades", "_shoot" })
            {
                Assert.True(Active("TutorialScreenController/" + hint) && Active("TutorialScreenController/_maskCanvas/_maskCenter"));
                Wait(3);
            }
            Assert.True(Active("TutorialScreenController/_tapToContinue"));
            Assert.False(Active("TutorialScreenController/_maskCanvas/_maskCenter"));
            // Five more seconds pass without a tap: the prompt stays up and no level has started,
            // so the game waits for the player.
            Wait(5);
            Assert.True(Active("TutorialScreenController/_tapToContinue"));
            Assert.False(Hit("event Game/Level1/Start"));

            Tap("TutorialScreenController/_tapToContinue/_tapToContinueHandler");
            Assert.False(Showing<TutorialScreenController>());
            Assert.True(TutorialManager.Instance.IsTutorialDone);
            Wait(1.1f);
            Assert.True(Hit("event Game/Level1/Start"));

            // Going back to the first store and entering again skips the tutorial, which is now
            // marked done.
            ScreenManager.Instance.ChangeScreen<Store1ScreenController>();
            EnterGame();
            Assert.False(Showing<TutorialScreenController>());
        }

        [Fact]
        public void ATutorialManagerMadeAgainAfterTheOldIsDestroyedStartsTheTutorial()
        {
            Launch();
            TutorialScreenController screen = Find("ScreenManager").GetComponentsInChildren<TutorialScreenController>(true)[0];
            // Destroying the scene's manager clears Instance. The tutorial screen was looked up
            // beforehand so that it can be handed to each new manager by field name.
            Host.Destroy(Find("TutorialManager"));
            Assert.Null(TutorialManager.Instance);
            TutorialManager made = new GameObject("TutorialManager").AddComponent<TutorialManager>();
            Scene.Set(made, "_tutorialScreen", screen);
            TutorialManager reloaded = new GameObject("TutorialManager").AddComponent<TutorialManager>();
            Scene.Set(reloaded, "_tutorialScreen", screen);
            // After two new managers exist, destroying the earlier one leaves the later one as
            // Instance.
            Host.Destroy(made.gameObject);
            Assert.Same(reloaded, TutorialManager.Instance);
            // This test never finished the tutorial, so the new manager shows it on entering a
            // game.
            EnterGame();
            Assert.True(Showing<TutorialScreenController>());
        }

        [Fact]
        public void WavesSpendTheirBudgetWaitForTheDeadAndGrowFaster()
        {
            FinishTutorial();
            Launch();
            Player.GetComponent<SphereCollider>().enabled = false;
            // This gives a budget of three points and one second between waves.
            Scene.Set(EnemySpawnerManager.Instance, "_initialPoints", 3, "_timeBetweenWaves", 1f);
            EnterGame();
            Wait(1.1f);
            Assert.True(Hit("event Game/Level1/Start"));
            // Three enemies are out 6.5 seconds into level 1. Five seconds later there are still
            // three and the level has not ended, so the wave waits for its enemies to die.
            Wait(6.5f);
            Assert.Equal(3, LivingEnemies().Count);
            Wait(5);
            Assert.Equal(3, LivingEnemies().Count);
            Assert.False(Hit("event Game/Level1/End"));

            // The grenade clears them, which ends level 1; level 2 starts 1.1 seconds later.
            Player.GrenadesController.Throw();
            Until(() => Hit("event Game/Level1/End"));
            Wait(1.1f);
            Assert.True(Hit("event Game/Level2/Start"));
            // Level 2 has four enemies after 7.6 seconds and a fifth 2.5 seconds after that, then
            // stays at five.
            Wait(7.6f);
            Assert.Equal(4, LivingEnemies().Count);
            Wait(2.5f);
            Assert.Equal(5, LivingEnemies().Count);
            Wait(5);
            Assert.Equal(5, LivingEnemies().Count);
        }

        [Fact]
        public void JoystickTurnsTheViewOutsideItsDeadZoneUpToTheLimits()
        {
            FinishTutorial();
            Launch();
            EnterGame();
            GameObject joystick = Find("HUDScreenController/Joystick");
            // After ten frames, a drag to (204, 200) leaves the view unturned, because it is
            // inside the dead zone.
            Host.Drag(joystick, new Vector2(204, 200));
            Host.Step(10);
            Assert.Equal(0f, Player.transform.eulerAngles.y, 3);

            // A drag to (300, 250) yaws the view by 20 and tilts it by -10 about x. eulerAngles
            // wraps the tilt into the 0 to 360 range, so it reads 350.
            Host.Drag(joystick, new Vector2(300, 250));
            Host.Step(10);
            Assert.Equal(20f, Player.transform.eulerAngles.y, 2);
            Assert.Equal(350f, Player.transform.eulerAngles.x, 2);
            // Sixty more frames reach the yaw limit of 50 degrees, and after release the view
            // stays there.
            Host.Step(60);
            Assert.Equal(50f, Player.transform.eulerAngles.y, 2);
            Host.PointerUp(joystick, Vector2.zero);
            Host.Step(10);
            Assert.Equal(50f, Player.transform.eulerAngles.y, 2);
        }

        [Fact]
        public void ShotsStunAndKillAnEnemyAndTheMagazineReloads()
        {
            FinishTutorial();
            Launch();
            HoldWaves();
            EnterGame();
            // With waves held, this enemy at (0, 0, 15) is the only target.
            EnemyController enemy = Enemy("EnemyNormal", 0, 15);
            Down("HUDScreenController/_shoot");
            Until(() => Player.WeaponController.NumberShots == 1);
            // One step after the first shot the enemy is stunned. Continued fire kills it for 100
            // points, and it becomes inactive once dying ends.
            Host.Step();
            Assert.Equal(EnemyController.State.STUN, enemy.CurrentState);
            Until(() => enemy.CurrentState == EnemyController.State.DYING);
            Assert.Equal(100, LevelManager.Instance.Score);
            Assert.Equal(1, LevelManager.Instance.NumberNormalEnemiesEliminated);
            Until(() => !enemy.gameObject.activeSelf);

            // Holding the trigger stops at 30 shots, and the count stays at 30 for 1.5 more
            // seconds. A fresh press right after release fires nothing during the next second. The
            // press after that adds five shots within a second.
            Until(() => Player.WeaponController.NumberShots == 30);
            Wait(1.5f);
            Assert.Equal(30, Player.WeaponController.NumberShots);
            Up("HUDScreenController/_shoot");
            Down("HUDScreenController/_shoot");
            Wait(1);
            Assert.Equal(30, Player.WeaponController.NumberShots);
            Up("HUDScreenController/_shoot");
            Down("HUDScreenController/_shoot");
            Wait(1);
            Assert.Equal(35, Player.WeaponController.NumberShots);
        }

        [Fact]
        public void GrenadeKillsEveryLivingEnemyAndCoolsDown()
        {
            FinishTutorial();
            Launch();
            HoldWaves();
            EnterGame();
            Enemy("EnemyNormal", -5, 20);
            Enemy("EnemyHeavy", 5, 25);
            // One step passes before the tap. The grenade then kills both enemies, the score and
            // its label reach 400, and the cooldown label reads 19.
            Host.Step();
            Tap("HUDScreenController/_grenades");
            Assert.Empty(LivingEnemies());
            Assert.Equal(400, LevelManager.Instance.Score);
            Assert.Equal("400", Text("HUDScreenController/_score"));
            Assert.Equal("19", Text("HUDScreenController/_grenadesCoolDown"));

            // During the cooldown, a second tap throws nothing: the new enemy lives and the thrown
            // count stays 1. After 20 seconds the label is empty and a tap kills the enemy.
            Enemy("EnemyNormal", 0, 20);
            Tap("HUDScreenController/_grenades");
            Assert.Single(LivingEnemies());
            Assert.Equal(1, Player.GrenadesController.NumberGrenadesThrown);
            Wait(20);
            Assert.Equal("", Text("HUDScreenController/_grenadesCoolDown"));
            Tap("HUDScreenController/_grenades");
            Assert.Empty(LivingEnemies());
        }

        [Fact]
        public void EnemyAttacksWearArmourFirstThenLifeUntilDeath()
        {
            FinishTutorial();
            Launch();
            HoldWaves();
            EnterGame();
            // Heavy enemies hit for 30 here. Trace: the first hit leaves armour at 20 and life at
            // 100, so armour alone absorbed it. The next hit takes the last 20 of armour and 10
            // from life, 100 - 10 = 90, and both sliders follow.
            Scene.Set(EnemySpawnerManager.Instance.EnemiesData.GetData(Type.HEAVY), "_damage", 30f);
            Enemy("EnemyHeavy", 0, 1);
            Host.Step(3);
            Assert.Equal(20f, Player.Armor);
            Assert.Equal(100f, Player.Life);
            Assert.Equal(20f, Find("HUDScreenController/_armor").GetComponent<UnityEngine.UI.Slider>().value);
            Wait(1);
            Assert.Equal(0f, Player.Armor);
            Assert.Equal(90f, Player.Life);
            Assert.Equal(90f, Find("HUDScreenController/_life").GetComponent<UnityEngine.UI.Slider>().value);
            Until(() => Showing<DeathScreenController>());
            Assert.Equal(0f, Player.Life);
            Assert.True(Hit("event Dead0_3/0_0_0/0_0"));
            Assert.False(Showing<HUDScreenController>());
        }

        [Fact]
        public void DeathScreenSavesTheHighScoreAndOffersTryAgainAndMainMenu()
        {
            FinishTutorial();
            Launch();
            HoldWaves();
            EnterGame();
            // A score of 700 is set directly, then the player dies.
            LevelManager.Instance.Score = 700;
            Die();
            // The death screen shows 700 as both score and high score, stores it under the Score
            // key and reports it to game services.
            Assert.Equal("700", Text("DeathScreenController/_score"));
            Assert.Equal("700", Text("DeathScreenController/_highScore"));
            Assert.Equal(700, PlayerPrefs.GetInt("Score"));
            Assert.True(Logged("Game services: score 700 reported"));

            // Try again returns to gameplay with the score reset, and no rewarded video is shown.
            Tap("DeathScreenController/_tryAgain");
            Wait(0.2f);
            Assert.True(Showing<GameplayScreenController>());
            Assert.False(Logged("Ads: showing rewarded video continueforfree"));
            Assert.Equal(0, LevelManager.Instance.Score);
            // A second death at 0 keeps 700 as the high score, so a lower score does not replace
            // it.
            Die();
            Assert.Equal("0", Text("DeathScreenController/_score"));
            Assert.Equal("700", Text("DeathScreenController/_highScore"));
            // Main menu shows an interstitial ad within three seconds and then returns to the
            // first store.
            Tap("DeathScreenController/_mainMenu");
            Wait(3);
            Assert.True(Logged("Ads: showing interstitial mainmenu"));
            Assert.True(Showing<Store1ScreenController>());
        }
    }
}
