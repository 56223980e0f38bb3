/*
 * Checks what the player would see and hear, mostly by stepping the Host frame by frame. One test
 * feeds a scripted command session to Program.Main through the console and inspects each "screen"
 * dump. Others cover the FPS and connection overlays, UI and enemy fades, life bars facing the
 * player, skybox rotation, and device resolution matching.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using Game.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class VisualTests : GameTest
    {
        [Fact]
        public void TheStartsScreenCommandShowsTheViewTheEnemiesOutAndTheSound()
        {
            // The script mutes sound in settings and dumps a screen. It then unmutes, enters the
            // game, waits nine seconds and dumps again. Finally it drags the joystick 10 units
            // right for 0.9 seconds, dumps a third time and quits.
            Host.Reset(false);
            FinishTutorial();
            Console.SetIn(new StringReader(string.Join("\n", "wait 4", "tap Store1ScreenController/_settings", "tap SettingsScreenController/_sound", "screen",
                "tap SettingsScreenController/_sound", "tap SettingsScreenController/_close", "tap Store1ScreenController/_continue", "wait 0.5",
                "tap Store2ScreenController/_continue", "wait 9", "screen", "drag HUDScreenController/Joystick 10 0", "wait 0.9", "screen", "quit")));
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            Program.Main();
            Console.SetOut(console);

            // Splitting on the echoed command leaves the text before the first dump at index 0, so
            // screens 1 to 3 are the three dumps in order.
            string[] screens = output.ToString().Split("> screen");
            Assert.Contains("sound: _main main.wav playing, _second button.wav playing, listener paused", screens[1]);
            Assert.Contains("view: yaw 0.0, pitch 0.0", screens[2]);
            Assert.Contains("sound: _main main.wav playing, _second button.wav stopped" + Environment.NewLine, screens[2]);
            // The \1 backreference requires current life to equal maximum life, so the enemy must
            // be unhurt and still moving.
            Assert.Matches(@"enemy Enemy\w+ at \(.+\), [\d.]+ m, life (\d+)/\1, MOVING", screens[2]);
            // Dragging 10 units for 0.9 seconds is expected to turn the view to a yaw of 11.0 with
            // the pitch unchanged.
            Assert.Contains("view: yaw 11.0, pitch 0.0", screens[3]);
        }

        [Fact]
        public void DebugOverlaysDrawOnceEnabled()
        {
            Host.Step();
            Assert.Empty(GUI.Frame);
            Find("FPSDisplay").SetActive(true);
            // After 120 steps the overlay is expected to read 16.7 ms, which is 1000/60, so 60
            // fps, drawn in green.
            Host.Step(120);
            GUI.Drawn fps = GUI.Frame.First(d => d.text.EndsWith("fps)"));
            Assert.Equal("16.7 ms (60 fps)", fps.text);
            Assert.Equal(Color.green, fps.color);

            Find("InternetConnectionDisplay").SetActive(true);
            Host.Step();
            Assert.Equal(Color.green, GUI.Frame.Single(d => d.kind == "box").color);
            // Drawing the box must leave the GUI background colour at white.
            Assert.Equal(Color.white, GUI.backgroundColor);
            Application.internetReachability = NetworkReachability.NotReachable;
            Host.Step();
            // The box turns red on the next step after the network becomes unreachable.
            Assert.Equal(Color.red, GUI.Frame.Single(d => d.kind == "box").color);
        }

        [Fact]
        public void LayoutFadesBillboardsAndSkyboxFollowTheirRules()
        {
            Host.Step(2);
            Assert.Equal(new Vector2(626.6667f, 520f), Find("Store1ScreenController/Grid").GetComponent<GridLayoutGroup>().cellSize);
            Image logo = Find("Store1ScreenController/Logo").GetComponent<Image>();
            // The logo starts almost transparent and is fully opaque after 100 more steps.
            Assert.True(logo.color.a < 0.05f);
            Host.Step(100);
            Assert.True(logo.color.a >= 1);

            GameObject enemy = PoolsManager.Instance.Pull(Find("EnemyNormal"));
            enemy.transform.position = new Vector3(0, 0, 20);
            enemy.transform.LookAt(Player.transform);
            Material skin = enemy.GetComponentInChildren<SkinnedMeshRenderer>().material;
            // An enemy pulled from the pool starts invisible and fades to full opacity within 12
            // steps.
            Assert.Equal(0f, skin.color.a);
            Host.Step(12);
            Assert.True(skin.color.a >= 1);
            Transform bar = enemy.GetComponentInChildren<Game.UI.LifeBar>().transform;
            Vector3 toPlayer = (Player.transform.position - bar.position).normalized;
            // A dot product above 0.999 means the life bar points almost exactly at the player.
            Assert.True(Vector3.Dot(bar.forward, toPlayer) > 0.999f);

            float rotation = RenderSettings.skybox.GetFloat("_Rotation");
            Host.Step(10);
            // The skybox turns 1 degree over 10 steps. Quitting resets its rotation to 0.
            Assert.Equal(rotation + 1f, RenderSettings.skybox.GetFloat("_Rotation"), 3);
            Application.Quit();
            Assert.Equal(0f, RenderSettings.skybox.GetFloat("_Rotation"));
        }

        [Fact]
        public void ResolutionPicksTheExactSizeElseTheNearestAspect()
        {
            ResolutionManager resolution = ResolutionManager.Instance;
            Assert.Equal("Phone 16:9", resolution.GetDevice().name);
            Screen.width = 1600; Screen.height = 1200;
            resolution.GetResolution();
            Assert.Equal("Tablet 4:3", resolution.GetDevice().name);
            // 2340x1080 is 2.1667:1, the same as 19.5:9. Even so, without the flag the manager
            // picks Phone 16:9. With useForBothLandscapePortrait set, it matches Phone 19.5:9.
            Screen.width = 2340; Screen.height = 1080;
            resolution.GetResolution();
            Assert.Equal("Phone 16:9", resolution.GetDevice().name);
            resolution.useForBothLandscapePortrait = true;
            resolution.GetResolution();
            Assert.Equal("Phone 19.5:9", resolution.GetDevice().name);
        }
    }
}
