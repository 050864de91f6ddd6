/*
 * Makes this object follow a tracking camera supplied by the sensor graphic extension. Init must
 * run first: it finds that camera and switches the sensor to image-target coordinates. It passes
 * layer 31 to the tracking camera's layer setup and to CullLayer on useCamera, and stacks
 * useCamera on top. Update then copies the tracking camera's pose each frame while the sensor is
 * not locked, scaling position by scaleRatio unless IsUseCoordinate is set.
 */
using ElnoTor.Core;
using ElnoTor.Sensor.ImageSensor;
using UnityEngine;

namespace ElnoTor.CameraComponent
{
    public class SArCamera : SArBaseAbstract
    {
        private Camera bindCamera;
        private float scaleRatio;

        [SerializeField]
        private Camera useCamera;

        /// <summary>
        /// Starts true so the first Init sets up both cameras; Update then replaces it with the
        /// sensor's lock state every frame.
        /// </summary>
        private bool followSensorCamera = true;

        [SerializeField]
        private bool IsUseCoordinate;

        private ISensorGraphicExten graphicSensor;

        public float ScaleRatio => scaleRatio;
        protected override void Awake()
        {
            base.Awake();
        }

        public void Init(SyroRen app)
        {
            // Without an app, sensors or graphic extension, bindCamera stays null and both Init
            // and Update do nothing further.
            if (app != null && app.Sensors != null)
            {
                graphicSensor = app.Sensors.GetExten<ISensorGraphicExten>();
                if (graphicSensor != null)
                {
                    bindCamera = graphicSensor.UseCamera;
                    graphicSensor.SetCoordinateMode(CoordinateMode.ImageTarget);
                }
            }

            if (bindCamera != null)
            {
                if (followSensorCamera)
                {
                    bindCamera.clearFlags = CameraClearFlags.SolidColor;
                    SArCameraExtendFunction.SetLayers(bindCamera, new int[]{31});
                    SArCameraExtendFunction.ChangeLayer(bindCamera.transform, 31);
                    // Scale between scene and tracking heights; a scene camera at y 10 over a
                    // tracking camera at y 2 gives 5. A tracking camera at y 0 keeps the
                    // scale at 1.
                    float bindHeight = bindCamera.transform.position.y;
                    scaleRatio = Mathf.Approximately(bindHeight, 0f) ? 1f : useCamera.transform.position.y / bindHeight;
                    SArCameraExtendFunction.CullLayer(useCamera, new int[] { 31 });
                    useCamera.clearFlags = CameraClearFlags.Depth;
                    // Rendering one depth step later and clearing only depth draws useCamera's
                    // content over the tracking camera's image.
                    useCamera.depth = bindCamera.depth + 1;
                    SArCameraExtendFunction.SetMainUseCamera(useCamera);
                }
            }
        }

        public void Start()
        {

        }

        public void Update()
        {
            if (graphicSensor != null)
            {
                followSensorCamera = !graphicSensor.IsLocked;
            }

            if (followSensorCamera && bindCamera != null)
            {
                if (IsUseCoordinate)
                {
                    this.transform.position = bindCamera.transform.position;//维持坐标不变,使两对象位置相同
                    this.transform.rotation = bindCamera.transform.rotation;//维持方位不变,使两对象方向相同(旋转相同)
                }
                else
                {
                    // With scaleRatio 5, a tracking camera at (0,2,1) puts this object at
                    // (0,10,5); rotation is copied unscaled.
                    this.transform.position = bindCamera.transform.position * scaleRatio;
                    this.transform.rotation = bindCamera.transform.rotation;
                }
            }
        }
    }
}
