// Stand-in for the FingerGestures plug-in: a MonoBehaviour that reads the engine's touches (UnityEngine.Input.touches) each
// frame and raises the static finger and pinch events. It makes its own scene object the first time an event is subscribed.
using System.Collections.Generic;
using UnityEngine;

public partial class FingerGestures : MonoBehaviour
{
    public enum SwipeDirection { Right, Left, Up, Down, None }

    public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
    public delegate void FingerStationaryBeginEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerStationaryEventHandler(int fingerIndex, Vector2 fingerPos, float elapsedTime);
    public delegate void FingerStationaryEndEventHandler(int fingerIndex, Vector2 fingerPos, float elapsedTime);
    public delegate void FingerMoveEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerLongPressEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerDragBeginEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 startPos);
    public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);
    public delegate void FingerDragEndEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerTapEventHandler(int fingerIndex, Vector2 fingerPos, int tapCount);
    public delegate void FingerSwipeEventHandler(int fingerIndex, Vector2 startPos, SwipeDirection direction, float velocity);
    public delegate void LongPressEventHandler(Vector2 fingerPos);
    public delegate void DragBeginEventHandler(Vector2 fingerPos, Vector2 startPos);
    public delegate void DragMoveEventHandler(Vector2 fingerPos, Vector2 delta);
    public delegate void DragEndEventHandler(Vector2 fingerPos);
    public delegate void TapEventHandler(Vector2 fingerPos, int tapCount);
    public delegate void SwipeEventHandler(Vector2 startPos, SwipeDirection direction, float velocity);
    public delegate void PinchEventHandler(Vector2 fingerPos1, Vector2 fingerPos2);
    public delegate void PinchMoveEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float delta);
    public delegate void RotationBeginEventHandler(Vector2 fingerPos1, Vector2 fingerPos2);
    public delegate void RotationMoveEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float rotationAngleDelta);
    public delegate void RotationEndEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float totalRotationAngle);
    public delegate void FingersUpdatedEventDelegate();

    static FingerGestures instance;
    static FingerDownEventHandler fingerDown;
    static FingerUpEventHandler fingerUp;
    static FingerLongPressEventHandler fingerLongPress;
    static FingerDragMoveEventHandler fingerDragMove;
    static FingerDragEndEventHandler fingerDragEnd;
    static FingerMoveEventHandler fingerMoveBegin, fingerMove;
    static PinchEventHandler pinchBegin;
    static PinchMoveEventHandler pinchMove;
    static FingerTapEventHandler fingerTap;

    public static event FingerDownEventHandler OnFingerDown { add { Need(); fingerDown += value; } remove { fingerDown -= value; } }
    public static event FingerUpEventHandler OnFingerUp { add { Need(); fingerUp += value; } remove { fingerUp -= value; } }
    public static event FingerLongPressEventHandler OnFingerLongPress { add { Need(); fingerLongPress += value; } remove { fingerLongPress -= value; } }
    public static event FingerDragMoveEventHandler OnFingerDragMove { add { Need(); fingerDragMove += value; } remove { fingerDragMove -= value; } }
    public static event FingerDragEndEventHandler OnFingerDragEnd { add { Need(); fingerDragEnd += value; } remove { fingerDragEnd -= value; } }
    public static event FingerMoveEventHandler OnFingerMoveBegin { add { Need(); fingerMoveBegin += value; } remove { fingerMoveBegin -= value; } }
    public static event FingerMoveEventHandler OnFingerMove { add { Need(); fingerMove += value; } remove { fingerMove -= value; } }
    public static event PinchEventHandler OnPinchBegin { add { Need(); pinchBegin += value; } remove { pinchBegin -= value; } }
    public static event PinchMoveEventHandler OnPinchMove { add { Need(); pinchMove += value; } remove { pinchMove -= value; } }
    public static event FingerTapEventHandler OnFingerTap { add { Need(); fingerTap += value; } remove { fingerTap -= value; } }

    /// <summary>A finger that stays within this many pixels of where it went down has not moved.</summary>
    public float moveThreshold = 5;
    /// <summary>Held this long (seconds) without moving is a long press.</summary>
    public float longPressDuration = 0.5f;
    /// <summary>Taps closer together than this (seconds) count up the tap count.</summary>
    public float multiTapInterval = 0.3f;
    /// <summary>The distance between two fingers must change by this many pixels before a pinch begins.</summary>
    public float pinchThreshold = 5;

    class Finger
    {
        public Vector2 start, pos; public float downTime; public bool moving, dragging, longPressed;
    }
    readonly Dictionary<int, Finger> fingers = new Dictionary<int, Finger>();
    float lastTapTime = -10; int tapCount;
    bool pinching; float pinchDistance; Vector2 last1, last2;

    static void Need()
    {
        if (instance != null) return;
        GameObject go = new GameObject("FingerGestures");
        DontDestroyOnLoad(go);
        go.AddComponent<FingerGestures>();
    }

    void Awake()
    {
        if (instance != null && instance != this) { Destroy(this); return; }
        instance = this;
    }
    void OnDestroy() { if (instance == this) instance = null; }

    void Update()
    {
        Touch[] touches = Input.touches;
        foreach (Touch t in touches)
        {
            Finger f;
            int id = t.fingerId;
            if (t.phase == TouchPhase.Began || !fingers.TryGetValue(id, out f))
            {
                f = new Finger { start = t.position, pos = t.position, downTime = Time.time };
                fingers[id] = f;
                if (fingerDown != null) fingerDown(id, t.position);
            }
            Vector2 prev = f.pos;
            f.pos = t.position;
            if (t.phase == TouchPhase.Moved || (t.position - prev).sqrMagnitude > 0)
            {
                if (!f.moving && (t.position - f.start).magnitude > moveThreshold)
                {
                    f.moving = true;
                    if (fingerMoveBegin != null) fingerMoveBegin(id, prev);
                }
                if (f.moving && t.position != prev)
                {
                    if (fingerMove != null) fingerMove(id, t.position);
                    f.dragging = true;
                    if (fingerDragMove != null) fingerDragMove(id, t.position, t.position - prev);
                }
            }
            if (!f.moving && !f.longPressed && Time.time - f.downTime >= longPressDuration)
            {
                f.longPressed = true;
                if (fingerLongPress != null) fingerLongPress(id, t.position);
            }
            if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) Release(id, f, t.phase == TouchPhase.Ended);
        }
        // Fingers the engine no longer reports were lifted.
        foreach (int id in new List<int>(fingers.Keys))
        {
            bool present = false;
            foreach (Touch t in touches) if (t.fingerId == id) present = true;
            if (!present) Release(id, fingers[id], true);
        }
        Pinch(touches);
    }

    void Release(int id, Finger f, bool ended)
    {
        if (!fingers.Remove(id)) return;
        if (fingerUp != null) fingerUp(id, f.pos, Time.time - f.downTime);
        if (f.dragging && fingerDragEnd != null) fingerDragEnd(id, f.pos);
        if (ended && !f.moving && !f.longPressed)
        {
            tapCount = Time.time - lastTapTime <= multiTapInterval ? tapCount + 1 : 1;
            lastTapTime = Time.time;
            if (fingerTap != null) fingerTap(id, f.pos, tapCount);
        }
    }

    void Pinch(Touch[] touches)
    {
        int down = 0; Vector2 p1 = Vector2.zero, p2 = Vector2.zero;
        foreach (Touch t in touches)
        {
            if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
            if (down == 0) p1 = t.position; else if (down == 1) p2 = t.position;
            down++;
        }
        if (down != 2) { pinching = false; pinchDistance = 0; return; }
        float d = Vector2.Distance(p1, p2);
        if (pinchDistance == 0) { pinchDistance = d; last1 = p1; last2 = p2; return; }
        if (!pinching)
        {
            if (Mathf.Abs(d - pinchDistance) < pinchThreshold) return;
            pinching = true;
            // The pinch begins where the fingers were before this step, so the step itself is the first move.
            if (pinchBegin != null) pinchBegin(last1, last2);
        }
        if (d != pinchDistance && pinchMove != null) pinchMove(p1, p2, d - pinchDistance);
        pinchDistance = d; last1 = p1; last2 = p2;
    }
}
