// Stand-in for EasyTouch's MovingJoystick (Hedgehog Team EasyJoystick): what a joystick event reports.
using UnityEngine;

public class MovingJoystick
{
    /// <summary>Name of the joystick's GameObject.</summary>
    public string joystickName;
    /// <summary>Stick offset from its centre, each axis in -1..1.</summary>
    public Vector2 joystickAxis;
}
