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
        /// Both points are converted to local space, yet RotateAround takes them as a world point
        /// and an axis.
        /// </summary>
        public virtual void RotationUnityWorldPosition(Vector3 position, int angle, Vector3 center)
        {
            Vector3 mm = transform.worldToLocalMatrix.MultiplyPoint(position);
            var nn = transform.worldToLocalMatrix.MultiplyPoint(center);
            transform.RotateAround(mm, nn,angle);
        }
    }
}
