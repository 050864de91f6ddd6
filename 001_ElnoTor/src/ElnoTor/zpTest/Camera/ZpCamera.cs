/*
 * Makes this object follow, at a scaled position, the camera that an image sensor's graphic
 * extension supplies. Start hooks found and lost to the SyroRen sensor events and records the
 * starting local pose. The first found that yields a camera configures both cameras and computes a
 * height ratio, and startFollow then lets Update copy the scaled position and rotation each frame.
 * Once lost sees an empty track, following stops and the recorded local pose is restored.
 */
using ElnoTor;
using ElnoTor.Sensor;
using ElnoTor.Action;
using ElnoTor.Core;
using ElnoTor.Sensor.ImageSensor;
using UnityEngine;
using UnityEngine.UI;

namespace ElnoTor.zpTest.Camera
{
    public class ZpCamera : SArBaseAbstract
    {

        /// <summary>
        /// Local position and rotation captured in Start, restored by lost.
        /// </summary>
        private Vector3 position;

        private Quaternion rotation;

        [SerializeField]
        private ZpCoordinateAbstract coordinate;

        [SerializeField]
        private UnityEngine.Camera selfCamera;

        [SerializeField]
        private bool isFollowArCamera=true;

        /// <summary>
        /// Assigned once, because found only looks for a camera while this is null.
        /// </summary>
        private UnityEngine.Camera userCamera;

        private float scaleratio;


        private bool startFollow = false;

        protected override void Start()
        {
            base.Start();
            // Without a SyroRen or its Sensors, no handlers are attached, so startFollow stays
            // false and Update never moves the object.
            SyroRen cymeRio = FindObjectOfType<SyroRen>();
            if (cymeRio != null && cymeRio.Sensors != null)
            {
                cymeRio.Sensors.OnFound += found;
                cymeRio.Sensors.OnLost += lost;
            }
            position=transform.localPosition;
            rotation = transform.localRotation;
        }
        private void lost(ISArSensor sArSensor, SArMetaInf sArMetaInf)
        {
            ISensorGraphicExten sensorGraphic = sArSensor.GetExten<ISensorGraphicExten>();
            if (sensorGraphic != null)
            {
                // Following stops only once no track is left, not on every lost event.
                if (sensorGraphic.IsEmptyTrack())
                { 
                    startFollow = false;
                    transform.localPosition = position;
                    transform.localRotation = rotation;
                }
            }

        }
        private void found(ISArSensor sArSensor, SArMetaInf sArMetaInf)
        {
            
            if (userCamera == null)
            {
                ISensorGraphicExten sensorGraphic = sArSensor.GetExten<ISensorGraphicExten>();
                if (sensorGraphic != null)
                {
                    userCamera = sensorGraphic.UseCamera;
                    userCamera.clearFlags = CameraClearFlags.Depth;
                    userCamera.SetLayers(31);

                    userCamera.transform.ChangeLayer(31);

                    // Ratio of the two camera heights, e.g. 1.5 / 3 gives 0.5; a userCamera at
                    // height 0 keeps the scale at 1.
                    float userHeight = userCamera.transform.position.y;
                    scaleratio = Mathf.Approximately(userHeight, 0f) ? 1f : selfCamera.transform.position.y / userHeight;


                    selfCamera.CullLayer(31);
                    selfCamera.clearFlags = CameraClearFlags.Depth;
                    // One depth above userCamera, so selfCamera renders afterwards and, with
                    // depth-only clearing, draws over its image.
                    selfCamera.depth = userCamera.depth + 1;

                    selfCamera.SetMainUseCamera();
                }
                
            }
            // Set only once a graphic extension supplied a camera, so Update never
            // dereferences a null userCamera.
            startFollow = userCamera != null;
        }

        void Update()
        {
            if (isFollowArCamera&&startFollow)
            {
                // Position is scaled but rotation is not. A ratio of 0.5 maps a userCamera at
                // (2,4,6) to (1,2,3).
                transform.position = userCamera.transform.position*scaleratio;
               transform.rotation = userCamera.transform.rotation;

            }
        }
    }
}
