// Stand-in for EasyTouch (Hedgehog Team EasyTouch plug-in): a MonoBehaviour that reads the engine's
// touches each frame and raises its static gesture events (touch start, tap, double tap, drag,
// swipe, pinch in/out).
using UnityEngine;

public class EasyTouch : MonoBehaviour
{
    public delegate void TouchCancelHandler(Gesture gesture);
    public delegate void Cancel2FingersHandler(Gesture gesture);
    public delegate void TouchStartHandler(Gesture gesture);
    public delegate void TouchDownHandler(Gesture gesture);
    public delegate void TouchUpHandler(Gesture gesture);
    public delegate void SimpleTapHandler(Gesture gesture);
    public delegate void DoubleTapHandler(Gesture gesture);
    public delegate void LongTapStartHandler(Gesture gesture);
    public delegate void LongTapHandler(Gesture gesture);
    public delegate void LongTapEndHandler(Gesture gesture);
    public delegate void DragStartHandler(Gesture gesture);
    public delegate void DragHandler(Gesture gesture);
    public delegate void DragEndHandler(Gesture gesture);
    public delegate void SwipeStartHandler(Gesture gesture);
    public delegate void SwipeHandler(Gesture gesture);
    public delegate void SwipeEndHandler(Gesture gesture);
    public delegate void TouchStart2FingersHandler(Gesture gesture);
    public delegate void TouchDown2FingersHandler(Gesture gesture);
    public delegate void TouchUp2FingersHandler(Gesture gesture);
    public delegate void SimpleTap2FingersHandler(Gesture gesture);
    public delegate void DoubleTap2FingersHandler(Gesture gesture);
    public delegate void LongTapStart2FingersHandler(Gesture gesture);
    public delegate void LongTap2FingersHandler(Gesture gesture);
    public delegate void LongTapEnd2FingersHandler(Gesture gesture);
    public delegate void TwistHandler(Gesture gesture);
    public delegate void TwistEndHandler(Gesture gesture);
    public delegate void PinchInHandler(Gesture gesture);
    public delegate void PinchOutHandler(Gesture gesture);
    public delegate void PinchEndHandler(Gesture gesture);
    public delegate void DragStart2FingersHandler(Gesture gesture);
    public delegate void Drag2FingersHandler(Gesture gesture);
    public delegate void DragEnd2FingersHandler(Gesture gesture);
    public delegate void SwipeStart2FingersHandler(Gesture gesture);
    public delegate void Swipe2FingersHandler(Gesture gesture);
    public delegate void SwipeEnd2FingersHandler(Gesture gesture);
    public delegate void EasyTouchIsReadyHandler();

    /// <summary>
    /// This stub declares only these eight events, so handlers of the other types above (touch down
    /// and up, long tap, twist, two-finger taps and drags, swipe start and end, cancel) are never
    /// called, unlike EasyTouch, which raises events for them.
    /// </summary>
    public static event TouchStartHandler On_TouchStart;
    public static event SimpleTapHandler On_SimpleTap;
    public static event DoubleTapHandler On_DoubleTap;
    public static event DragStartHandler On_DragStart;
    public static event DragHandler On_Drag;
    public static event SwipeHandler On_Swipe;
    public static event PinchInHandler On_PinchIn;
    public static event PinchOutHandler On_PinchOut;

    /// <summary>A finger that moves less than this many pixels from where it went down is still a tap.</summary>
    public float StationnaryTolerance = 15;
    /// <summary>A press longer than this (seconds) is no tap.</summary>
    public float longTapTime = 1;
    /// <summary>A second tap within this time (seconds) and near the first is a double tap.</summary>
    public float doubleTapTime = 0.3f;

    int fingerId = -1;
    Vector2 startPosition, lastPosition;
    float startTime;
    bool moving;
    GameObject pickObject;
    float lastTapTime = -10;
    Vector2 lastTapPosition;
    bool pinching;
    float pinchDistance;

    void Update()
    {
        Touch[] touches = Input.touches;
        if (touches.Length >= 2) { TwoFingers(touches); return; }
        pinching = false;
        if (touches.Length == 1) OneFinger(touches[0]);
        else fingerId = -1;
    }

    void OneFinger(Touch t)
    {
        if (t.phase == TouchPhase.Began || t.fingerId != fingerId)
        {
            fingerId = t.fingerId;
            startPosition = lastPosition = t.position;
            startTime = Time.time;
            moving = false;
            pickObject = Pick(t.position);
            if (On_TouchStart != null) On_TouchStart(Make(t.position, 1));
            if (t.phase == TouchPhase.Began) return;
        }
        if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
        {
            if (t.position != lastPosition) Move(t.position);
            if (!moving && t.phase == TouchPhase.Ended && Time.time - startTime <= longTapTime)
            {
                if (On_SimpleTap != null) On_SimpleTap(Make(t.position, 1));
                if (Time.time - lastTapTime <= doubleTapTime && Vector2.Distance(lastTapPosition, t.position) <= StationnaryTolerance)
                {
                    if (On_DoubleTap != null) On_DoubleTap(Make(t.position, 1));
                    lastTapTime = -10;
                }
                else
                {
                    lastTapTime = Time.time;
                    lastTapPosition = t.position;
                }
            }
            fingerId = -1;
            return;
        }
        if (t.position != lastPosition) Move(t.position);
    }

    // A finger that went down on an object drags it; on empty space it swipes.
    void Move(Vector2 position)
    {
        if (!moving)
        {
            if (Vector2.Distance(position, startPosition) < StationnaryTolerance) return;
            moving = true;
            if (pickObject != null && On_DragStart != null) On_DragStart(Make(lastPosition, 1));
        }
        if (pickObject != null) { if (On_Drag != null) On_Drag(Make(position, 1)); }
        else if (On_Swipe != null) On_Swipe(Make(position, 1));
        lastPosition = position;
    }

    void TwoFingers(Touch[] touches)
    {
        Vector2 a = touches[0].position, b = touches[1].position;
        float distance = Vector2.Distance(a, b);
        Vector2 middle = (a + b) / 2;
        bool ending = touches[0].phase == TouchPhase.Ended || touches[1].phase == TouchPhase.Ended;
        if (!pinching)
        {
            pinching = true;
            pinchDistance = distance;
            fingerId = -1;
            startPosition = middle;
            pickObject = Pick(middle);
            if (On_TouchStart != null) On_TouchStart(Make(middle, 2));
            return;
        }
        float delta = distance - pinchDistance;
        pinchDistance = distance;
        if (delta > 0) { if (On_PinchOut != null) On_PinchOut(Make(middle, 2, delta)); }
        else if (delta < 0 && On_PinchIn != null) On_PinchIn(Make(middle, 2, -delta));
        if (ending) pinching = false;
    }

    Gesture Make(Vector2 position, int count, float deltaPinch = 0)
    {
        return new Gesture { touchCount = count, startPosition = startPosition, position = position, pickObject = pickObject, deltaPinch = deltaPinch };
    }

    static GameObject Pick(Vector2 position)
    {
        Camera camera = Camera.main;
        RaycastHit hit;
        if (camera != null && Physics.Raycast(camera.ScreenPointToRay(position), out hit)) return hit.collider.gameObject;
        return null;
    }
}
