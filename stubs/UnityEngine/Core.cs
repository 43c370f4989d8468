// Stand-in for the Unity engine (not Unity itself): time, input, the application, the device,
// logging, player prefs, resources, HTTP (WWW) and the Android bridge, as the game calls them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>A fixed step of 1/60 game second; deltaTime is scaled, realtime is not.</summary>
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        /// <summary>
        /// deltaTime is always the fixed 1/60 step times timeScale, and realtimeSinceStartup grows
        /// by that step rather than by wall-clock time as in Unity. At timeScale 0.5, each frame
        /// adds about 0.0083 to time.
        /// </summary>
        internal static void Advance()
        {
            deltaTime = Engine.FrameStep * timeScale;
            time += deltaTime;
            realtimeSinceStartup += Engine.FrameStep;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = time = realtimeSinceStartup = 0f;
        }
    }

    public static class Input
    {
        static bool down;
        /// <summary>
        /// This is always the screen centre, (960, 540, 0), while Unity reports where the pointer
        /// is.
        /// </summary>
        public static Vector3 mousePosition { get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0); } }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        internal static void BeginFrame(bool tapped) { down = tapped; }
        internal static void Reset() { down = false; }
    }

    public enum RuntimePlatform { Android = 11 }
    public enum SystemLanguage { English = 10 }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class Application
    {
        /// <summary>
        /// Engine.Step never reads this, so frames come only when the host steps, whereas Unity
        /// paces its frames to it.
        /// </summary>
        public static int targetFrameRate;
        public static bool isShowingSplashScreen { get { return false; } }
        public static bool isMobilePlatform { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string productName { get { return "Platformer"; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Engine.DataPath);
                return Engine.DataPath;
            }
        }

        public static void OpenURL(string url) { Engine.Log("OpenURL " + url); }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 1920x1080 at 400 dpi, while Unity reports the real screen.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
        public static float dpi { get { return 400f; } }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return "Android OS (stand-in)"; } }
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
        public static string deviceName { get { return "stand-in device"; } }
        public static string deviceModel { get { return "stand-in model"; } }
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log(Convert.ToString(message)); }
        public static void LogWarning(object message) { Engine.Log("Warning: " + message); }
        public static void LogError(object message) { Engine.Log("Error: " + message); }
    }

    /// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath, written by Save().</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, object>();
                return values;
            }
        }

        internal static void Reset() { values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? Convert.ToInt32(Values[key]) : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return HasKey(key) ? Convert.ToSingle(Values[key]) : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return HasKey(key) ? Convert.ToString(Values[key]) : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        /// <summary>
        /// Only Save writes the file. Unity also writes prefs when the application quits, which
        /// nothing does here.
        /// </summary>
        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented)); }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>
    /// Host-registered assets first, then text files under Resources/ beside the build output; an
    /// art asset that is neither comes back as a blank placeholder named by its path.
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> Placeholders = new Dictionary<string, Object>();
        static readonly string[] TextExtensions = { ".json", ".txt", ".csv", ".bytes" };

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            Object asset;
            if (Engine.Assets.TryGetValue(path, out asset) && type.IsInstanceOfType(asset)) return asset;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = TextExtensions.Select(e => Path.Combine(AppContext.BaseDirectory, "Resources", path + e)).FirstOrDefault(File.Exists);
                if (file != null) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
            }
            // Unity returns null for a missing asset. Here a missing sprite, clip or texture
            // becomes a placeholder, and later loads of the same path get the same object.
            if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Texture) || type == typeof(Texture2D))
            {
                if (!Placeholders.TryGetValue(path, out asset))
                    Placeholders[path] = asset = type == typeof(Sprite) ? new Sprite(path, 100, 100)
                        : type == typeof(AudioClip) ? new AudioClip { name = path } : (Object)new Texture2D { name = path };
                return asset;
            }
            return null;
        }

        /// <summary>
        /// This frees nothing and is already done when returned.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public virtual bool allowSceneActivation { get; set; } = true;
    }

    /// <summary>A real HTTP GET; a coroutine that yields it resumes once the answer is in.</summary>
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        readonly Task<string> request;

        public WWW(string url)
        {
            request = Task.Run(() => Client.GetStringAsync(url));
        }

        /// <summary>
        /// This blocks the frame until the request ends, up to the 5-second timeout, so a yielding
        /// coroutine resumes in that same frame. Unity's WWW downloads without blocking.
        /// </summary>
        public override bool keepWaiting { get { Finish(); return false; } }

        public string text
        {
            get { Finish(); return request.IsCompletedSuccessfully ? request.Result : null; }
        }

        public string error
        {
            get
            {
                Finish();
                return request.IsCompletedSuccessfully ? null : request.Exception.GetBaseException().Message;
            }
        }

        void Finish()
        {
            try { request.Wait(); } catch (AggregateException) { }
        }

        /// <summary>Nothing native is held here: the answer is left to the garbage collector.</summary>
        public void Dispose() { }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
    }

    /// <summary>The Android bridge: each call prints one line.</summary>
    public class AndroidJavaObject
    {
        protected readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args) { Print(methodName, args); }

        /// <summary>
        /// No Java runs. Asking for an AndroidJavaObject gives back this same object, and any other
        /// type gives its default, such as 0 or null.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            Print(methodName, args);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)this : default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            object value = typeof(T) == typeof(string) ? className + "." + fieldName : (object)new AndroidJavaObject(fieldName);
            return (T)value;
        }

        void Print(string methodName, object[] args)
        {
            Engine.Log(string.Format("Android {0}.{1}({2})", className, methodName, string.Join(", ", args.Select(a => a is AndroidJavaObject o ? o.className : Convert.ToString(a)))));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
