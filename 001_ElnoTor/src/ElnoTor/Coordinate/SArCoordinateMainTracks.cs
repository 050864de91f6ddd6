/*
 * Keeps a user coordinate frame anchored on one tracked image, the first one whose Meta "Id"
 * equals MainImageId. The frame takes its origin and also its right, up and forward axes from that
 * image. Init finds the image sensor, its camera and a height ratio to useCamera. updateCoordiante
 * then rebuilds the frame matrix and mirrors it onto this transform, so Init must run first. The
 * world, frame and screen conversions all read MatrixClass.UserCoordinatematrix, so they reflect
 * the last update in which the image was found.
 */
using UnityEngine;
using ElnoTor.Core;
using ElnoTor.Sensor;
using ElnoTor.Sensor.ImageSensor;

namespace ElnoTor.Coordinate
{
    /// <summary>
    /// 高级坐标系，根据主识别图进行匹配
    /// </summary>
    public class SArCoordinateMainTracks : SArCoordinateAbstract
    {
        /// <summary>
        /// Compared with == against each tracked image's Meta["Id"]. The comparison is ordinal and
        /// case-sensitive, and the first match wins.
        /// </summary>
        [SerializeField]
        public string MainImageId;
        [SerializeField]
        Camera useCamera;
        // 场景识别相机
        Camera SensorCamera;
        /// <summary>
        /// Stays null without an application, sensors or a graphic sensor extension, and
        /// updateCoordiante then does nothing.
        /// </summary>
        ISensorGraphicExten graphicSensor;

        float scaleRatio;

        public override void Init(SyroRen application)
        {
            this.application = application;

            if (application != null && application.Sensors != null)
            {
                graphicSensor = application.Sensors.GetExten<ISensorGraphicExten>();
                if(graphicSensor != null)
                {
                    SensorCamera = graphicSensor.UseCamera;
                    float sensorHeight = SensorCamera.transform.position.y;
                    // Example: useCamera at y = 3 and sensor camera at y = 1.5 give 2, so offsets
                    // double. A sensor height near 0 yields 1, and useCamera is only read when
                    // dividing.
                    scaleRatio = Mathf.Approximately(sensorHeight, 0f) ? 1f : useCamera.transform.position.y / sensorHeight;
                } 
            }
        }

        void Awake()
        {
            // The frame sits at the world origin with no rotation until the main image is first
            // found.
            base.Awake();
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }

        /// <summary>
        /// 世界坐标位置位置转换为坐标系位置
        /// </summary>
        public override Vector3 GetUserCoordinatePosition(Vector3 UnityPosition)
        {
            //坐标系矩阵转世界坐标矩阵
            Matrix4x4 ExchangePointMatrix = Matrix4x4.TRS(UnityPosition,
                                                          Quaternion.identity, Vector3.one);
            // The inverse frame matrix holds the image's axes as well as its position, so the
            // result turns with the image, not only shifts.
            Matrix4x4 tempCoordinatematrix = Matrix4x4.Inverse(MatrixClass.UserCoordinatematrix) * ExchangePointMatrix;
            return MatrixClass.ExtractTranslationFromMatrix(tempCoordinatematrix);
        }

        /// <summary>
        /// 坐标系转换为世界世界位置
        /// </summary>
        public override Vector3 GetUnityCoordinatePosition(Vector3 UserPosition)
        {

            Matrix4x4 ExchangePointMatrix = Matrix4x4.TRS(UserPosition,
                                                          Quaternion.identity, Vector3.one);

            // Maps frame coordinates back to world space through the frame matrix itself, undoing
            // GetUserCoordinatePosition.
            Matrix4x4 tempCoordinatematrix = MatrixClass.UserCoordinatematrix * ExchangePointMatrix;

            return MatrixClass.ExtractTranslationFromMatrix(tempCoordinatematrix);
        }

        /// <summary>
        /// 坐标系绕轴坐标系位置转换
        /// </summary>
        /// <param name="UnityPosition">正在转换的坐标位置（世界坐标位置）</param>
        /// <param name="axis">绕轴转动</param>
        /// <param name="angle">角度</param>
        /// <returns></returns>   
        public override Vector3 RotationRoundUnityWroldlPosition(Vector3 UnityPosition, Vector3 axis, float angle)
        {

            // Both the point and the axis are taken in frame coordinates, so the rotation is about
            // the image's origin along the image's own axes.
            Vector3 ExchangePosition = GetUserCoordinatePosition(UnityPosition);

            //点乘坐标系矩阵 
            Matrix4x4 ExchangePointMatrix = Matrix4x4.TRS(ExchangePosition,
                                                          Quaternion.identity, Vector3.one);


            // angle is in degrees, because AngleAxis takes degrees.
            Quaternion tempquaternion = Quaternion.AngleAxis(angle, axis);

            Matrix4x4 rotationangleaxis = Matrix4x4.TRS(Vector3.zero,
                                                                    tempquaternion, Vector3.one);

            ExchangePointMatrix = rotationangleaxis * ExchangePointMatrix;
            return GetUnityCoordinatePosition(MatrixClass.ExtractTranslationFromMatrix(ExchangePointMatrix));
        }

        public override Vector3 ScreenToCoordintate(Vector2 position)
        {
            // Falls back to Camera.main when no camera was stored through SetMainUseCamera.
            Camera camera = SArCameraExtendFunction.GetMainCamera() ?? Camera.main;
            // Takes its depth from the frame origin's screen z, so the point lies at the origin's
            // view depth.
            Vector3 tempUnity = camera.ScreenToWorldPoint(new Vector3(position.x, position.y, camera.WorldToScreenPoint(transform.position).z));
            return GetUserCoordinatePosition(tempUnity);
        }

        public override Vector3 CoordintateToScreen(Vector3 position)
        {
            Camera camera = SArCameraExtendFunction.GetMainCamera() ?? Camera.main;
            Vector3 tempUnity = GetUnityCoordinatePosition(position);
            Vector3 screenPosition = camera.WorldToScreenPoint(tempUnity);
            return screenPosition;
        }

        public override void updateCoordiante()
        {

            //匹配摄像机与被追踪摄像机
            //摄像机可能是离你很近，也可能离你很远
            if (graphicSensor != null)
            {
                // If no image's Id matches, the loop ends without touching the matrix, and the
                // frame keeps its last value.
                foreach (var tempTransform in graphicSensor.TrackImageObject)
                {
                    if (MainImageId == tempTransform.Meta["Id"])
                    {
                        // The image position goes to GetARelativeBPosition with the sensor
                        // camera's position. The result is scaled by scaleRatio and then combined
                        // with useCamera's position through GetRelativeBPosition to give apos.
                        Vector3 temppos = MatrixClass.GetARelativeBPosition(
                            tempTransform.Transform.position,
                            SensorCamera.transform.position);
                        //计算中心距离
                        Vector3 apos = MatrixClass.GetRelativeBPosition(
                            temppos * scaleRatio
                            , useCamera.transform.position);
                        // The frame takes the image's own right, up and forward, so it rotates
                        // with the tracked image.
                        MatrixClass.CreateCoordinateMatrix4X4(tempTransform.Transform.right, tempTransform.Transform.up, tempTransform.Transform.forward,
                                                              apos);

                        // The transform is read back from UserCoordinatematrix, so the create call
                        // must run first.
                        transform.position = MatrixClass.ExtractTranslationFromMatrix(MatrixClass.UserCoordinatematrix);
                        transform.rotation = MatrixClass.ExtractRotationFromMatrix(MatrixClass.UserCoordinatematrix);
                        break;
                    }
                }
            }
        }
    }
}
