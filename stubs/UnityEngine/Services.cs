// Stand-in for Unity's engine services: Application (an Android player), Time (fixed 1/60 s
// steps), Input (set by the host each frame), Screen (960x640), Debug, PlayerPrefs (a file in the
// persistent folder) and Resources (files under dataPath/Resources).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41 }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string dataPath = Directory.GetCurrentDirectory();
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string persistentDataPath = Directory.GetCurrentDirectory();
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static int targetFrameRate;
        public static bool runInBackground;

        public static void LoadLevel(string name) { Host.LoadLevel(name); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            var op = new AsyncOperation { isDone = false };
            Host.LoadLevelAdditive(name, op);
            return op;
        }
        public static void Quit()
        {
            Host.Print("quit");
            Host.QuitRequested = true;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get { return 1f / 60f; } }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { None = 0, Escape = 27, A = 97 }

    public static class Input
    {
        static bool held, wasHeld;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>The host's input for the next frame.</summary>
        public static Vector3 hostMousePosition;
        public static bool hostMouseHeld;
        public static readonly HashSet<KeyCode> hostKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        internal static void BeginFrame()
        {
            wasHeld = held;
            held = hostMouseHeld;
            mousePosition = hostMousePosition;
            keysDown.Clear();
            keysDown.UnionWith(hostKeys);
            hostKeys.Clear();
        }

        /// <summary>
        /// Only button 0 is modelled, so these give false for any other button in this stub, unlike
        /// Unity, which reports the right and middle buttons as 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }

    public static class Screen
    {
        public static int width { get { return 960; } }
        public static int height { get { return 640; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Print("log: " + message); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = System.IO.File.Exists(File)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File))
                        : new Dictionary<string, string>();
                return values;
            }
        }

        /// <summary>
        /// Every Set writes the whole file at once, unlike Unity, which keeps changes in memory
        /// until PlayerPrefs.Save or quitting.
        /// </summary>
        static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
        }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out string v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue;
        }
        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out string v) && v.StartsWith("i:") ? int.Parse(v.Substring(2)) : defaultValue;
        }
        public static void SetString(string key, string value) { Set(key, "s:" + value); }
        public static void SetInt(string key, int value) { Set(key, "i:" + value); }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            string basePath = Path.Combine(Application.dataPath, "Resources", path);
            foreach (string ext in new[] { ".png", ".jpg", ".txt", ".json" })
            {
                string file = basePath + ext;
                if (!File.Exists(file)) continue;
                string name = Path.GetFileName(path);
                if (ext == ".png" || ext == ".jpg") return Texture2D.Decode(File.ReadAllBytes(file), name);
                return new TextAsset(File.ReadAllText(file)) { name = name };
            }
            return null;
        }

        /// <summary>Nothing is cached here: every asset is freed once nothing holds it.</summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
