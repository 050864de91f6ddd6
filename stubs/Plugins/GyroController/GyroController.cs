// Stand-in for GyroController, the common gyro-camera script: while enabled it turns its object (the
// camera) by the device's gyroscope attitude, from the rotation the object had when it was enabled.
using UnityEngine;

public class GyroController : MonoBehaviour
{
    Quaternion baseRotation;

    void OnEnable()
    {
        Input.gyro.enabled = true;
        baseRotation = transform.localRotation;
    }

    void Update()
    {
        // The gyroscope's right-handed attitude in Unity's left-handed frame.
        Quaternion attitude = Input.gyro.attitude;
        transform.localRotation = baseRotation * new Quaternion(attitude.x, attitude.y, -attitude.z, -attitude.w);
    }
}
