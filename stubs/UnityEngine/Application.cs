// Stand-in for the Unity engine's Application, SceneManager, Resources and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, WebGLPlayer = 17 }
    public enum SystemLanguage { ChineseSimplified = 40 }
    public enum ThreadPriority { Low }

    public static partial class Application
    {
        internal static string persistentDataPathValue = ".", streamingAssetsPathValue = ".";
        public static string persistentDataPath { get { return persistentDataPathValue; } }
        public static string streamingAssetsPath { get { return streamingAssetsPathValue; } }
        public static string dataPath { get { return Path.GetDirectoryName(Path.GetFullPath(streamingAssetsPathValue)); } }
        /// <summary>The native app that hosts the scripts is an Android app.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        /// <summary>
        /// Fixed at "1.0" in this stub, while Unity returns the version set in the project's player
        /// settings.
        /// </summary>
        public static string version { get { return "1.0"; } }
        /// <summary>
        /// Always ChineseSimplified in this stub, while Unity reports the language of the device's
        /// operating system.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.ChineseSimplified; } }
        public static void Quit() { Engine.Quit(); }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Logged(string text, LogType t) { LogCallback cb = logMessageReceived; if (cb != null) { logMessageReceived = null; try { cb(text, "", t); } finally { logMessageReceived = cb; } } }
        public static bool isLoadingLevel { get; internal set; }
        [Obsolete] public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        [Obsolete] public static AsyncOperation LoadLevelAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name); }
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
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string f = FindFile(path, systemTypeInstance);
            return f == null ? null : LoadFile(f, systemTypeInstance);
        }
        public static AsyncOperation UnloadUnusedAssets() { return AsyncOperation.Run(null); }
        /// <summary>
        /// Does nothing in this stub, while Unity frees the given asset's memory.
        /// </summary>
        public static void UnloadAsset(Object o) { }
    }

    public static partial class PlayerPrefs
    {
        static Dictionary<string, object> values;
        internal static void Reset() { values = null; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public partial struct Scene
    {
        internal string sceneName; internal int index;
        public string name { get { return sceneName; } }
        /// <summary>
        /// Gives the scene's name in this stub, while Unity gives the scene's asset path.
        /// </summary>
        public string path { get { return sceneName; } }
        /// <summary>
        /// Returns every root the engine holds, whichever scene this struct names, while Unity
        /// returns only the roots of that scene.
        /// </summary>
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
        public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }
        public static void LoadScene(string name, LoadSceneMode mode)
        {
            // Like Unity, the load happens at the end of the frame it is asked in.
            Engine.endOfFrame.Add(() => Load(name, mode));
        }
        public static AsyncOperation LoadSceneAsync(string name) { return LoadSceneAsync(name, LoadSceneMode.Single); }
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
