// The start: builds the scene, starts play and runs the typed commands, one a line.
using System;
using System.Globalization;
using Game.Enemies;
using Game.Managers;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        const string Usage = "commands: wait S | tap PATH | down PATH | up PATH | drag PATH X Y | key escape | yes | no | enable PATH | pause | resume | screen | quit";

        public static void Main()
        {
            Scene.Build();
            Host.Play();
            Host.Step();
            Console.WriteLine(Usage);
            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                Run(line.Trim().Split(' '));
            }
            if (!Host.QuitRequested) Application.Quit();
        }

        static void Run(string[] words)
        {
            GameObject target = words.Length > 1 ? Scene.Find(words[1]) : null;
            bool needsTarget = Array.IndexOf(new[] { "tap", "down", "up", "drag", "enable" }, words[0]) >= 0;
            if (needsTarget && target == null) { Console.WriteLine("no object " + (words.Length > 1 ? words[1] : "")); return; }
            Vector2 at = target != null ? (Vector2)target.transform.position : Vector2.zero;
            bool done = true;
            switch (words[0])
            {
                case "wait": Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); return;
                case "tap": done = Host.PointerDown(target, at); Host.Step(); Host.PointerUp(target, at); break;
                case "down": done = Host.PointerDown(target, at); break;
                case "up": done = Host.PointerUp(target, at); break;
                case "drag":
                    done = Host.Drag(target, at + new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture)));
                    break;
                case "key": Host.RaiseKey(KeyCode.Escape); Host.Step(); break;
                case "yes": done = LabCave.Dialog.Answer(true); break;
                case "no": done = LabCave.Dialog.Answer(false); break;
                case "enable": target.SetActive(true); break;
                case "pause": Host.Pause(true); break;
                case "resume": Host.Pause(false); break;
                case "screen": PrintScreen(); return;
                case "quit": Application.Quit(); return;
                default: Console.WriteLine(Usage); return;
            }
            if (!done) Console.WriteLine("nothing took it (hidden, or no dialog open)");
            Host.Step();
        }

        /// <summary>The showing screens with their active children, texts and slider values; the view, the enemies out
        /// and the sound; then what the GUI drew.</summary>
        static void PrintScreen()
        {
            foreach (ScreenController screen in Scene.Find("ScreenManager").GetComponentsInChildren<ScreenController>())
            {
                if (!screen.IsShowing) continue;
                Console.WriteLine("[" + screen.Name() + "]");
                foreach (Transform child in screen.GetComponentsInChildren<Transform>())
                {
                    if (child == screen.transform || child.GetComponent<ScreenController>() != null) continue;
                    Text text = child.GetComponent<Text>();
                    Slider slider = child.GetComponent<Slider>();
                    Console.WriteLine("  " + child.name + (text != null ? ": \"" + text.text + "\"" : "") + (slider != null ? ": " + slider.value + "/" + slider.maxValue : ""));
                }
            }
            Transform player = LevelManager.Instance.PlayerController.transform;
            Console.WriteLine("view: yaw " + player.eulerAngles.y.ToString("0.0") + ", pitch " + player.eulerAngles.x.ToString("0.0"));
            foreach (GameObject go in Host.Objects)
            {
                EnemyController enemy = go.GetComponent<EnemyController>();
                if (enemy == null || !go.activeInHierarchy) continue;
                Slider life = enemy.GetComponentsInChildren<LifeBar>(true)[0].GetComponent<Slider>();
                Console.WriteLine("enemy " + go.name + " at " + go.transform.position + ", " + Vector3.Distance(go.transform.position, player.position).ToString("0.0")
                    + " m, life " + life.value + "/" + life.maxValue + ", " + enemy.CurrentState);
            }
            Console.WriteLine("sound: " + Line("AudioManager/_main") + ", " + Line("AudioManager/_second") + (AudioListener.pause ? ", listener paused" : ""));
            foreach (GUI.Drawn drawn in GUI.Frame) Console.WriteLine("  GUI " + drawn);
        }

        /// <summary>An audio line's clip, named after its file in Resources, and whether it plays.</summary>
        static string Line(string path)
        {
            AudioSource source = Scene.Find(path).GetComponent<AudioSource>();
            return path.Substring(path.IndexOf('/') + 1) + " " + (source.clip != null ? source.clip.name + ".wav" : "no clip") + (source.isPlaying ? " playing" : " stopped");
        }
    }
}
