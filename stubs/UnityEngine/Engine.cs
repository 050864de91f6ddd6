// Stand-in for the Unity engine's player loop: frames, messages called by reflection, coroutines, Invoke, destruction, scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The loop the player (stubs/UnityPlayer) drives: one call of Frame() is one frame of 1/30 s.</summary>
    public static partial class Engine
    {
        public const float FrameTime = 1f / 30f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static bool suspend, buildingAsset;
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        internal static readonly List<Action> endOfFrame = new List<Action>();
        static readonly System.Diagnostics.Stopwatch frameClock = System.Diagnostics.Stopwatch.StartNew();
        /// <summary>Where Debug.Log ("log> ") and the calls into the native app ("host> ") go.</summary>
        public static TextWriter Output = Console.Out;
        public static bool QuitRequested { get; internal set; }
        /// <summary>Folder that Resources.Load reads.</summary>
        public static string ResourcesPath;

        /// <summary>Starts a fresh engine: no objects, time 0.</summary>
        public static void Reset(string persistentDataPath, string streamingAssetsPath)
        {
            foreach (GameObject g in roots.ToArray()) DestroyNow(g);
            roots.Clear(); pendingStart.Clear(); routines.Clear(); invokes.Clear(); destroyQueue.Clear(); endOfFrame.Clear();
            AssetBundle.loaded.Clear(); UnityEngine.SceneManagement.SceneManager.Reset();
            Time.Reset(); Input.Reset(); PlayerPrefs.Reset(); QuitRequested = false;
            Application.persistentDataPathValue = persistentDataPath; Application.streamingAssetsPathValue = streamingAssetsPath;
            if (ResourcesPath == null) ResourcesPath = Path.Combine(streamingAssetsPath ?? ".", "Resources");
        }

        public static void Frame()
        {
            // A frame lasts its 1/30 s of real time too, as on a device, so the code's worker threads (package reads) keep pace.
            int rest = (int)(FrameTime * 1000 - frameClock.ElapsedMilliseconds); if (rest > 0) System.Threading.Thread.Sleep(rest); frameClock.Restart();
            Time.Advance();
            Input.BeginFrame();
            foreach (MonoBehaviour b in pendingStart.ToArray())
            {
                if (b.destroyed || !b.isActiveAndEnabled) continue;
                pendingStart.Remove(b); Call(b, "Start");
            }
            EventSystems.EventSystem.Process();
            Input.SendMouseEvents();
            SendStarted("Update");
            Component.UpdateBuiltins();
            ResumeRoutines(false);
            RunInvokes();
            SendStarted("LateUpdate");
            SendStarted("OnRenderObject");
            OnGUIPass();
            ResumeRoutines(true);
            foreach (Action a in endOfFrame.ToArray()) { endOfFrame.Remove(a); a(); }
            RunDestroys();
        }

        /// <summary>A frame's message to every enabled behaviour of an active object that has started.</summary>
        static void SendStarted(string message)
        {
            foreach (Behaviour b in ActiveBehaviours()) { if (b.isActiveAndEnabled && !pendingStart.Contains(b as MonoBehaviour)) Call(b, message); }
        }

        /// <summary>The app goes to the background (true) or comes back (false).</summary>
        public static void Pause(bool paused)
        {
            foreach (Behaviour b in ActiveBehaviours()) Call(b, "OnApplicationPause", paused);
        }

        public static void Quit()
        {
            foreach (Behaviour b in ActiveBehaviours()) Call(b, "OnApplicationQuit");
            QuitRequested = true;
        }

        internal static IEnumerable<GameObject> Hierarchy(GameObject g)
        {
            yield return g;
            foreach (Transform c in g.tr.children.ToArray()) foreach (GameObject x in Hierarchy(c.gameObject)) yield return x;
        }
        internal static IEnumerable<GameObject> AllObjects() { return roots.ToArray().SelectMany(Hierarchy); }
        static List<Behaviour> ActiveBehaviours()
        {
            return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>()).ToList();
        }
        internal static IEnumerable<Object> FindObjects(Type t)
        {
            if (typeof(GameObject).IsAssignableFrom(t)) return AllObjects().Where(g => g.activeInHierarchy).Cast<Object>();
            return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => !c.destroyed && t.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled)).Cast<Object>();
        }
        internal static GameObject Find(string path)
        {
            if (path.Contains("/"))
            {
                string p = path.TrimStart('/'); int i = p.IndexOf('/');
                foreach (GameObject r in roots.ToArray()) if (r.activeInHierarchy && r.name == p.Substring(0, i)) { Transform t = r.transform.Find(p.Substring(i + 1)); if (t != null && t.gameObject.activeInHierarchy) return t.gameObject; }
                return null;
            }
            return AllObjects().FirstOrDefault(g => g.name == path && g.activeInHierarchy);
        }

        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        public static Type FindType(string name)
        {
            Type t;
            if (typeCache.TryGetValue(name, out t)) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = a.GetType(name);
                if (t != null) break;
            }
            if (t == null) t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } }).FirstOrDefault(x => x.Name == name);
            typeCache[name] = t; return t;
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "::" + name; MethodInfo m;
            if (methodCache.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            methodCache[key] = m; return m;
        }
        /// <summary>Calls a Unity message on one object, as the engine does: by name, public or not. Exceptions are logged.</summary>
        public static bool Call(object target, string name, object arg = null)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, (IEnumerator)r, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }
        internal static bool Send(GameObject g, string name, object arg)
        {
            bool any = false;
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) any |= Call(c, name, arg);
            return any;
        }

        internal static void ComponentAdded(Component c)
        {
            if (!c.go.activeInHierarchy) return;
            Wake(c);
        }
        static void Wake(Component c)
        {
            if (c.awoken) { if (c is Behaviour && ((Behaviour)c).enabled) Enable(c); return; }
            c.awoken = true;
            c.OnAwake();
            if (c is MonoBehaviour) Call(c, "Awake");
            if (c.destroyed) return;
            if (c is Behaviour && ((Behaviour)c).enabled) Enable(c);
        }
        static void Enable(Component c)
        {
            if (c is MonoBehaviour) { Call(c, "OnEnable"); if (!c.started) { c.started = true; pendingStart.Add((MonoBehaviour)c); } }
            c.OnEnabled();
        }
        static void Disable(Component c)
        {
            if (c is MonoBehaviour) Call(c, "OnDisable");
            c.OnDisabled();
        }
        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (value) { if (!b.awoken) Wake(b); else Enable(b); } else Disable(b);
        }
        internal static void Activated(GameObject g)
        {
            foreach (GameObject x in Hierarchy(g).ToArray())
            {
                if (!x.activeInHierarchy) continue;
                foreach (Component c in x.components.ToArray()) if (!c.destroyed && x.activeInHierarchy) Wake(c);
            }
        }
        internal static void Deactivated(GameObject g)
        {
            foreach (GameObject x in Hierarchy(g).ToArray())
            {
                if (!x.activeSelfValue && x != g) continue;
                foreach (Component c in x.components.ToArray())
                {
                    if (c.destroyed || !c.awoken) continue;
                    if (c is MonoBehaviour) StopAllCoroutines((MonoBehaviour)c);
                    if (c is Behaviour && ((Behaviour)c).enabled) Disable(c);
                }
            }
        }
        /// <summary>Runs Awake/OnEnable for a hierarchy built with messages suspended.</summary>
        internal static void Awaken(GameObject g) { if (g.activeInHierarchy) Activated(g); }

        // ---- destruction ----
        internal static void ScheduleDestroy(Object o, float t) { destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }
        static void RunDestroys()
        {
            foreach (var kv in destroyQueue.ToArray())
                if (kv.Value <= Time.time + 1e-4f) { destroyQueue.Remove(kv); if (!kv.Key.destroyed) DestroyNow(kv.Key); }
        }
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            GameObject g = o as GameObject;
            if (g != null)
            {
                if (g.activeInHierarchy && !g.isAsset) Deactivated(g);
                foreach (GameObject x in Hierarchy(g).Reverse().ToArray())
                {
                    foreach (Component c in x.components.ToArray()) { if (c.awoken && c is MonoBehaviour) Call(c, "OnDestroy"); c.OnDestroyed(); c.destroyed = true; }
                    CancelInvoke(x, null); x.destroyed = true;
                }
                if (g.tr.parentTr != null) g.tr.parentTr.children.Remove(g.tr); else roots.Remove(g);
                return;
            }
            Component comp = o as Component;
            if (comp != null)
            {
                if (comp is Transform) { DestroyNow(comp.go); return; }
                if (comp.awoken && comp is Behaviour && ((Behaviour)comp).enabled && comp.go.activeInHierarchy) Disable(comp);
                if (comp is MonoBehaviour) StopAllCoroutines((MonoBehaviour)comp);
                if (comp.awoken && comp is MonoBehaviour) Call(comp, "OnDestroy");
                comp.OnDestroyed(); comp.destroyed = true; comp.go.components.Remove(comp);
                CancelInvoke(comp, null);
                return;
            }
            o.destroyed = true;
        }

        // ---- coroutines ----
        class Routine
        {
            public MonoBehaviour owner; public Stack<IEnumerator> stack = new Stack<IEnumerator>(); public Coroutine handle; public string method;
            public IEnumerator root; public object wait; public bool endOfFrame;
        }
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e, string method)
        {
            if (e == null) return null;
            if (owner != null && !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!"); return null;
            }
            Routine r = new Routine { owner = owner, handle = new Coroutine(), method = method, root = e };
            r.stack.Push(e); routines.Add(r);
            Step(r);
            return r.handle;
        }
        static bool Waiting(Routine r, bool endOfFramePass)
        {
            object w = r.wait;
            if (r.endOfFrame) return !endOfFramePass;
            if (endOfFramePass) return true;
            if (w == null) return false;
            if (w is WaitForSeconds) return Time.time < ((WaitForSeconds)w).until - 1e-4f;
            if (w is Coroutine) return !((Coroutine)w).done;
            if (w is CustomYieldInstruction) return ((CustomYieldInstruction)w).keepWaiting;
            if (w is AsyncOperation) return !((AsyncOperation)w).isDone;
            if (w is WWW) return ((WWW)w).keepWaiting;
            return false;
        }
        static void ResumeRoutines(bool endOfFramePass)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (!routines.Contains(r) || Waiting(r, endOfFramePass)) continue;
                if (r.owner != null && r.owner.destroyed) { Finish(r); continue; }
                Step(r);
            }
        }
        static void Step(Routine r)
        {
            r.wait = null; r.endOfFrame = false;
            while (r.stack.Count > 0)
            {
                IEnumerator e = r.stack.Peek(); bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(r); return; }
                if (!routines.Contains(r)) return;
                if (!more) { r.stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator) { r.stack.Push((IEnumerator)y); continue; }
                if (y is WaitForSeconds && ((WaitForSeconds)y).until < 0) ((WaitForSeconds)y).until = Time.time + ((WaitForSeconds)y).seconds;
                if (y is WaitForEndOfFrame) r.endOfFrame = true;
                if (y is AsyncOperation) ((AsyncOperation)y).Begin();
                r.wait = y;
                return;
            }
            Finish(r);
        }
        static void Finish(Routine r) { routines.Remove(r); r.handle.done = true; }
        internal static void StopCoroutine(MonoBehaviour o, object key)
        {
            foreach (Routine r in routines.ToArray())
                if (r.owner == o && (ReferenceEquals(r.handle, key) || ReferenceEquals(r.root, key) || (key is string && r.method == (string)key))) Finish(r);
        }
        internal static void StopAllCoroutines(MonoBehaviour o) { foreach (Routine r in routines.ToArray()) if (ReferenceEquals(r.owner, o)) Finish(r); }

        // ---- Invoke ----
        class InvokeEntry { public MonoBehaviour owner; public string method; public float at, repeat; }
        internal static void CancelInvoke(object o, string m) { invokes.RemoveAll(i => (ReferenceEquals(i.owner, o) || (o is GameObject && i.owner.go == o)) && (m == null || i.method == m)); }
        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.OrderBy(x => x.at).ToArray())
            {
                if (i.at > Time.time + 1e-4f || !invokes.Contains(i)) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
                if (i.owner.isActiveAndEnabled || i.repeat <= 0) Call(i.owner, i.method);
            }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot, Transform parent, bool worldStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (src == null) { Object o = original.CloneAsset(); o.name = original.name + "(Clone)"; return o; }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasSuspended = suspend; suspend = true;
            GameObject copy;
            try
            {
                copy = CopyTree(src, map);
                copy.name = src.name + "(Clone)";
                if (parent != null) copy.tr.SetParent(parent, worldStays);
                if (pos.HasValue) copy.tr.position = pos.Value;
                if (rot.HasValue) copy.tr.rotation = rot.Value;
                foreach (var kv in map) if (kv.Key is Component && !(kv.Key is Transform)) Serializer.CopyFields((Component)kv.Key, (Component)kv.Value, map);
            }
            finally { suspend = wasSuspended; }
            if (!suspend) Awaken(copy);
            if (original is GameObject) return copy;
            return map[original];
        }
        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            bool asset = buildingAsset; buildingAsset = false;
            GameObject g = new GameObject(src.name, src.tr is RectTransform);
            buildingAsset = asset;
            g.tag = src.tag; g.layer = src.layer; g.activeSelfValue = src.activeSelfValue;
            map[src] = g; map[src.tr] = g.tr;
            g.tr.localPosition = src.tr.localPosition; g.tr.localRotation = src.tr.localRotation; g.tr.localScale = src.tr.localScale;
            if (src.tr is RectTransform) Serializer.CopyFields(src.tr, g.tr, map);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = g.GetComponent(c.GetType()) != null && c.GetType().GetCustomAttributes(typeof(DisallowMultipleComponent), true).Length > 0 ? g.GetComponent(c.GetType()) : g.AddComponent(c.GetType());
                map[c] = n;
                if (c is Behaviour) ((Behaviour)n).enabledValue = ((Behaviour)c).enabledValue;
            }
            foreach (Transform ch in src.tr.children)
            {
                GameObject cc = CopyTree(ch.gameObject, map);
                roots.Remove(cc); cc.tr.parentTr = g.tr; g.tr.children.Add(cc.tr);
            }
            return g;
        }
    }

    [AttributeUsage(AttributeTargets.Class)] public sealed partial class DisallowMultipleComponent : Attribute { }

    public partial class Component
    {
        internal bool awoken, started;
        internal virtual void OnAwake() { }
        internal virtual void OnEnabled() { }
        internal virtual void OnDisabled() { }
        internal virtual void OnDestroyed() { }
        internal virtual void OnFrame() { }
        internal static void UpdateBuiltins()
        {
            foreach (GameObject g in Engine.AllObjects().Where(x => x.activeInHierarchy).ToArray())
                foreach (Component c in g.components.ToArray()) if (!c.destroyed && !(c is MonoBehaviour) && (!(c is Behaviour) || ((Behaviour)c).enabled)) c.OnFrame();
        }
    }

    public sealed partial class Coroutine : YieldInstruction { internal bool done; }
    public partial class YieldInstruction { }
    public sealed partial class WaitForSeconds : YieldInstruction { internal float seconds, until = -1; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed partial class WaitForEndOfFrame : YieldInstruction { }
    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public partial class AsyncOperation : YieldInstruction
    {
        internal Action work; internal bool started;
        public bool isDone { get; internal set; }
        public event Action<AsyncOperation> completed;
        internal void Begin()
        {
            if (started) return; started = true;
            // Runs at the end of the frame it was asked in, like Unity's loading.
            Engine.endOfFrame.Add(() => { if (work != null) work(); isDone = true; if (completed != null) completed(this); });
        }
        internal static AsyncOperation Run(Action work) { AsyncOperation a = new AsyncOperation { work = work }; a.Begin(); return a; }
    }

    public static partial class Time
    {
        static int frames;
        /// <summary>
        /// The frame length is a fixed 1/30 s scaled by timeScale, so every frame advances time by
        /// the same amount, unlike Unity, where deltaTime is the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime * timeScale; } }
        public static float timeScale { get; set; } = 1;
        public static float time { get; private set; }
        internal static float levelStart;
        internal static void Advance() { frames++; time += deltaTime; }
        internal static void Reset() { frames = 0; time = 0; timeScale = 1; levelStart = 0; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static partial class Debug
    {
        static void Write(LogType type, string text)
        {
            Engine.Output.WriteLine("log> " + (type == LogType.Log ? "" : type + ": ") + text);
            Application.Logged(text, type);
        }
        public static void Log(object m) { Write(LogType.Log, m == null ? "Null" : m.ToString()); }
        public static void LogFormat(string f, params object[] a) { Log(string.Format(f, a)); }
        public static void LogWarning(object m) { Write(LogType.Warning, m == null ? "Null" : m.ToString()); }
        public static void LogError(object m) { Write(LogType.Error, m == null ? "Null" : m.ToString()); }
        public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
    }
}
