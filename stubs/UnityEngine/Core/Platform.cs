// Stand-in for the Unity engine's platform side: Screen, Camera, Input, Application, Debug,
// PlayerPrefs and Resources, with what the real device would give set by the host. A plain
// replacement, no engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Plain fields the host may overwrite; in Unity, width, height and dpi come from the
        /// device and are read-only.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
        public static float dpi = 480f;
        public static int sleepTimeout;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// Set once when the camera is made; Unity's aspect follows the screen until a script
        /// assigns it, so a later change to Screen.width or height is not seen here.
        /// </summary>
        public float aspect = (float)Screen.width / Screen.height;

        /// <summary>The first live camera.</summary>
        public static Camera main
        {
            get
            {
                // Any active, enabled camera qualifies; Unity's Camera.main returns only an
                // enabled camera tagged MainCamera.
                foreach (GameObject go in Engine.AllObjects())
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.isActiveAndEnabled)
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }
    }

    public class Gyroscope
    {
        public bool enabled;
        public Vector3 gravity;
    }

    /// <summary>Input as the host feeds it: the mouse (a finger), keys and the gyroscope.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static bool mouseDown;

        public static Vector3 mousePosition;
        public static readonly Gyroscope gyro = new Gyroscope();

        /// <summary>Host: the key is down during the next frame only.</summary>
        public static void PressKey(KeyCode key)
        {
            pressed.Add(key);
        }

        /// <summary>Host: holds or lifts the mouse button (only button 0 exists here).</summary>
        public static void SetMouseButton(int button, bool isDown)
        {
            mouseDown = isDown;
        }

        public static bool GetKey(KeyCode key)
        {
            // Same set as GetKeyDown, so this is true only in the frame after PressKey; Unity's
            // GetKey stays true in every frame the key is held.
            return down.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseDown;
        }

        internal static void BeginFrame()
        {
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void EndFrame()
        {
            down.Clear();
        }

        internal static void Reset()
        {
            pressed.Clear();
            down.Clear();
            mouseDown = false;
            mousePosition = Vector3.zero;
            gyro.enabled = false;
            gyro.gravity = Vector3.zero;
        }
    }

    public static class Application
    {
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Host: true once the game asked to quit.</summary>
        public static bool QuitRequested;

        public static void OpenURL(string url)
        {
            Console.WriteLine("[url] " + url);
        }

        public static void Quit()
        {
            // Only prints and sets the flag, and the program keeps running; Unity's Quit stops the
            // player.
            Console.WriteLine("[quit]");
            QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    /// <summary>
    /// Saved whole numbers, the only kind the game stores, kept in the file the host names
    /// (FilePath): one `key<TAB>value` a line. Save() writes it, and so does the program's end.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        private static string _filePath;
        private static bool _saveOnExit;

        /// <summary>The file the values are read from now and saved to.</summary>
        public static string FilePath
        {
            set
            {
                _filePath = value;
                values.Clear();
                if (File.Exists(value))
                {
                    foreach (string line in File.ReadAllLines(value))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length == 2)
                        {
                            values[parts[0]] = int.Parse(parts[1], CultureInfo.InvariantCulture);
                        }
                    }
                }
                if (!_saveOnExit)
                {
                    _saveOnExit = true;
                    AppDomain.CurrentDomain.ProcessExit += (s, e) => Save();
                }
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            values.Remove(key);
        }

        public static void Save()
        {
            if (string.IsNullOrEmpty(_filePath))
            {
                return;
            }
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in values)
            {
                lines.Add(pair.Key + "\t" + pair.Value.ToString(CultureInfo.InvariantCulture));
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(_filePath));
            Directory.CreateDirectory(dir);
            File.WriteAllLines(_filePath, lines);
        }
    }

    public class TextAsset : Object
    {
        public readonly string text;

        public TextAsset(string text)
        {
            this.text = text;
        }

        public override string ToString()
        {
            return text;
        }
    }

    public static class Resources
    {
        /// <summary>A text file of the Resources folder beside the program, by name without extension.</summary>
        public static Object Load(string path)
        {
            // Each match is read as text into a TextAsset; Unity's Resources.Load returns the
            // stored asset of whatever type it is, such as a texture or prefab.
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir))
                {
                    if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(path))
                    {
                        return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                    }
                }
            }
            return null;
        }
    }
}
