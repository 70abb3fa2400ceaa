using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

/// <summary>
/// The game's start: builds the scene on the engine stand-in, then plays the commands read from
/// standard input and prints the screen after each.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        int? seed = null;
        string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "brick-game-example", "prefs.txt");
        Application.systemLanguage = SystemLanguage.English;
        bool takeRemote = false;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--seed":
                    seed = int.Parse(args[++i], CultureInfo.InvariantCulture);
                    break;
                case "--prefs":
                    prefs = args[++i];
                    break;
                case "--lang":
                    Application.systemLanguage = Enum.Parse<SystemLanguage>(args[++i], true);
                    break;
                case "--offline":
                    Application.internetReachability = NetworkReachability.NotReachable;
                    break;
                case "--remote":
                    // KEY=VALUE: a value the remote config holds; it turns _takeRemote on.
                    string[] pair = args[++i].Split('=', 2);
                    RemoteSettings.Set(pair[0], float.Parse(pair[1], CultureInfo.InvariantCulture));
                    takeRemote = true;
                    break;
                default:
                    Console.Error.WriteLine("usage: [--seed N] [--prefs FILE] [--lang LANGUAGE] [--offline] [--remote KEY=VALUE]...");
                    Environment.Exit(2);
                    break;
            }
        }
        if (seed.HasValue)
        {
            UnityEngine.Random.InitState(seed.Value);
        }
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(prefs)));
        PlayerPrefs.FilePath = prefs;

        Scene.Build(takeRemote);
        // As in Unity, the first frame (every Start) runs before any input.
        EngineHost.Step();
        Run(Console.In);
        PlayerPrefs.Save();
    }

    /// <summary>Plays the commands until the input ends, `quit` or the game quits.</summary>
    public static void Run(TextReader input)
    {
        string line;
        while (!Application.QuitRequested && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            Execute(line);
            Console.WriteLine(Describe());
        }
    }

    public static void Execute(string line)
    {
        string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait":
                int frames = (int)Math.Round(Number(arg) * 60);
                for (int i = 0; i < frames && !Application.QuitRequested; i++)
                {
                    EngineHost.Step();
                }
                break;
            case "tap":
                Button button = Find<Button>(arg);
                if (button == null || !button.interactable)
                {
                    Console.WriteLine("no button " + arg);
                }
                else
                {
                    // The click comes with the frame's input; the rest of that frame follows.
                    button.onClick.Invoke();
                    EngineHost.Step();
                }
                break;
            case "toggle":
                Toggle toggle = Find<Toggle>(arg);
                if (toggle == null || !toggle.interactable)
                {
                    Console.WriteLine("no toggle " + arg);
                }
                else
                {
                    toggle.isOn = !toggle.isOn;
                    EngineHost.Step();
                }
                break;
            case "touch":
                Input.mousePosition = new Vector3(Number(arg) * UnityEngine.Screen.width, UnityEngine.Screen.height / 2f, 0);
                Input.SetMouseButton(0, true);
                break;
            case "release":
                Input.SetMouseButton(0, false);
                break;
            case "tilt":
                Input.gyro.gravity = new Vector3(Number(arg), Input.gyro.gravity.y, Input.gyro.gravity.z);
                break;
            case "key" when arg == "escape":
                Input.PressKey(KeyCode.Escape);
                EngineHost.Step();
                break;
            case "background":
                EngineHost.ApplicationPause(true);
                // The game reads the clock, so the time away really passes.
                Thread.Sleep(TimeSpan.FromSeconds(Number(arg)));
                EngineHost.ApplicationPause(false);
                break;
            case "ad" when Enum.TryParse(arg, true, out ShowResult result):
                Advertisement.NextResult = result;
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("unknown command " + line);
                break;
        }
    }

    /// <summary>The first live one called name on the screen on top: the canvas's last live child that has live controls.</summary>
    private static T Find<T>(string name) where T : Selectable
    {
        Transform top = LiveScreens().LastOrDefault(c => c.GetComponentsInChildren<Selectable>().Any(s => s.isActiveAndEnabled));
        return top == null ? null : top.GetComponentsInChildren<T>().FirstOrDefault(s => s.name == name && s.isActiveAndEnabled);
    }

    /// <summary>The canvas's live children, in order.</summary>
    private static IEnumerable<Transform> LiveScreens()
    {
        return Enumerable.Range(0, Scene.CanvasRoot.childCount).Select(i => Scene.CanvasRoot.GetChild(i))
            .Where(c => c.gameObject.activeSelf);
    }

    /// <summary>The screen in one line: the canvas's live children, the balls, the cells and every live text.</summary>
    public static string Describe()
    {
        IEnumerable<string> screens = LiveScreens().Select(c => c.name);
        List<Tracked> live = Tracked.Live.Where(t => t != null).ToList();
        IEnumerable<string> texts = Scene.CanvasRoot.GetComponentsInChildren<Text>().Select(t => (t.name, t.text))
            .Concat(live.SelectMany(t => t.GetComponentsInChildren<TextMesh>()).Select(t => (t.name, t.text)))
            .Where(t => !string.IsNullOrEmpty(t.text))
            .Select(t => t.name + "=" + t.text.Replace('\n', ' '));
        return "screens: " + string.Join(", ", screens)
            + " | balls: " + live.Count(t => t.GetComponent<Ball>() != null)
            + " | cells: " + live.Count(t => t.GetComponent<Cell>() != null)
            + " | texts: " + string.Join("; ", texts);
    }

    private static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }
}
