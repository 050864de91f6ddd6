using ElnoTor;
using ElnoTor.Action;
using ElnoTor.Core;
using ElnoTor.Sensor.ImageSensor;
using UnityEngine;
using UnityEngine.UI;

namespace ElnoTor.zpTest
{
    public abstract class  ZpCoordinateAbstract:SArBaseAbstract
    {

        protected ZpCoordinateAbstract()
        {
        }
        /// <summary>
        /// Converts a world point into this transform's local space, including its scale.
        /// </summary>
        public virtual Vector3 UnityWorldPointToCoordinate(Vector3 position)
        {
            return transform.worldToLocalMatrix.MultiplyPoint(position);
        }
        public virtual Vector3 CoordinatePointToUnityWorld(Vector3 position)
        {
            return transform.localToWorldMatrix.MultiplyPoint(position);
        }
        /// <summary>
        /// Both points stay in world space, as RotateAround takes them: a world point and an
        /// axis.
        /// </summary>
        public virtual void RotationUnityWorldPosition(Vector3 position, int angle, Vector3 center)
        {
            transform.RotateAround(position, center, angle);
        }
    }
}
