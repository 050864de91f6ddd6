// Stand-in for EasyButton (Hedgehog Team EasyTouch plug-in): an on-screen button. While a finger that
// went down inside its rectangle stays down, On_ButtonPress reports the button's name each frame.
using UnityEngine;

public class EasyButton : MonoBehaviour
{
    public delegate void ButtonDownHandler(string buttonName);
    public delegate void ButtonPressHandler(string buttonName);
    public delegate void ButtonUpHandler(string buttonName);

    public static event ButtonPressHandler On_ButtonPress;

    /// <summary>Centre of the button on the screen, in pixels from the bottom left.</summary>
    public Vector2 Offset = new Vector2(1120, 160);
    /// <summary>Width and height of the button in pixels.</summary>
    public Vector2 Size = new Vector2(120, 120);

    int fingerId = -1;

    void OnDisable()
    {
        fingerId = -1;
    }

    void Update()
    {
        Touch[] touches = Input.touches;
        foreach (Touch t in touches)
        {
            Vector2 d = t.position - Offset;
            if (fingerId < 0 && t.phase == TouchPhase.Began && Mathf.Abs(d.x) <= Size.x / 2 && Mathf.Abs(d.y) <= Size.y / 2)
                fingerId = t.fingerId;
            if (t.fingerId != fingerId) continue;
            if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) fingerId = -1;
            else if (On_ButtonPress != null) On_ButtonPress(name);
            return;
        }
        fingerId = -1;
    }
}
