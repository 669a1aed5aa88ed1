// Stand-in for the game engine's platform services: logging, virtual time, the application,
// PlayerPrefs kept in a file, Resources read from disk, keyboard input and WWW requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Engine.Log("log", message == null ? "Null" : message.ToString()); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Engine.Log("warn", message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Engine.Log("error", message == null ? "Null" : message.ToString()); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { Engine.Log("error", e.GetType().Name + ": " + e.Message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 1/30 of a second per frame, about 0.0333, instead of the measured frame time.
        /// It is also not multiplied by timeScale as the engine's is.
        /// </summary>
        public static float deltaTime { get { return 1f / 30f; } }
        public static float unscaledDeltaTime { get { return deltaTime; } }
        public static float timeScale = 1f;
        public static float time { get; private set; }
        /// <summary>
        /// Follows the virtual frame clock, so it does not advance with real elapsed time as it
        /// does in the engine.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
        public static float timeSinceLevelLoad { get { return time; } }
        public static int frameCount { get; private set; }
        internal static void Advance() { frameCount++; time = frameCount * deltaTime; }
        internal static void Reset() { frameCount = 0; time = 0; }
    }

    public enum RuntimePlatform { Android, IPhonePlayer, WindowsPlayer, LinuxPlayer, OSXPlayer, WindowsEditor, LinuxEditor, OSXEditor }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = "./persistent";
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        /// <summary>
        /// Always reports a Linux player, never the editor or a mobile platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        /// <summary>
        /// Only logs the address; nothing is opened.
        /// </summary>
        public static void OpenURL(string url) { Engine.Log("url", url); }
        public static void Quit() { Engine.Quit(); }
    }

    /// <summary>Key-value storage kept in persistentDataPath/PlayerPrefs.txt.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static bool dirty;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null && loadedFrom == FilePath) return values;
                loadedFrom = FilePath;
                values = new Dictionary<string, string>();
                if (File.Exists(loadedFrom))
                    foreach (var line in File.ReadAllLines(loadedFrom))
                    {
                        var tab = line.IndexOf('\t');
                        if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                return values;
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
                    var n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        static void Set(string key, string typed) { Values[key] = typed; dirty = true; }
        static string Get(string key, char type)
        {
            string v;
            return Values.TryGetValue(key, out v) && v.Length > 0 && v[0] == type ? v.Substring(2) : null;
        }

        public static void SetInt(string key, int value) { Set(key, "i:" + value); }
        public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s:" + value); }
        public static int GetInt(string key, int defaultValue = 0) { var v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v); }
        public static float GetFloat(string key, float defaultValue = 0f) { var v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) dirty = true; }
        public static void DeleteAll() { Values.Clear(); dirty = true; }
        public static void Save() { dirty = true; Flush(); }

        internal static void Flush()
        {
            if (!dirty || values == null) return;
            dirty = false;
            File.WriteAllLines(loadedFrom, values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
        }

        internal static void Reload() { values = null; dirty = false; }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public byte[] bytes { get; private set; }
        public TextAsset(string text) { this.text = text; bytes = Encoding.UTF8.GetBytes(text); }
        /// <summary>The text is decoded as the engine does: a byte-order mark picks the encoding and is left out.</summary>
        internal TextAsset(string name, byte[] data) { this.name = name; bytes = data; text = new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd(); }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public bool LoadImage(byte[] data)
        {
            // Only checks the PNG signature and reads width and height from the header. No pixels
            // are decoded, and JPEG data, which the engine accepts, returns false.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
        /// <summary>
        /// Empty here; the engine uploads the pixel data to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object { }

    public class Material : Object { }

    public static class Resources
    {
        static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            var dir = Path.GetDirectoryName(Path.Combine(Folder, path));
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
            if (file == null) return null;
            var data = File.ReadAllBytes(file);
            if (file.EndsWith(".png") || file.EndsWith(".jpg"))
            {
                if (!type.IsAssignableFrom(typeof(Texture2D))) return null;
                var tex = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(file) };
                tex.LoadImage(data);
                return tex;
            }
            return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(Path.GetFileNameWithoutExtension(file), data) : null;
        }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, KeypadEnter,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, Mouse0
    }

    /// <summary>Keys are held by the host for one frame; the last one goes down in that frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static KeyCode down = KeyCode.None;

        public static void Hold(IEnumerable<KeyCode> keys)
        {
            held.Clear();
            foreach (var k in keys) { held.Add(k); down = k; }
        }
        internal static void EndFrame() { Clear(); }
        internal static void Clear() { held.Clear(); down = KeyCode.None; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        /// <summary>
        /// Only the last key passed to Hold counts as pressed, whereas the engine reports every key
        /// pressed that frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && down == key; }
        /// <summary>
        /// Always false here, as is GetMouseButtonDown, while the engine reports a key release and
        /// a mouse press in the frame they happen.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool anyKeyDown { get { return down != KeyCode.None; } }
    }

    /// <summary>
    /// Real requests (http, https, file). The setting WWW_REDIRECT ("https://host=http://127.0.0.1:PORT",
    /// pairs split by ';') points fixed hosts at this machine.
    /// </summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        static readonly List<Task> inFlight = new List<Task>();
        readonly Task<byte[]> task;
        string failure;

        public string url { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            var target = Redirect(url);
            task = Task.Run(() => Fetch(target));
            lock (inFlight) inFlight.Add(task);
        }

        public static string Redirect(string url)
        {
            var setting = Environment.GetEnvironmentVariable("WWW_REDIRECT");
            if (string.IsNullOrEmpty(setting)) return url;
            foreach (var pair in setting.Split(';'))
            {
                var eq = pair.IndexOf('=');
                if (eq <= 0) continue;
                var from = pair.Substring(0, eq).TrimEnd('/');
                if (url.StartsWith(from, StringComparison.OrdinalIgnoreCase)) return pair.Substring(eq + 1).TrimEnd('/') + url.Substring(from.Length);
            }
            return url;
        }

        async Task<byte[]> Fetch(string target)
        {
            try
            {
                if (target.StartsWith("file://")) return File.ReadAllBytes(new Uri(target).LocalPath);
                using (var response = await client.GetAsync(target))
                {
                    var body = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    return body;
                }
            }
            catch (Exception e)
            {
                failure = e.InnerException != null ? e.InnerException.Message : e.Message;
                return new byte[0];
            }
        }

        /// <summary>The host lets requests in flight finish before it steps the next frame.</summary>
        internal static void WaitForInFlight()
        {
            Task[] tasks;
            lock (inFlight) { tasks = inFlight.ToArray(); inFlight.Clear(); }
            if (tasks.Length > 0) Task.WaitAll(tasks, TimeSpan.FromSeconds(30));
        }

        public bool isDone { get { return task.IsCompleted; } }
        /// <summary>
        /// Jumps from 0 to 1 with no values between, unlike the engine's download progress.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? failure : null; } }
        public byte[] bytes { get { return isDone ? task.Result : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(2, 2) { name = url };
                tex.LoadImage(bytes);
                return tex;
            }
        }
        public void Dispose() { }
    }
}
