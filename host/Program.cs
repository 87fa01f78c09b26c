using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RENDATIA;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The start: registers the scenes, loads scene 0, runs frames at a fixed step and takes typed
    /// commands in place of touch and keys (see README), printing what the screen shows after each.
    /// </summary>
    public static class Program
    {
        public const float Step = 1f / 60f;

        /// <summary>The started program keeps frames to the clock, so replies from the network arrive in time.</summary>
        public static bool RealTime;

        public static int Main(string[] args)
        {
            var services = LoopbackServices.Services.Start();
            RealTime = true;
            Start();
            Console.WriteLine(Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                string answer;
                try { answer = Command(line); }
                catch (Exception e) { answer = "error: " + e.Message; }
                if (answer == null) break;
                Console.WriteLine(answer);
            }
            services.Stop();
            return 0;
        }

        /// <summary>A fresh start of the game: the engine forgets everything and loads scene 0.</summary>
        public static void Start()
        {
            Engine.Reset();
            Scenes.Register();
            SceneManager.LoadScene(TransitionManager.idSceneLoader);
            Run(1f);
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += Step)
            {
                Engine.Frame(Step);
                if (RealTime) System.Threading.Thread.Sleep((int)(Step * 1000));
            }
        }

        /// <summary>Runs one typed command; null means quit.</summary>
        public static string Command(string line)
        {
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var arg = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "click":
                case "press":
                    if (!Engine.Click(Find(arg))) return "nothing to tap on " + arg;
                    break;
                case "type":
                    var parts = arg.Split(' ', 2);
                    Type(Find(parts[0]), parts.Length > 1 ? parts[1] : "");
                    break;
                case "key":
                    Input.PressKey(Enum.Parse<KeyCode>(arg, true));
                    break;
                case "tilt":
                    var xy = arg.Split(' ').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                    Input.gyro.rotationRateUnbiased = new Vector3(xy[0], xy[1], 0);
                    break;
                case "wait":
                    Run(float.Parse(arg, CultureInfo.InvariantCulture));
                    return Screen();
                case "focus":
                    bool on = arg != "off";
                    if (!on) Engine.Pause(true);
                    Engine.Focus(on);
                    if (on) Engine.Pause(false);
                    break;
                case "restart":
                    Engine.Quit();
                    Start();
                    return Screen();
                case "screen":
                    return Screen();
                case "quit":
                    Engine.Quit();
                    return null;
                default:
                    return "commands: click|press NAME, type NAME TEXT, key KEY, tilt X Y, wait SECONDS, focus on|off, restart, screen, quit";
            }
            Run(0.5f);
            return Screen();
        }

        public static GameObject Find(string name)
        {
            var go = Engine.AllObjects.LastOrDefault(g => g.name == name && g.activeInHierarchy) ?? Engine.AllObjects.LastOrDefault(g => g.name == name);
            return go ?? throw new ArgumentException("no object named " + name);
        }

        /// <summary>Typing into a field: a label field is tapped open first; the text fires onValueChanged, then editing ends.</summary>
        public static void Type(GameObject go, string text)
        {
            var custom = go.GetComponent<CustomInputField>();
            if (custom != null)
            {
                custom.Click();
                go = custom.InputField.gameObject;
            }
            var input = go.GetComponent<InputField>();
            input.text = text;
            input.onEndEdit.Invoke(text);
        }

        /// <summary>The active scene, the open windows and every visible text.</summary>
        public static string Screen()
        {
            var lines = new List<string> { "scene: " + SceneManager.GetActiveScene().buildIndex + " " + SceneManager.GetActiveScene().name };
            var manager = UnityEngine.Object.FindObjectOfType<RENDATIA_WindowManager>();
            if (manager != null) lines.Add("windows: " + string.Join(", ", manager.OpenWindows()));
            foreach (var go in Engine.AllObjects.Where(g => g.activeInHierarchy))
            {
                string text = go.GetComponent<InputField>()?.text ?? go.GetComponent<Text>()?.text ?? go.GetComponent<TMP_Text>()?.text;
                if (go.GetComponent<InputField>() == null && go.transform.parent?.GetComponent<InputField>() != null) continue;
                if (!string.IsNullOrEmpty(text)) lines.Add("  " + go.name + ": " + text.Replace("\n", " / ").Replace("\r", ""));
            }
            lines.Add("buttons: " + string.Join(", ", Engine.AllObjects.Where(g => g.activeInHierarchy && (g.GetComponent<Button>()?.interactable == true || g.GetComponent<UnityEngine.EventSystems.IPointerClickHandler>() != null)).Select(g => g.name)));
            var shown = Engine.AllObjects.Where(g => g.activeInHierarchy && g.name.EndsWith("Shadow")).Select(g => g.name).ToList();
            if (shown.Count > 0) lines.Add("shown: " + string.Join(", ", shown));
            var warnings = Engine.AllObjects.Where(g => g.activeInHierarchy && g.name.EndsWith("Warning")).Select(g => g.name).ToList();
            if (warnings.Count > 0) lines.Add("warnings: " + string.Join(", ", warnings));
            if (SceneManager.GetActiveScene().buildIndex == TransitionManager.idSceneShip)
            {
                lines.Add("crew: " + string.Join("; ", Overseer.I.Humans.Select(f => f.name + (f.SpriteRenderer.enabled ? " [" + string.Join(", ", f.Humans.Select(h => h.Name)) + "]" : " (empty)") + (f.IsPulsate ? " *pulsing*" : ""))));
                lines.Add($"tanks: fuel {UserData.I.CountFuel:0.#} %, O2 {UserData.I.CountO2:0.#} %; screen {(ShipScreenInit.I.ScreenIsUnlock ? "unlocked" : "locked")}");
            }
            return string.Join("\n", lines);
        }
    }
}
