// Stand-in for the FingerGestures plug-in (continued): the drag-begin, move-end, swipe and pinch-end
// events, told from the fingers that Update follows, once the frame's Update has run.
using System.Collections.Generic;
using UnityEngine;

public partial class FingerGestures
{
    static FingerDragBeginEventHandler fingerDragBegin;
    static FingerMoveEventHandler fingerMoveEnd;
    static FingerSwipeEventHandler fingerSwipe;
    static PinchEventHandler pinchEnd;

    public static event FingerDragBeginEventHandler OnFingerDragBegin { add { Need(); fingerDragBegin += value; } remove { fingerDragBegin -= value; } }
    public static event FingerMoveEventHandler OnFingerMoveEnd { add { Need(); fingerMoveEnd += value; } remove { fingerMoveEnd -= value; } }
    public static event FingerSwipeEventHandler OnFingerSwipe { add { Need(); fingerSwipe += value; } remove { fingerSwipe -= value; } }
    public static event PinchEventHandler OnPinchEnd { add { Need(); pinchEnd += value; } remove { pinchEnd -= value; } }

    /// <summary>A move released after at least this many pixels, at this many pixels a second, is a swipe.</summary>
    public float minSwipeDistance = 50;
    public float minSwipeVelocity = 200;

    readonly Dictionary<int, Finger> seen = new Dictionary<int, Finger>();
    readonly HashSet<Finger> dragBegun = new HashSet<Finger>();
    bool wasPinching;

    void LateUpdate()
    {
        foreach (KeyValuePair<int, Finger> kv in fingers)
            if (kv.Value.dragging && dragBegun.Add(kv.Value) && fingerDragBegin != null) fingerDragBegin(kv.Key, kv.Value.pos, kv.Value.start);
        foreach (KeyValuePair<int, Finger> kv in seen)
        {
            if (fingers.ContainsKey(kv.Key) && fingers[kv.Key] == kv.Value) continue;
            Finger f = kv.Value;
            dragBegun.Remove(f);
            if (!f.moving) continue;
            if (fingerMoveEnd != null) fingerMoveEnd(kv.Key, f.pos);
            Vector2 d = f.pos - f.start;
            float time = Mathf.Max(Time.time - f.downTime, Time.deltaTime);
            if (d.magnitude >= minSwipeDistance && d.magnitude / time >= minSwipeVelocity && fingerSwipe != null)
            {
                SwipeDirection dir = Mathf.Abs(d.x) >= Mathf.Abs(d.y) ? (d.x > 0 ? SwipeDirection.Right : SwipeDirection.Left) : (d.y > 0 ? SwipeDirection.Up : SwipeDirection.Down);
                fingerSwipe(kv.Key, f.start, dir, d.magnitude / time);
            }
        }
        seen.Clear();
        foreach (KeyValuePair<int, Finger> kv in fingers) seen[kv.Key] = kv.Value;
        if (wasPinching && !pinching && pinchEnd != null) pinchEnd(last1, last2);
        wasPinching = pinching;
    }
}
