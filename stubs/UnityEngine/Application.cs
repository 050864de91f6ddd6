// Stand-in for the Unity engine's Application, SceneManager, Resources and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
    public enum ThreadPriority { Low, BelowNormal, Normal, High = 4 }

    public static partial class Application
    {
        internal static string persistentDataPathValue = ".", streamingAssetsPathValue = ".";
        public static string persistentDataPath { get { return persistentDataPathValue; } }
        public static string streamingAssetsPath { get { return streamingAssetsPathValue; } }
        public static string temporaryCachePath { get { return Path.Combine(persistentDataPathValue, "cache"); } }
        public static string dataPath { get { return Path.GetDirectoryName(Path.GetFullPath(streamingAssetsPathValue)); } }
        /// <summary>The native app that hosts the scripts is an Android app.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = 30;
        public static string version { get { return "1.0"; } }
        public static string unityVersion { get { return "5.6.0f3"; } }
        public static string productName { get { return "UnityPlayer"; } }
        public static string identifier { get { return "com.unity3d.player"; } }
        public static string bundleIdentifier { get { return identifier; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.ChineseSimplified; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static ThreadPriority backgroundLoadingPriority { get; set; }
        public static bool isShowingSplashScreen { get { return false; } }
        public static void Quit() { Engine.Quit(); }
        public static void OpenURL(string url) { Engine.Output.WriteLine("host> openURL " + url); }
        public static void CaptureScreenshot(string file) { }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        [Obsolete] public static void RegisterLogCallback(LogCallback cb) { logMessageReceived = cb; }
        internal static void Logged(string text, LogType t) { LogCallback cb = logMessageReceived; if (cb != null) { logMessageReceived = null; try { cb(text, "", t); } finally { logMessageReceived = cb; } } }

        public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
        public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
        public static bool isLoadingLevel { get; internal set; }
        public static int levelCount { get { return 1; } }
        [Obsolete] public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        [Obsolete] public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
        [Obsolete] public static AsyncOperation LoadLevelAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name); }
        [Obsolete] public static AsyncOperation LoadLevelAsync(int index) { return SceneManagement.SceneManager.LoadSceneAsync(index); }
        [Obsolete] public static void LoadLevelAdditive(string name) { SceneManagement.SceneManager.LoadScene(name, SceneManagement.LoadSceneMode.Additive); }
        [Obsolete] public static AsyncOperation LoadLevelAdditiveAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name, SceneManagement.LoadSceneMode.Additive); }
    }

    public static partial class Resources
    {
        static string FindFile(string path, Type t)
        {
            string dir = Path.Combine(Engine.ResourcesPath ?? ".", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string stem = Path.GetFileName(path);
            return Directory.GetFiles(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileName(f), stem, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => Fits(f, t) ? 0 : 1).FirstOrDefault();
        }
        static bool Fits(string f, Type t) { return t.IsAssignableFrom(KindOf(f)); }
        static Type KindOf(string f)
        {
            string e = Path.GetExtension(f).ToLowerInvariant();
            if (e == ".prefab") return typeof(GameObject);
            if (e == ".png" || e == ".jpg" || e == ".jpeg") return typeof(Texture2D);
            if (e == ".wav" || e == ".mp3" || e == ".ogg") return typeof(AudioClip);
            return typeof(TextAsset);
        }
        internal static Object LoadFile(string f, Type t)
        {
            string stem = Path.GetFileNameWithoutExtension(f);
            Type k = KindOf(f);
            if (typeof(Sprite).IsAssignableFrom(t) && k == typeof(Texture2D)) { Texture2D tex = (Texture2D)LoadFile(f, typeof(Texture2D)); return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)); }
            if (!t.IsAssignableFrom(k)) return null;
            if (k == typeof(GameObject)) return AssetBundle.BuildPrefab(JsonDocument.Parse(File.ReadAllText(f)).RootElement, null);
            if (k == typeof(Texture2D)) { Texture2D tex = new Texture2D(2, 2); tex.LoadImage(File.ReadAllBytes(f)); tex.name = stem; return tex; }
            if (k == typeof(AudioClip)) return AudioClip.FromFile(f);
            return new TextAsset(File.ReadAllBytes(f)) { name = stem };
        }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string f = FindFile(path, systemTypeInstance);
            return f == null ? null : LoadFile(f, systemTypeInstance);
        }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type t) { ResourceRequest r = new ResourceRequest(); r.work = () => r.asset = Load(path, t); r.Begin(); return r; }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type t)
        {
            string dir = Path.Combine(Engine.ResourcesPath ?? ".", path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).Where(f => Fits(f, t)).Select(f => LoadFile(f, t)).Where(o => o != null).ToArray();
        }
        public static AsyncOperation UnloadUnusedAssets() { return AsyncOperation.Run(null); }
        public static void UnloadAsset(Object o) { }
    }

    public partial class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }

    public static partial class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
        internal static void Reset() { values = null; }
        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(FilePath)).RootElement.EnumerateObject())
                        values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? (object)p.Value.GetString() : p.Value.TryGetInt32(out int i) ? (object)i : (object)(float)p.Value.GetDouble();
                return values;
            }
        }
        public static void SetInt(string k, int v) { Values[k] = v; }
        public static void SetFloat(string k, float v) { Values[k] = v; }
        public static void SetString(string k, string v) { Values[k] = v; }
        public static int GetInt(string k, int d = 0) { object v; return Values.TryGetValue(k, out v) && v is int ? (int)v : d; }
        public static float GetFloat(string k, float d = 0) { object v; return Values.TryGetValue(k, out v) ? (v is float ? (float)v : v is int ? (int)v : d) : d; }
        public static string GetString(string k, string d = "") { object v; return Values.TryGetValue(k, out v) && v is string ? (string)v : d; }
        public static bool HasKey(string k) { return Values.ContainsKey(k); }
        public static void DeleteKey(string k) { Values.Remove(k); }
        public static void DeleteAll() { Values.Clear(); }
        public static void Save() { Directory.CreateDirectory(Application.persistentDataPath); File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public partial struct Scene
    {
        internal string sceneName; internal int index;
        public string name { get { return sceneName; } }
        public string path { get { return sceneName; } }
        public int buildIndex { get { return index; } }
        public bool isLoaded { get { return true; } }
        public bool IsValid() { return sceneName != null; }
        public int rootCount { get { return Engine.roots.Count; } }
        public GameObject[] GetRootGameObjects() { return Engine.roots.ToArray(); }
    }

    public static partial class SceneManager
    {
        static Scene active = new Scene { sceneName = "Main", index = 0 };
        static int count;
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;
        internal static void Reset() { active = new Scene { sceneName = "Main", index = 0 }; count = 0; }
        public static Scene GetActiveScene() { return active; }
        public static int sceneCount { get { return 1; } }
        public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }
        public static void LoadScene(int index) { LoadScene(index, LoadSceneMode.Single); }
        public static void LoadScene(int index, LoadSceneMode mode) { Debug.LogError("Scene with build index " + index + " couldn't be loaded: only scenes of loaded AssetBundles exist here."); }
        public static void LoadScene(string name, LoadSceneMode mode)
        {
            // Like Unity, the load happens at the end of the frame it is asked in.
            Engine.endOfFrame.Add(() => Load(name, mode));
        }
        public static AsyncOperation LoadSceneAsync(string name) { return LoadSceneAsync(name, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int index) { LoadScene(index); return AsyncOperation.Run(null); }
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            Application.isLoadingLevel = true;
            AsyncOperation op = new AsyncOperation { work = () => Load(name, mode) };
            op.Begin(); return op;
        }
        static void Load(string name, LoadSceneMode mode)
        {
            Application.isLoadingLevel = false;
            var def = AssetBundle.FindScene(name);
            if (def == null) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded."); return; }
            if (mode == LoadSceneMode.Single)
            {
                Scene old = active;
                foreach (GameObject g in Engine.roots.ToArray()) if (!g.dontDestroy) Engine.DestroyNow(g);
                if (sceneUnloaded != null) sceneUnloaded(old);
                active = new Scene { sceneName = name, index = ++count };
                Time.levelStart = Time.time;
            }
            AssetBundle.BuildScene(def.Item1, def.Item2);
            foreach (GameObject g in Engine.roots.ToArray()) Engine.Send(g, "OnLevelWasLoaded", active.index);
            if (sceneLoaded != null) sceneLoaded(active, mode);
        }
    }
}
