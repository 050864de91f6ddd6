// Stand-in for EasyJoystick (Hedgehog Team EasyTouch plug-in): an on-screen stick. A finger that goes
// down inside its circle moves the stick; every frame the finger stays down On_JoystickMove reports
// the stick's axis.
using UnityEngine;

public class EasyJoystick : MonoBehaviour
{
    public delegate void JoystickMoveStartHandler(MovingJoystick move);
    public delegate void JoystickMoveHandler(MovingJoystick move);
    public delegate void JoystickMoveEndHandler(MovingJoystick move);
    public delegate void JoystickTouchStartHandler(MovingJoystick move);
    public delegate void JoystickTapHandler(MovingJoystick move);
    public delegate void JoystickDoubleTapHandler(MovingJoystick move);
    public delegate void JoystickTouchUpHandler(MovingJoystick move);

    public static event JoystickMoveHandler On_JoystickMove;

    /// <summary>Centre of the stick on the screen, in pixels from the bottom left.</summary>
    public Vector2 JoystickPositionOffset = new Vector2(160, 160);
    /// <summary>Radius of the stick's circle in pixels; a full throw gives axis length 1.</summary>
    public float ZoneRadius = 100;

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
            if (fingerId < 0 && t.phase == TouchPhase.Began && Vector2.Distance(t.position, JoystickPositionOffset) <= ZoneRadius)
                fingerId = t.fingerId;
            if (t.fingerId != fingerId) continue;
            Vector2 axis = (t.position - JoystickPositionOffset) / ZoneRadius;
            if (axis.magnitude > 1) axis = axis.normalized;
            if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) fingerId = -1;
            else if (axis != Vector2.zero && On_JoystickMove != null)
                On_JoystickMove(new MovingJoystick { joystickName = name, joystickAxis = axis });
            return;
        }
        fingerId = -1;
    }
}
