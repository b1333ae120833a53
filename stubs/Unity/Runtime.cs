// Stand-in for the Unity engine: Time, Debug, Application, Screen, SystemInfo, PlayerPrefs,
// Resources, assets, audio, colliders, cameras and the attributes the game uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityStandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
        internal static void ResetClock()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception e) { Write(LogType.Exception, e); }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            // Only exceptions pass a stack trace to logMessageReceived here; every other log type
            // passes an empty string, where Unity can supply a trace for those too.
            Application.RaiseLog(text, type == LogType.Exception ? ((Exception)message).StackTrace : string.Empty, type);
            if (!Application.logToConsole) return;
            switch (type)
            {
                case LogType.Log: Console.WriteLine(text); break;
                case LogType.Warning: Console.WriteLine("WARNING: " + text); break;
                default: Console.WriteLine("ERROR: " + text); break;
            }
        }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
        ChineseTraditional, Unknown, Hungarian = Hugarian,
    }

    public static class Application
    {
        static string s_dataPath;
        static string s_persistentDataPath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// The stand-in writes the log to the console unless a test turns it off.
        public static bool logToConsole = true;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }

        /// The player runs the project from its source tree, as the editor's play mode does.
        public static bool isEditor { get { return true; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        public static string bundleIdentifier { get { return "com.project.ballsblocks"; } }

        /// src/Assets of the source tree, found upward from the program's folder.
        public static string dataPath
        {
            get
            {
                if (s_dataPath != null) return s_dataPath;
                // Three starts are tried in order: the program's folder, the current folder, then
                // the SourceTree assembly metadata (or the program's folder again). Each is walked
                // up to the root, the first hit is cached, and finding none throws, where Unity
                // simply gives the project's Assets folder.
                string tree = typeof(Application).Assembly.GetCustomAttributes<System.Reflection.AssemblyMetadataAttribute>()
                    .FirstOrDefault(a => a.Key == "SourceTree")?.Value ?? AppContext.BaseDirectory;
                foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory(), tree })
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        string candidate = Path.Combine(d.FullName, "src", "Assets");
                        if (Directory.Exists(candidate)) return s_dataPath = candidate;
                    }
                throw new DirectoryNotFoundException("src/Assets not found above " + AppContext.BaseDirectory);
            }
        }

        /// The folder of this run's saved data; the player or a test chooses it.
        public static string persistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null)
                    SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "ballsblocks-player"));
                return s_persistentDataPath;
            }
        }

        /// <summary>
        /// This is not a Unity member. Changing the folder drops PlayerPrefs values that were set
        /// but not yet flushed, and the next read loads PlayerPrefs.txt from the new folder.
        /// </summary>
        public static void SetPersistentDataPath(string path)
        {
            Directory.CreateDirectory(path);
            s_persistentDataPath = path;
            PlayerPrefs.Reload();
        }

        /// <summary>
        /// This only logs the address; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("[OpenURL] " + url); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        /// Kept in the run's data folder, so the same device is seen at the next start.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device-id.txt");
                // The id lives in the data folder, so switching persistentDataPath gives a
                // different device id.
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }
        public static string deviceModel { get { return "StandIn Android Device"; } }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_values;
        static bool s_dirty;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_values != null) return s_values;
                s_values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        // Each line is an escaped key, a tab and an escaped value; a line with no
                        // tab, or one starting with a tab (an empty key), is skipped.
                        if (tab > 0) s_values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                return s_values;
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
        /// <summary>
        /// Every value is kept as text, so unlike Unity, where ints and strings are distinct types,
        /// SetString("k", "5") followed by GetInt("k", 0) gives 5. Set writes no file until Save or
        /// Flush.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; s_dirty = true; }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void Save() { s_dirty = true; Flush(); }

        internal static void Flush()
        {
            if (!s_dirty || s_values == null) return;
            var sb = new StringBuilder();
            foreach (var kv in s_values) sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
            File.WriteAllText(FilePath, sb.ToString());
            s_dirty = false;
        }
        internal static void Reload() { s_values = null; s_dirty = false; }
    }

    // ---------------------------------------------------------------------- assets
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        internal TextAsset(string name, byte[] bytes) { this.name = name; m_bytes = bytes; }
        public string text { get { return Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF'); } }
        public byte[] bytes { get { return m_bytes; } }
        public override string ToString() { return text; }
    }

    /// A blank clip: the project ships no audio, only a length.
    public sealed class AudioClip : Object
    {
        public const float DefaultLength = 1f;
        readonly float m_length;
        public AudioClip(string name, float length) { this.name = name; m_length = length; }
        public float length { get { return m_length; } }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat { RGBA32 = 4 }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        /// Reads the size of a PNG image; the pixels are not decoded (nothing is drawn).
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return true;
            }
            return false;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, AudioClip> s_clips = new Dictionary<string, AudioClip>();
        static readonly string[] s_textExtensions = { ".txt", ".bytes", ".csv", ".xml", ".json" };

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        /// TextAssets are read from files under src/Assets/Resources; prefabs and clips that the
        /// project doesn't ship are blank placeholders, the same object for the same path.
        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (string ext in s_textExtensions)
                {
                    string file = Path.Combine(Application.dataPath, "Resources", path + ext);
                    if (File.Exists(file)) return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
                }
                if (type == typeof(TextAsset)) return null;
            }
            // Unity gives null when no asset exists at the path, but here clip and GameObject
            // requests always return an object, cached per path.
            if (type == typeof(AudioClip))
            {
                if (!s_clips.TryGetValue(path, out AudioClip clip) || clip == null)
                    s_clips[path] = clip = new AudioClip(Path.GetFileName(path), AudioClip.DefaultLength);
                return clip;
            }
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                if (!s_prefabs.TryGetValue(path, out GameObject go) || go == null)
                    s_prefabs[path] = go = Prefabs.NewPlaceholder(Path.GetFileName(path));
                return go;
            }
            return null;
        }
        /// <summary>
        /// This does nothing; when the returned operation is yielded, the coroutine goes on at the
        /// next frame.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public class AsyncOperation : YieldInstruction { }

    // ---------------------------------------------------------------------- audio
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_clip;
        [SerializeField] float m_volume = 1f;
        [SerializeField] bool m_loop;
        [SerializeField] bool m_mute;
        float m_startTime;
        float m_pausedAt = -1f;
        bool m_playing;

        public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
        public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
        public bool loop { get { return m_loop; } set { m_loop = value; } }
        public bool mute { get { return m_mute; } set { m_mute = value; } }

        /// A source plays while its clip's length runs (or forever when it loops); audio time is unscaled.
        public bool isPlaying
        {
            get
            {
                if (!m_playing || m_pausedAt >= 0f || m_clip == null) return false;
                if (m_loop) return true;
                return Time.unscaledTime - m_startTime < m_clip.length;
            }
        }

        public void Play()
        {
            if (m_pausedAt >= 0f && m_playing) { m_startTime += Time.unscaledTime - m_pausedAt; m_pausedAt = -1f; return; }
            m_playing = true;
            m_pausedAt = -1f;
            m_startTime = Time.unscaledTime;
        }
        public void Stop() { m_playing = false; m_pausedAt = -1f; }
        public void Pause() { if (isPlaying) m_pausedAt = Time.unscaledTime; }
        public void UnPause() { if (m_pausedAt >= 0f) Play(); }
    }

    // ---------------------------------------------------------------------- rendering and physics
    public sealed class Camera : Behaviour
    {
        /// The stand-in's screen and world share one space: a point keeps its coordinates.
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public sealed class ParticleSystem : Component
    {
        bool m_playing;
        public float startRotation { get; set; }
        public bool isPlaying { get { return m_playing; } }
        public void Play() { m_playing = true; }
        public void Stop() { m_playing = false; }
    }

    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
    }

    public class Collider : Component
    {
    }

    public sealed class BoxCollider : Collider
    {
    }

    /// 2D colliders that the game's code moves; the loop sends OnTriggerEnter2D when two start to overlap.
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] bool m_isTrigger;
        [SerializeField] Vector2 m_offset;
        public bool isTrigger { get { return m_isTrigger; } set { m_isTrigger = value; } }
        public Vector2 offset { get { return m_offset; } set { m_offset = value; } }
        internal Vector2 worldCenter
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return (Vector2)transform.position + new Vector2(m_offset.x * s.x, m_offset.y * s.y);
            }
        }
        internal abstract Vector2 halfExtents { get; }
        /// <summary>
        /// Boxes are treated as axis-aligned, ignoring rotation, unlike Unity's physics; a circle
        /// on either side goes through CircleCollider2D.Overlaps. The test is strict: centers 1
        /// apart with half sizes of 0.5 each just touch and give false.
        /// </summary>
        internal virtual bool Overlaps(Collider2D other)
        {
            if (other is CircleCollider2D c) return c.Overlaps(this);
            Vector2 d = worldCenter - other.worldCenter;
            Vector2 h = halfExtents + other.halfExtents;
            return Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_size = Vector2.one;
        public Vector2 size { get { return m_size; } set { m_size = value; } }
        internal override Vector2 halfExtents
        {
            get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(m_size.x * s.x) / 2f, Math.Abs(m_size.y * s.y) / 2f); }
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_radius = 0.5f;
        public float radius { get { return m_radius; } set { m_radius = value; } }
        float worldRadius { get { Vector3 s = transform.lossyScale; return m_radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override Vector2 halfExtents { get { return new Vector2(worldRadius, worldRadius); } }
        internal override bool Overlaps(Collider2D other)
        {
            Vector2 c = worldCenter;
            if (other is CircleCollider2D o) return (c - o.worldCenter).magnitude < worldRadius + o.worldRadius;
            Vector2 oc = other.worldCenter, h = other.halfExtents;
            Vector2 nearest = new Vector2(Mathf.Clamp(c.x, oc.x - h.x, oc.x + h.x), Mathf.Clamp(c.y, oc.y - h.y, oc.y + h.y));
            return (c - nearest).magnitude < worldRadius;
        }
    }

    // ---------------------------------------------------------------------- attributes
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
}
