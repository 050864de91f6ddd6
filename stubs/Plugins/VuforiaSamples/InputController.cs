// Stand-in for the Vuforia sample apps' InputController: recognises a single tap from the engine's touches and raises SingleTapped.
// It makes its own scene object the first time the event is subscribed.
using UnityEngine;

public class InputController : MonoBehaviour
{
    static InputController instance;
    static System.Action singleTapped;
    public static event System.Action SingleTapped
    {
        add
        {
            if (instance == null) { GameObject go = new GameObject("InputController"); DontDestroyOnLoad(go); go.AddComponent<InputController>(); }
            singleTapped += value;
        }
        remove { singleTapped -= value; }
    }

    /// <summary>A touch released within this time (seconds) and this distance (pixels) of where it went down is a tap.</summary>
    public float maxTapTime = 0.5f;
    public float maxTapMove = 20;
    float downTime; Vector2 downPos; bool down;

    void Awake()
    {
        if (instance != null && instance != this) { Destroy(this); return; }
        instance = this;
    }
    void OnDestroy() { if (instance == this) instance = null; }

    void Update()
    {
        if (Input.touchCount != 1) { if (Input.touchCount > 1) down = false; return; }
        Touch t = Input.GetTouch(0);
        if (t.phase == TouchPhase.Began) { down = true; downTime = Time.time; downPos = t.position; }
        if ((t.phase == TouchPhase.Ended) && down)
        {
            down = false;
            if (Time.time - downTime <= maxTapTime && (t.position - downPos).magnitude <= maxTapMove && singleTapped != null) singleTapped();
        }
    }
}
