// Stand-in for the Unity engine (not the engine): Camera, renderers, audio, assets, Debug, Input, PlayerPrefs, Resources, attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>Orthographic mapping on a 1136x640 screen around the camera's position.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// The screen size is fixed in this stub, while Unity's camera maps to the real screen or
        /// render target size.
        /// </summary>
        const float ScreenWidth = 1136f, ScreenHeight = 640f;

        public float orthographicSize = 5f;

        float PixelsPerUnit => ScreenHeight / (2f * orthographicSize);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float k = PixelsPerUnit;
            return new Vector3(ScreenWidth / 2f + l.x * k, ScreenHeight / 2f + l.y * k, l.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float k = PixelsPerUnit;
            Vector3 l = new Vector3((position.x - ScreenWidth / 2f) / k, (position.y - ScreenHeight / 2f) / k, position.z);
            return transform.position + transform.rotation * l;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        internal Material() { name = "Default-Material (Instance)"; }

        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class Renderer : Component
    {
        [NonSerialized] Material own;
        /// <summary>This renderer's own material (made on first use), as in Unity.</summary>
        public Material material { get => own ?? (own = new Material()); set => own = value; }
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class AudioClip : Object
    {
        internal AudioClip(string name) { this.name = name; }
    }

    /// <summary>Blank audio: keeps what is set and whether it was played.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        [NonSerialized] bool playing;

        public void Play() => playing = clip != null;
        public void Stop() => playing = false;
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text ?? ""; }
        public string text => content;
    }

    /// <summary>Collects what is logged (nothing goes to the console); TakeLog hands it over.</summary>
    public static class Debug
    {
        static readonly List<string> lines = new List<string>();

        public static void Log(object message) => lines.Add(Text(message));
        public static void LogWarning(object message) => lines.Add("Warning: " + Text(message));
        public static void LogError(object message) => lines.Add("Error: " + Text(message));
        public static void LogException(Exception exception) => lines.Add("Exception: " + exception);

        /// <summary>Stand-in only: the lines logged since the last call.</summary>
        public static List<string> TakeLog()
        {
            List<string> taken = new List<string>(lines);
            lines.Clear();
            return taken;
        }

        static string Text(object message) => message == null ? "Null" : message.ToString();
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>Stand-in only: GetKeyDown(key) is true during the next frame's Update (to the frame's end).</summary>
        public static void PressKey(KeyCode key) => pressed.Add(key);
        internal static void BeginFrame() { down.Clear(); down.UnionWith(pressed); pressed.Clear(); }
        internal static void EndFrame() => down.Clear();
        internal static void Clear() { pressed.Clear(); down.Clear(); }
    }

    /// <summary>Kept in a plain key=value file (FilePath), read on first use, written on every change.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string loadedFrom;

        /// <summary>Stand-in only.</summary>
        public static string FilePath { get; set; } = "PlayerPrefs.prefs";

        public static int GetInt(string key, int defaultValue = 0) =>
            int.TryParse(Raw(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Raw(key) ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static void Save()
        {
            Load();
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> p in values)
                sb.Append(Escape(p.Key, true)).Append('=').Append(Escape(p.Value, false)).Append('\n');
            string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, sb.ToString());
        }

        /// <summary>
        /// Each SetInt or SetString call here rewrites the whole file at once. Unity keeps changes
        /// in memory until Save is called or the application quits.
        /// </summary>
        static void Set(string key, string value) { Load(); values[key] = value; Save(); }

        static string Raw(string key) { Load(); return values.TryGetValue(key, out string v) ? v : null; }

        static void Load()
        {
            if (loadedFrom == FilePath) return;
            loadedFrom = FilePath;
            values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) values[Unescape(line.Substring(0, eq))] = Unescape(line.Substring(eq + 1));
            }
        }

        static string Escape(string s, bool key)
        {
            s = s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r");
            return key ? s.Replace("=", "\\e") : s;
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 'e' ? '=' : c);
            }
            return sb.ToString();
        }
    }

    public static class Resources
    {
        /// <summary>Stand-in only: the folder that Load reads from.</summary>
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>TextAsset: reads Root/path.txt (or another extension); AudioClip: a blank clip; anything else: null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string last = path.Substring(path.LastIndexOf('/') + 1);
            // A blank AudioClip is made for any path, whether or not a file exists. Unity's
            // Resources.Load returns null when there is no asset at the path.
            if (typeof(T) == typeof(AudioClip)) return (T)(Object)new AudioClip(last);
            if (typeof(T) != typeof(TextAsset)) return null;
            string file = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
            if (!File.Exists(file + ".txt"))
            {
                string dir = Path.GetDirectoryName(file);
                string[] found = Directory.Exists(dir) ? Directory.GetFiles(dir, last + ".*") : new string[0];
                if (found.Length == 0) return null;
                file = found[0];
            }
            else file += ".txt";
            TextAsset asset = new TextAsset(File.ReadAllText(file));
            asset.name = last;
            return (T)(Object)asset;
        }
    }

    // Inspector attributes: markers only (SerializeField also tells Instantiate what to copy).
    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
}
