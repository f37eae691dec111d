// Stand-in for the engine's runtime services (UnityEngine): Time, Input, Debug, Application,
// Screen, SystemInfo, PlayerPrefs (a file under persistentDataPath), Resources (the host's
// prefabs), and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale = 1f;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
            timeScale = 1f;
        }
    }

    public enum KeyCode { None, Backspace, Tab, Return, Escape, Space, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

    /// <summary>Keys are pressed by the host: down in the next frame, up in the frame after.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), releasing = new HashSet<KeyCode>();

        public static void PressKey(KeyCode key) => pressed.Add(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetKey(KeyCode key) => down.Contains(key);

        internal static void BeginFrame()
        {
            down.Clear();
            up.Clear();
            up.UnionWith(releasing);
            releasing.Clear();
            down.UnionWith(pressed);
            releasing.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void EndFrame() { }
        internal static void Reset() { pressed.Clear(); down.Clear(); up.Clear(); releasing.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Output.WriteLine(message);
        public static void LogWarning(object message) => Engine.Output.WriteLine("[warning] " + message);
        public static void LogError(object message) => Engine.Output.WriteLine("[error] " + message);
        public static void LogException(Exception e) => Engine.Output.WriteLine("[exception] " + e);
    }

    public enum SystemLanguage { English, Japanese, Chinese, Korean, Unknown }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static string version = "1.0";
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "game-data");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "ja": return SystemLanguage.Japanese;
                    case "zh": return SystemLanguage.Chinese;
                    case "ko": return SystemLanguage.Korean;
                    default: return SystemLanguage.English;
                }
            }
        }

        public static void OpenURL(string url) => Engine.Output.WriteLine("[open] " + url);
        public static void Quit() => Engine.Quit();
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Console host (" + Environment.MachineName + ")";
        public static string operatingSystem => Environment.OSVersion.ToString();
    }

    /// <summary>Saved values, kept in prefs.txt under persistentDataPath (read at first use, written on every change).</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int i = line.IndexOf('\t');
                        if (i > 0) values[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
                    }
                return values;
            }
        }

        private static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        private static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");

        /// <summary>Forgets what was read, so the next call reads the file again (a restart).</summary>
        public static void Reload() => values = null;

        public static IEnumerable<KeyValuePair<string, string>> All() => Values.OrderBy(p => p.Key, StringComparer.Ordinal);

        private static void Put(string key, string value) { Values[key] = value; Save(); }

        public static void SetInt(string key, int value) => Put(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Put(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Put(key, "s:" + value);

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.StartsWith("i:") ? int.Parse(v.Substring(2), CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) && v.StartsWith("f:") ? float.Parse(v.Substring(2), CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save() =>
            File.WriteAllLines(FilePath, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
    }

    public static class Resources
    {
        /// <summary>The prefab the host registered under this path, or null.</summary>
        public static Object Load(string path) => Engine.Prefab(path);
        public static T Load<T>(string path) where T : Object => Engine.Prefab(path) as T;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public class AsyncOperation : YieldInstruction { }

    public static class SceneManager
    {
        /// <summary>The next frame, the scene registered under this name replaces the loaded one.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Engine.RequestScene(sceneName);
            return new AsyncOperation();
        }

        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
    }
}
