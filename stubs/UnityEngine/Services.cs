// A stand-in for Unity: time, input, PlayerPrefs, Debug, Application, Screen and scene loading.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float time { get; private set; }

        internal static void BeginFrame(float frameTime)
        {
            unscaledDeltaTime = frameTime;
            deltaTime = frameTime * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = 0f;
            timeScale = 1f;
        }
    }

    public enum KeyCode
    {
        Escape,
        Keypad0,
        F1,
        F2,
        F3,
        F4,
        Joystick1Button7,
        Joystick2Button7,
        Joystick3Button7,
        Joystick4Button7
    }

    public static class Input
    {
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        static readonly Dictionary<string, float> _previous = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> _pending = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        /// <summary>Host side: holds axis or button NAME at VALUE until set again.</summary>
        public static void SetAxis(string axisName, float value) => _axes[axisName] = value;

        /// <summary>Host side: the key is pressed in the next frame.</summary>
        public static void PressKey(KeyCode key) => _pending.Add(key);

        /// <summary>
        /// No smoothing: unlike Unity, where GetAxis eases toward the input, this gives the raw
        /// value the host set.
        /// </summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);

        public static float GetAxisRaw(string axisName) => _axes.TryGetValue(axisName, out var v) ? v : 0f;

        public static bool GetButton(string buttonName) => GetAxisRaw(buttonName) != 0f;

        public static bool GetButtonDown(string buttonName) =>
            GetButton(buttonName) && (!_previous.TryGetValue(buttonName, out var p) || p == 0f);

        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);

        internal static void BeginFrame()
        {
            _down.Clear();
            _down.UnionWith(_pending);
            _pending.Clear();
        }

        internal static void EndFrame()
        {
            _previous.Clear();
            foreach (var pair in _axes) _previous[pair.Key] = pair.Value;
            _down.Clear();
        }

        internal static void Reset()
        {
            _axes.Clear();
            _previous.Clear();
            _pending.Clear();
            _down.Clear();
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly SortedDictionary<string, object> _values = new SortedDictionary<string, object>(StringComparer.Ordinal);

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => _values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => _values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static void SetInt(string key, int value) => _values[key] = value;
        public static void SetFloat(string key, float value) => _values[key] = value;
        public static bool HasKey(string key) => _values.ContainsKey(key);
        internal static void DeleteAll() => _values.Clear();

        /// <summary>Host side: every key with its value, in key order.</summary>
        public static IEnumerable<KeyValuePair<string, object>> All => _values.ToList();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Warnings and errors print just like plain logs, with no level or stack trace.
        /// </summary>
        public static void LogWarning(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>Host side: set by Quit.</summary>
        public static bool HasQuit { get; set; }

        /// <summary>
        /// Only the flag is set and the run goes on, where Unity closes the player.
        /// </summary>
        public static void Quit() => HasQuit = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes that only the host changes, where Unity reports the real window size.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public class AsyncOperation
    {
        internal int BuildIndex;
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);

        /// <summary>Loads at the end of the first frame in which activation is allowed.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation { BuildIndex = sceneBuildIndex };
            Engine.AddAsyncOperation(op);
            return op;
        }

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.CurrentScene };
    }
}
