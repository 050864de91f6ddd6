// Stand-in for the Unity engine's device orientation: the player's `turn` command turns the device.
namespace UnityEngine
{
    public static partial class Input
    {
        /// <summary>The device is turned: Input.deviceOrientation is the new orientation from now on.</summary>
        public static void Turn(DeviceOrientation orientation) { deviceOrientation = orientation; }
    }
}
