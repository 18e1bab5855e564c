// Stand-in for the Unity engine's platform services (Application, Screen, SystemInfo, Input, Debug, PlayerPrefs): not the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3 }

    public static class Application
    {
        /// <summary>The version the host part builds the player as.</summary>
        public static string version { get; set; }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>GAME_DATA_DIR when set, else a folder under the system temp folder.</summary>
        public static string persistentDataPath
        {
            // Unity picks this path by platform and product; here it is GAME_DATA_DIR or a temp
            // subfolder, created again on every read.
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "program-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>Set once Quit is called; the host part ends its run there.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>The URLs OpenURL was asked to open, in order.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        public static void Quit()
        {
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        /// <summary>
        /// Nothing is opened here, unlike Unity, which hands the URL to the platform.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); }

        internal static void ResetForHost()
        {
            version = "1.1.3";
            QuitRequested = false;
            OpenedUrls.Clear();
            targetFrameRate = -1;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; }

        /// <summary>
        /// The full flag is ignored and the size changes at once, where Unity applies the switch at
        /// the end of the frame and sets the fullscreen mode.
        /// </summary>
        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
        }

        internal static void ResetForHost() { SetResolution(1920, 1080, true); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    /// <summary>
    /// These are fixed values unless set, unlike Unity, which reads them from the device it runs
    /// on.
    /// </summary>
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = "device-1";
        public static string operatingSystem { get; set; } = "Android OS 9 / API-28 (PPR1.180610.011/G960FXXU2CRLI)";
        public static int systemMemorySize { get; set; } = 3072;
    }

    public static class Debug
    {
        /// <summary>
        /// Output reaches standard error only when GAME_LOG is "1" and is otherwise dropped, unlike
        /// Unity, which always logs it.
        /// </summary>
        private static void Write(string level, object message)
        {
            var line = level + ": " + message;
            if (Environment.GetEnvironmentVariable("GAME_LOG") == "1") Console.Error.WriteLine(line);
        }

        public static void Log(object message) { Write("Log", message); }
        public static void LogFormat(string format, params object[] args) { Write("Log", string.Format(format, args)); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning", string.Format(format, args)); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error", string.Format(format, args)); }
        public static void LogException(Exception e) { Write("Exception", e); }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    /// <summary>
    /// Real PlayerPrefs: kept in memory, written to PlayerPrefs.json under
    /// Application.persistentDataPath on Save (and on Quit), read back at the engine's reset.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> _values = new Dictionary<string, JsonElement>();

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Reload()
        {
            _values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                : new Dictionary<string, JsonElement>();
        }

        private static void Set<T>(string key, T value) { _values[key] = JsonSerializer.SerializeToElement(value); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return _values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return _values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return _values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }

        public static bool HasKey(string key) { return _values.ContainsKey(key); }
        public static void DeleteKey(string key) { _values.Remove(key); }
        public static void DeleteAll() { _values.Clear(); }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(_values));
        }
    }

    public enum KeyCode
    {
        Escape = 27, Space = 32, A = 97, B = 98, C = 99, F = 102, N = 110, S = 115, W = 119,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, LeftControl = 306,
        Mouse0 = 323
    }

    public enum TouchPhase { Began, Moved, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Holds the input state the host part sets; a press lasts one frame.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        private static readonly List<Touch> _touches = new List<Touch>();

        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return _touches.Count; } }
        public static Touch GetTouch(int index) { return _touches[index]; }
        public static Touch[] touches { get { return _touches.ToArray(); } }

        /// <summary>Host part: the key (or mouse button) goes down for the next frame.</summary>
        public static void Press(KeyCode key) { _down.Add(key); _held.Add(key); }

        /// <summary>Host part: the key (or mouse button) is let go on the next frame.</summary>
        public static void Release(KeyCode key) { _held.Remove(key); _up.Add(key); }

        /// <summary>Host part: the touches of the next frame.</summary>
        public static void SetTouches(params Touch[] touches) { _touches.Clear(); _touches.AddRange(touches); }

        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
        public static bool GetKey(KeyCode key) { return _held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyOf(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(KeyOf(name)); }
        public static bool GetMouseButtonDown(int button) { return _down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButton(int button) { return _held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return _up.Contains(KeyCode.Mouse0 + button); }

        /// <summary>The engine's names of the keys src names: "left", "right".</summary>
        private static KeyCode KeyOf(string name)
        {
            // Only "left" and "right" are known here; Unity also accepts names such as "space" or
            // "a", and throws this same ArgumentException only for names it does not know.
            if (name == "left") return KeyCode.LeftArrow;
            if (name == "right") return KeyCode.RightArrow;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        internal static void EndFrame()
        {
            _down.Clear();
            _up.Clear();
            // Touches keep the phase the host part gave them, unlike Unity, which advances touch
            // phases itself; Ended and Canceled ones are dropped after one frame.
            for (int i = _touches.Count - 1; i >= 0; i--)
                if (_touches[i].phase == TouchPhase.Ended || _touches[i].phase == TouchPhase.Canceled) _touches.RemoveAt(i);
        }

        internal static void ResetForHost()
        {
            _held.Clear(); _down.Clear(); _up.Clear(); _touches.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
