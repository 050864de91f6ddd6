// Stand-in for the Unity engine's input, screen, camera and physics: touches and mouse come from the player's tap/drag/pinch commands.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum TouchType { Direct }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public TouchType type { get { return TouchType.Direct; } }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Escape = 27, Home = 278
    }

    public sealed partial class Gyroscope
    {
        public bool enabled { get; set; }
        /// <summary>
        /// Attitude is fixed at identity whatever enabled holds; Unity reports the device's
        /// rotation while the gyroscope is enabled.
        /// </summary>
        public Quaternion attitude { get { return Quaternion.identity; } }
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
        public static Vector3 mousePosition { get { return mousePos; } }
        /// <summary>
        /// Only button 0 is answered, taken from the frame's first touch; buttons 1 and 2 always
        /// give false here, whereas Unity reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int b) { return b == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int b) { return b == 0 && mouseUp; }
        public static bool GetMouseButton(int b) { return b == 0 && mouseHeld; }
        public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
        public static bool anyKey { get { return held.Count > 0 || mouseHeld; } }
        public static Gyroscope gyro { get; } = new Gyroscope();
        public static DeviceOrientation deviceOrientation { get; internal set; } = DeviceOrientation.Portrait;

        // OnMouseDown/OnMouseUp/OnMouseUpAsButton/OnMouseDrag sent to the collider under the mouse, as Unity does.
        static GameObject pressed;
        /// <summary>
        /// Only press, drag and release messages are sent; unlike Unity, OnMouseEnter, OnMouseOver
        /// and OnMouseExit never reach a collider here.
        /// </summary>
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
    public static partial class Screen
    {
        /// <summary>
        /// Settable here and 1280 by 720 until set; in Unity width and height are read-only and
        /// give the real screen size.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3 }
    public sealed partial class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);
        public float fieldOfView { get; set; } = 60;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        /// <summary>
        /// The setter is ignored, so the aspect always follows the screen; in Unity setting it
        /// fixes a custom aspect until reset.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } set { } }
        public Matrix4x4 projectionMatrix { get; set; } = Matrix4x4.identity;
        /// <summary>
        /// A plain world-to-local matrix with the camera looking down positive z; Unity's camera
        /// space looks down negative z, so its matrix flips z.
        /// </summary>
        public Matrix4x4 worldToCameraMatrix { get { return transform.worldToLocalMatrix; } }
        /// <summary>
        /// Prefers a camera tagged MainCamera but otherwise falls back to the first camera found;
        /// Unity gives null when no enabled camera carries the tag.
        /// </summary>
        public static Camera main { get { return Engine.FindObjects(typeof(Camera)).Cast<Camera>().OrderBy(c => c.CompareTag("MainCamera") ? 0 : 1).FirstOrDefault(); } }
        float Tan { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        public Ray ScreenPointToRay(Vector3 p)
        {
            if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward);
            Vector3 v = ViewDir(p.x / Screen.width, p.y / Screen.height);
            return new Ray(transform.position, transform.TransformDirection(v));
        }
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
    }

    // ---- physics ----
    public partial struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public partial class PhysicMaterial : Object { }
    public partial class Collider : Component
    {
        bool en = true;
        public bool enabled { get { return en; } set { en = value; } }
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }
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
            // The normal is the reversed ray direction, not the struck face's normal as in Unity.
            hit = new RaycastHit { collider = this, distance = d, point = p, normal = -ray.direction }; return true;
        }
    }
    public partial class BoxCollider : Collider { public Vector3 center { get; set; } public Vector3 size { get; set; } = Vector3.one; internal override Bounds LocalBounds { get { return new Bounds(center, size); } } }
    /// <summary>Moves by its velocity (and gravity when used) each frame; contacts raise OnTrigger/OnCollision messages.</summary>
    public sealed partial class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        /// <summary>
        /// Contacts only raise messages: nothing pushes the body back out of another collider,
        /// unlike Unity's solver.
        /// </summary>
        internal override void OnFrame()
        {
            if (isKinematic) { Physics.Contacts(this); return; }
            if (useGravity) velocity += Physics.gravity * Time.deltaTime;
            velocity *= Math.Max(0, 1 - drag * Time.deltaTime);
            transform.position += velocity * Time.deltaTime;
            Physics.Contacts(this);
        }
    }
    public partial class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static partial class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        static IEnumerable<Collider> Colliders(int mask) { return Engine.FindObjects(typeof(Collider)).Cast<Collider>().Where(c => c.enabled && ((1 << c.gameObject.layer) & mask) != 0); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int mask)
        {
            List<RaycastHit> r = new List<RaycastHit>();
            foreach (Collider c in Colliders(mask)) { RaycastHit h; if (c.Raycast(ray, out h, maxDistance)) r.Add(h); }
            return r.OrderBy(h => h.distance).ToArray();
        }
        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int mask)
        {
            RaycastHit[] all = RaycastAll(ray, maxDistance, mask); hit = all.FirstOrDefault(); return all.Length > 0;
        }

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
                    // Overlap is tested on world-space axis-aligned boxes, so a rotated collider
                    // touches across its whole enclosing box; Unity tests the true shapes.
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
        /// <summary>
        /// Only a line is written to the engine's output: nothing vibrates or plays, and the movie
        /// call answers true at once.
        /// </summary>
        public static void Vibrate() { Engine.Output.WriteLine("host> vibrate"); }
        public static bool PlayFullScreenMovie(string path) { Engine.Output.WriteLine("host> playMovie " + path); return true; }
    }

    public static partial class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "unity-player-device"; } }
        public static string deviceModel { get { return "UnityPlayer"; } }
        public static string operatingSystem { get { return "Android OS (stand-in)"; } }
    }

    public static partial class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 a, Vector3 b) { }
    }
}
