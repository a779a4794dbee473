// Stand-in for Unity's runtime services: Time, Input, Debug, Application, Screen, Cursor, GUIUtility,
// Event, PlayerPrefs (one file), Resources (files under Assets/Resources), tags and layers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete, KeypadEnter, UpArrow, DownArrow, RightArrow, LeftArrow,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftShift, RightShift, LeftControl, RightControl, Mouse0, Mouse1
    }

    public static class Input
    {
        internal static readonly bool[] buttons = new bool[3];
        static readonly bool[] previous = new bool[3];
        static readonly bool[] current = new bool[3];
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static string inputString { get; internal set; } = "";

        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++) { previous[i] = current[i]; current[i] = buttons[i]; }
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void EndFrame() => inputString = "";

        public static bool GetMouseButton(int button) => current[button];
        public static bool GetMouseButtonDown(int button) => current[button] && !previous[button];
        public static bool GetMouseButtonUp(int button) => !current[button] && previous[button];
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        internal static IEnumerable<KeyCode> KeysDown => down;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static void Write(LogType type, string message, string stack = "")
        {
            Console.Error.WriteLine(type == LogType.Log ? message : type + ": " + message);
            if (type == LogType.Exception) Console.Error.WriteLine(stack);
            Application.RaiseLog(message, stack, type);
        }

        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null");
        public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null");
        public static void LogException(Exception e) => Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace ?? "");
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string message, string stack, LogType type) => logMessageReceived?.Invoke(message, stack, type);

        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static void Quit() => Engine.QuitRequested = true;

        static string root;

        // The Unity project's folder: the one that holds ProjectSettings/TagManager.asset.
        public static string ProjectRoot
        {
            get
            {
                if (root != null) return root;
                foreach (var start in new[] { AppDomain.CurrentDomain.BaseDirectory, Directory.GetCurrentDirectory() })
                    for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                        if (File.Exists(Path.Combine(dir.FullName, "ProjectSettings", "TagManager.asset"))) return root = dir.FullName;
                throw new FileNotFoundException("ProjectSettings/TagManager.asset not found above " + AppDomain.CurrentDomain.BaseDirectory);
            }
        }

        /// <summary>
        /// Unity's editor puts the Assets folder beside ProjectSettings, but this stub looks for it
        /// under src.
        /// </summary>
        public static string dataPath => Path.Combine(ProjectRoot, "src", "Assets");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        /// <summary>
        /// The same fixed path is used on every platform, unlike Unity, which picks the folder by
        /// platform and from the player settings.
        /// </summary>
        public static string persistentDataPath =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "DefaultCompany", "Farm");
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static bool visible = true;
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { }
    }

    public static class GUIUtility
    {
        // No GUI clip is open outside OnGUI groups, so GUI space is screen space.
        public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) => screenPoint;
    }

    public enum EventType { KeyDown, KeyUp, MouseDown, MouseUp }

    public class Event
    {
        public EventType type;
        public KeyCode keyCode;
        public char character;

        public static Event KeyboardEvent(string key)
        {
            // Only a bare key name or a single character is read, unlike Unity, which also parses
            // modifier prefixes before the key.
            var e = new Event { type = EventType.KeyDown };
            if (key.Length == 1)
            {
                e.character = key[0];
                Enum.TryParse(key.ToUpperInvariant(), out e.keyCode);
            }
            else Enum.TryParse(key, true, out e.keyCode);
            return e;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        public static string FilePath = Path.Combine(Application.persistentDataPath, "prefs");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                return values;
            }
        }

        // Forgets what is held and reads the file again on the next access.
        public static void Reload() => values = null;

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetInt(string key, int value) => Values[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        public static void SetFloat(string key, float value) => Values[key] = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        public static void SetString(string key, string value) => Values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;

        /// <summary>
        /// Values reach the file only when Save is called, unlike Unity, which also writes them
        /// when the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Values.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path) as T;

        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out var cached)) return cached;
            var folder = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(folder)
                ? Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path) && !f.EndsWith(".meta"))
                : null;
            if (file == null) return null;
            Object asset;
            // A .mat file gives an empty material and a .png always a Sprite, so Load<Texture2D>
            // on an image gives null here, while Unity returns an asset of the requested type.
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".wav": asset = AudioClip.FromWav(File.ReadAllBytes(file)); break;
                case ".mat": asset = new Material((Shader)null); break;
                case ".png": asset = new Sprite(); break;
                default: asset = new TextAsset(File.ReadAllText(file)); break;
            }
            asset.name = Path.GetFileNameWithoutExtension(file);
            return loaded[path] = asset;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    // Tags and layers as ProjectSettings/TagManager.asset defines them.
    static class Tags
    {
        static List<string> tags;
        static string[] layers;

        static void Read()
        {
            tags = new List<string> { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController" };
            layers = new string[32];
            string section = null;
            int layer = 0;
            foreach (var raw in File.ReadAllLines(Path.Combine(Application.ProjectRoot, "ProjectSettings", "TagManager.asset")))
            {
                var line = raw.TrimEnd();
                var match = System.Text.RegularExpressions.Regex.Match(line, "^  (\\w+):$");
                if (match.Success) { section = match.Groups[1].Value; continue; }
                if (line != "  -" && !line.StartsWith("  - ")) continue;
                var value = line.Substring(3).Trim();
                if (section == "tags") tags.Add(value);
                else if (section == "layers" && layer < 32) layers[layer++] = value;
            }
        }

        public static List<string> All { get { if (tags == null) Read(); return tags; } }
        public static string[] Layers { get { if (layers == null) Read(); return layers; } }
    }

    [Serializable]
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int mask) => new LayerMask { value = mask };
        public static int NameToLayer(string name) => Array.FindIndex(Tags.Layers, l => !string.IsNullOrEmpty(l) && l == name);
        public static int GetMask(params string[] names) => names.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l);
    }
}
