// Stand-in for the Unity engine's input, screen, camera and physics: touches and mouse come from the player's tap/drag/pinch commands.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum TouchType { Direct, Indirect, Stylus }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get { return position; } }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public TouchType type { get { return TouchType.Direct; } }
        public float pressure { get { return 1; } }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, End = 279, Menu = 319,
        LeftShift = 304, RightShift = 303, LeftControl = 306, RightControl = 305, LeftAlt = 308, RightAlt = 307,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public sealed partial class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get { return Quaternion.identity; } }
        public Vector3 rotationRate { get { return Vector3.zero; } }
        public Vector3 rotationRateUnbiased { get { return Vector3.zero; } }
        public Vector3 gravity { get { return new Vector3(0, -1, 0); } }
        public Vector3 userAcceleration { get { return Vector3.zero; } }
        public float updateInterval { get; set; }
    }

    public static partial class Input
    {
        /// <summary>What the player asks for: a list of touch sets, one per coming frame.</summary>
        static readonly Queue<Touch[]> script = new Queue<Touch[]>();
        static Touch[] current = new Touch[0];
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Queue<KeyCode> keyScript = new Queue<KeyCode>();
        static bool mouseDown, mouseUp, mouseHeld;
        static Vector3 mousePos;
        internal static void Reset() { script.Clear(); current = new Touch[0]; held.Clear(); down.Clear(); up.Clear(); keyScript.Clear(); mouseDown = mouseUp = mouseHeld = false; }
        /// <summary>Queues touch frames: each array is the touches of one frame.</summary>
        public static void QueueTouches(IEnumerable<Touch[]> frames) { foreach (Touch[] f in frames) script.Enqueue(f); }
        /// <summary>Queues a key press (down this frame, up the next).</summary>
        public static void QueueKey(KeyCode k) { keyScript.Enqueue(k); }
        public static bool Busy { get { return script.Count > 0 || current.Length > 0 || keyScript.Count > 0 || held.Count > 0; } }
        internal static void BeginFrame()
        {
            down.Clear(); foreach (KeyCode k in up) held.Remove(k); up.Clear();
            foreach (KeyCode k in held) up.Add(k);
            if (keyScript.Count > 0) { KeyCode k = keyScript.Dequeue(); down.Add(k); held.Add(k); }
            Touch[] prev = current;
            current = script.Count > 0 ? script.Dequeue() : new Touch[0];
            mouseDown = mouseUp = false;
            if (current.Length > 0)
            {
                Touch t = current[0]; mousePos = t.position;
                if (t.phase == TouchPhase.Began) { mouseDown = true; mouseHeld = true; }
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) { mouseUp = true; mouseHeld = false; }
            }
            else if (mouseHeld) { mouseHeld = false; mouseUp = true; }
        }
        public static int touchCount { get { return current.Length; } }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static Touch GetTouch(int i) { return current[i]; }
        public static bool touchSupported { get { return true; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static Vector3 mousePosition { get { return mousePos; } }
        public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
        public static bool GetMouseButtonDown(int b) { return b == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int b) { return b == 0 && mouseUp; }
        public static bool GetMouseButton(int b) { return b == 0 && mouseHeld; }
        public static bool GetKey(KeyCode k) { return held.Contains(k); }
        public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
        public static bool GetKeyUp(KeyCode k) { return up.Contains(k); }
        public static bool GetKey(string k) { return false; }
        public static bool GetKeyDown(string k) { return false; }
        public static bool GetKeyUp(string k) { return false; }
        public static bool GetButton(string b) { return false; }
        public static bool GetButtonDown(string b) { return false; }
        public static bool GetButtonUp(string b) { return false; }
        public static float GetAxis(string a) { return 0; }
        public static float GetAxisRaw(string a) { return 0; }
        public static bool anyKey { get { return held.Count > 0 || mouseHeld; } }
        public static bool anyKeyDown { get { return down.Count > 0 || mouseDown; } }
        public static Vector3 acceleration { get { return new Vector3(0, 0, -1); } }
        public static Gyroscope gyro { get; } = new Gyroscope();
        public static DeviceOrientation deviceOrientation { get; internal set; } = DeviceOrientation.Portrait;
        public static bool compensateSensors { get; set; }
        public static string inputString { get { return ""; } }

        // OnMouseDown/OnMouseUp/OnMouseUpAsButton/OnMouseDrag sent to the collider under the mouse, as Unity does.
        static GameObject pressed;
        internal static void SendMouseEvents()
        {
            Camera cam = Camera.main;
            if (cam == null || (!mouseDown && !mouseUp && !mouseHeld)) return;
            RaycastHit hit; GameObject over = Physics.Raycast(cam.ScreenPointToRay(mousePos), out hit) ? hit.collider.gameObject : null;
            if (mouseDown) { pressed = over; if (over != null) Engine.Send(over, "OnMouseDown", null); }
            else if (mouseHeld && pressed != null) Engine.Send(pressed, "OnMouseDrag", null);
            if (mouseUp && pressed != null)
            {
                GameObject p = pressed; pressed = null;
                Engine.Send(p, "OnMouseUp", null);
                if (p == over) Engine.Send(p, "OnMouseUpAsButton", null);
            }
        }
    }

    public sealed partial class Resolution { public int width, height, refreshRate; }
    public static partial class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get { return 320; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static int sleepTimeout { get; set; }
        public static bool fullScreen { get; set; } = true;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
    }
    public static partial class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public sealed partial class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);
        public static CameraCallback onPreCull, onPreRender, onPostRender;
        public float fieldOfView { get; set; } = 60;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect { get { return new Rect(0, 0, pixelWidth, pixelHeight); } set { } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } set { } }
        public Matrix4x4 projectionMatrix { get; set; } = Matrix4x4.identity;
        public Matrix4x4 worldToCameraMatrix { get { return transform.worldToLocalMatrix; } }
        public Matrix4x4 cameraToWorldMatrix { get { return transform.localToWorldMatrix; } }
        public static Camera main { get { return Engine.FindObjects(typeof(Camera)).Cast<Camera>().OrderBy(c => c.CompareTag("MainCamera") ? 0 : 1).FirstOrDefault(); } }
        public static Camera current { get { return main; } }
        public static Camera[] allCameras { get { return Engine.FindObjects(typeof(Camera)).Cast<Camera>().ToArray(); } }
        public static int allCamerasCount { get { return allCameras.Length; } }
        float Tan { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        public Ray ScreenPointToRay(Vector3 p)
        {
            if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward);
            Vector3 v = ViewDir(p.x / Screen.width, p.y / Screen.height);
            return new Ray(transform.position, transform.TransformDirection(v));
        }
        public Ray ViewportPointToRay(Vector3 p) { return ScreenPointToRay(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
        Vector3 ViewDir(float vx, float vy) { return new Vector3((vx * 2 - 1) * Tan * aspect, (vy * 2 - 1) * Tan, 1); }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z)); }
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            Vector3 local = orthographic ? new Vector3((p.x * 2 - 1) * orthographicSize * aspect, (p.y * 2 - 1) * orthographicSize, p.z) : ViewDir(p.x, p.y) * p.z;
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            if (orthographic) return new Vector3((l.x / (orthographicSize * aspect) + 1) / 2, (l.y / orthographicSize + 1) / 2, l.z);
            if (Math.Abs(l.z) < 1e-6f) return new Vector3(0.5f, 0.5f, 0);
            return new Vector3((l.x / (l.z * Tan * aspect) + 1) / 2, (l.y / (l.z * Tan) + 1) / 2, l.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w) { Vector3 v = WorldToViewportPoint(w); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
        public void Render() { }
        public void ResetProjectionMatrix() { }
        public void ResetAspect() { }
    }

    // ---- physics ----
    public partial struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }

    public partial class PhysicMaterial : Object { }
    public partial class Collider : Component
    {
        bool en = true;
        public bool enabled { get { return en; } set { en = value; } }
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.one); } }
        /// <summary>World-space box of the collider (its local box through the transform).</summary>
        public Bounds bounds
        {
            get
            {
                Bounds lb = LocalBounds; Vector3 a = lb.min, b = lb.max; Bounds r = new Bounds(transform.TransformPoint(a), Vector3.zero);
                for (int i = 0; i < 8; i++) r.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? a.x : b.x, (i & 2) == 0 ? a.y : b.y, (i & 4) == 0 ? a.z : b.z)));
                return r;
            }
        }
        internal bool Hit(Ray worldRay, out float dist, out Vector3 point)
        {
            Vector3 o = transform.InverseTransformPoint(worldRay.origin), e = transform.InverseTransformPoint(worldRay.origin + worldRay.direction);
            Ray local = new Ray(o, e - o); float ld;
            dist = 0; point = Vector3.zero;
            if (!LocalBounds.IntersectRay(local, out ld)) return false;
            point = transform.TransformPoint(local.GetPoint(ld)); dist = Vector3.Distance(worldRay.origin, point); return true;
        }
        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            float d; Vector3 p; hit = new RaycastHit();
            if (!en || !Hit(ray, out d, out p) || d > maxDistance) return false;
            hit = new RaycastHit { collider = this, distance = d, point = p, normal = -ray.direction }; return true;
        }
        public Vector3 ClosestPointOnBounds(Vector3 p) { Bounds b = bounds; return Vector3.Max(b.min, Vector3.Min(b.max, p)); }
    }
    public partial class BoxCollider : Collider { public Vector3 center { get; set; } public Vector3 size { get; set; } = Vector3.one; internal override Bounds LocalBounds { get { return new Bounds(center, size); } } }
    public partial class SphereCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; internal override Bounds LocalBounds { get { return new Bounds(center, Vector3.one * radius * 2); } } }
    public partial class CapsuleCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; public float height { get; set; } = 2; public int direction { get; set; } = 1; internal override Bounds LocalBounds { get { Vector3 s = Vector3.one * radius * 2; s[direction] = Math.Max(height, radius * 2); return new Bounds(center, s); } } }
    public partial class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; } public bool convex { get; set; }
        internal override Bounds LocalBounds { get { MeshFilter f = GetComponent<MeshFilter>(); return sharedMesh != null ? sharedMesh.bounds : f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one); } }
    }

    public enum ForceMode { Force, Acceleration, Impulse = 1, VelocityChange = 2 }
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126 }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }
    /// <summary>Moves by its velocity (and gravity when used) each frame; contacts raise OnTrigger/OnCollision messages.</summary>
    public sealed partial class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
        public void AddForce(Vector3 f, ForceMode m) { velocity += m == ForceMode.Impulse || m == ForceMode.VelocityChange ? f / (m == ForceMode.Impulse ? mass : 1) : f * Time.deltaTime / (m == ForceMode.Force ? mass : 1); }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
        public void AddRelativeForce(Vector3 f) { AddForce(transform.TransformDirection(f)); }
        public void AddRelativeForce(Vector3 f, ForceMode m) { AddForce(transform.TransformDirection(f), m); }
        public void AddTorque(Vector3 t) { angularVelocity += t * Time.deltaTime / mass; }
        public void AddTorque(Vector3 t, ForceMode m) { AddTorque(t); }
        public void AddExplosionForce(float f, Vector3 p, float r) { Vector3 d = position - p; if (d.magnitude < r) AddForce(d.normalized * f, ForceMode.Impulse); }
        public void MovePosition(Vector3 p) { position = p; }
        public void MoveRotation(Quaternion r) { rotation = r; }
        public void Sleep() { velocity = Vector3.zero; }
        public void WakeUp() { }
        public bool IsSleeping() { return velocity == Vector3.zero; }
        internal override void OnFrame()
        {
            if (isKinematic) { Physics.Contacts(this); return; }
            if (useGravity) velocity += Physics.gravity * Time.deltaTime;
            velocity *= Math.Max(0, 1 - drag * Time.deltaTime);
            transform.position += velocity * Time.deltaTime;
            Physics.Contacts(this);
        }
    }

    public partial class ContactPoint { public Vector3 point { get; internal set; } public Vector3 normal { get; internal set; } }
    public partial class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
    }

    public static partial class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int IgnoreRaycastLayer = 4;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        static IEnumerable<Collider> Colliders(int mask) { return Engine.FindObjects(typeof(Collider)).Cast<Collider>().Where(c => c.enabled && ((1 << c.gameObject.layer) & mask) != 0); }
        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray, maxDistance, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int mask)
        {
            List<RaycastHit> r = new List<RaycastHit>();
            foreach (Collider c in Colliders(mask)) { RaycastHit h; if (c.Raycast(ray, out h, maxDistance)) r.Add(h); }
            return r.OrderBy(h => h.distance).ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 o, Vector3 d, float maxDistance = float.PositiveInfinity, int mask = DefaultRaycastLayers) { return RaycastAll(new Ray(o, d), maxDistance, mask); }
        public static bool Raycast(Ray ray) { RaycastHit h; return Raycast(ray, out h); }
        public static bool Raycast(Ray ray, float maxDistance) { RaycastHit h; return Raycast(ray, out h, maxDistance); }
        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int mask)
        {
            RaycastHit[] all = RaycastAll(ray, maxDistance, mask); hit = all.FirstOrDefault(); return all.Length > 0;
        }
        public static bool Raycast(Vector3 o, Vector3 d) { RaycastHit h; return Raycast(new Ray(o, d), out h); }
        public static bool Raycast(Vector3 o, Vector3 d, float maxDistance) { RaycastHit h; return Raycast(new Ray(o, d), out h, maxDistance); }
        public static bool Raycast(Vector3 o, Vector3 d, out RaycastHit hit) { return Raycast(new Ray(o, d), out hit); }
        public static bool Raycast(Vector3 o, Vector3 d, out RaycastHit hit, float maxDistance) { return Raycast(new Ray(o, d), out hit, maxDistance); }
        public static bool Raycast(Vector3 o, Vector3 d, out RaycastHit hit, float maxDistance, int mask) { return Raycast(new Ray(o, d), out hit, maxDistance, mask); }
        public static Collider[] OverlapSphere(Vector3 p, float r) { return OverlapSphere(p, r, DefaultRaycastLayers); }
        public static Collider[] OverlapSphere(Vector3 p, float r, int mask) { return Colliders(mask).Where(c => Vector3.Distance(c.ClosestPointOnBounds(p), p) <= r).ToArray(); }
        public static void IgnoreCollision(Collider a, Collider b) { }
        public static void IgnoreCollision(Collider a, Collider b, bool ignore) { }

        // Trigger and collision messages for a moving rigidbody's colliders against the others (boxes overlap).
        static readonly HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
        internal static void Contacts(Rigidbody body)
        {
            Collider[] mine = body.GetComponentsInChildren<Collider>();
            foreach (Collider a in mine)
                foreach (Collider b in Colliders(-1).ToArray())
                {
                    if (a.destroyed || b.destroyed || mine.Contains(b) || !a.enabled) continue;
                    var key = Tuple.Create(a, b);
                    bool now = a.bounds.Intersects(b.bounds), was = touching.Contains(key);
                    if (now == was) { if (now) Message(a, b, "Stay"); continue; }
                    if (now) touching.Add(key); else touching.Remove(key);
                    Message(a, b, now ? "Enter" : "Exit");
                }
        }
        static void Message(Collider a, Collider b, string phase)
        {
            if (a.isTrigger || b.isTrigger) { Engine.Send(a.gameObject, "OnTrigger" + phase, b); if (!b.destroyed) Engine.Send(b.gameObject, "OnTrigger" + phase, a); return; }
            Engine.Send(a.gameObject, "OnCollision" + phase, new Collision { collider = b });
            if (!b.destroyed) Engine.Send(b.gameObject, "OnCollision" + phase, new Collision { collider = a });
        }
    }

    public static partial class Handheld
    {
        public static void Vibrate() { Engine.Output.WriteLine("host> vibrate"); }
        public static bool PlayFullScreenMovie(string path) { Engine.Output.WriteLine("host> playMovie " + path); return true; }
        public static void SetActivityIndicatorStyle(int s) { }
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
    }

    public static partial class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "unity-player-device"; } }
        public static string deviceModel { get { return "UnityPlayer"; } }
        public static string deviceName { get { return "UnityPlayer"; } }
        public static string operatingSystem { get { return "Android OS (stand-in)"; } }
        public static int systemMemorySize { get { return 4096; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static bool supportsGyroscope { get { return false; } }
        public static bool supportsAccelerometer { get { return false; } }
        public static bool supportsVibration { get { return true; } }
    }

    public static partial class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawWireCube(Vector3 c, Vector3 s) { }
        public static void DrawCube(Vector3 c, Vector3 s) { }
        public static void DrawWireSphere(Vector3 c, float r) { }
        public static void DrawSphere(Vector3 c, float r) { }
        public static void DrawRay(Vector3 a, Vector3 d) { }
    }

    public static partial class QualitySettings { public static int vSyncCount { get; set; } public static int antiAliasing { get; set; } }
}
