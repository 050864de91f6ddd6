/*
 * Keeps a user coordinate frame whose origin follows the midpoint of the two tracked images that
 * lie farthest apart, while its axes stay fixed to the world axes. Init finds the image sensor and
 * its camera, and computes a height ratio between useCamera and that camera. updateCoordiante then
 * rebuilds the frame matrix and copies it onto this transform, so Init must run first. Every
 * conversion goes through MatrixClass.UserCoordinatematrix: world to frame uses its inverse, frame
 * to world uses the matrix itself, and the screen conversions add the main camera on top of those.
 */
using UnityEngine;
using ElnoTor.Core;
using System.Collections.Generic;
using ElnoTor.Sensor.ImageSensor;

namespace ElnoTor.Coordinate
{
    /// <summary>
    /// 高级坐标系，根据距离最远的两个点获得坐标系中心
    /// </summary>
    public class SArCoordinateFarDisCenterTracks : SArCoordinateAbstract
    {
        /// <summary>
        /// Must be assigned in the inspector. Init divides its height by the sensor camera's
        /// height, and updateCoordiante places the frame origin relative to it.
        /// </summary>
        [SerializeField]
        Camera useCamera;
        // 场景识别相机
        Camera SensorCamera;

        ISensorGraphicExten graphicSensor;

        /// <summary>
        /// Stays 0 if Init finds no graphic sensor, but updateCoordiante then does nothing anyway.
        /// </summary>
        float scaleRatio;

        public override void Init(SyroRen application)
        {
            this.application = application;
            // Without an application or sensors, graphicSensor stays null and every later update
            // leaves the frame untouched.
            if (application != null && application.Sensors != null)
            {
                graphicSensor = application.Sensors.GetExten<ISensorGraphicExten>();
                if(graphicSensor != null)
                {
                    SensorCamera = graphicSensor.UseCamera;
                    float sensorHeight = SensorCamera.transform.position.y;
                    // Example: useCamera at y = 2 and sensor camera at y = 4 give 0.5. A sensor
                    // height near 0 falls back to 1 instead of dividing, and useCamera is only
                    // read in the dividing branch.
                    scaleRatio = Mathf.Approximately(sensorHeight, 0f) ? 1f : useCamera.transform.position.y / sensorHeight;
                }
            }
        }

        void Awake()
        {
            // Resetting to identity makes the frame start at the world origin until the first
            // successful update.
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
            // Mapping the point through the inverse frame matrix yields its frame coordinates.
            // Example: if the frame is only a translation to (1,0,0), world (3,0,0) becomes
            // (2,0,0).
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

            // Inverse of GetUserCoordinatePosition: with that same frame, user (2,0,0) maps back
            // to world (3,0,0).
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

            // The rotation is about the frame origin, so the point is first expressed in frame
            // coordinates.
            Vector3 ExchangePosition = GetUserCoordinatePosition(UnityPosition);

            //点乘坐标系矩阵 
            Matrix4x4 ExchangePointMatrix = Matrix4x4.TRS(ExchangePosition,
                                                          Quaternion.identity, Vector3.one);


            // AngleAxis takes degrees. Example: 90 about (0,1,0) turns frame point (1,0,0) into
            // (0,0,-1).
            Quaternion tempquaternion = Quaternion.AngleAxis(angle, axis);

            Matrix4x4 rotationangleaxis = Matrix4x4.TRS(Vector3.zero,
                                                                    tempquaternion, Vector3.one);

            // Left-multiplying rotates the point's translation around the frame origin, and the
            // result is then converted back to world space.
            ExchangePointMatrix = rotationangleaxis * ExchangePointMatrix;
            return GetUnityCoordinatePosition(MatrixClass.ExtractTranslationFromMatrix(ExchangePointMatrix));
        }

        public override Vector3 ScreenToCoordintate(Vector2 position)
        {
             // Falls back to Camera.main when no camera was stored through SetMainUseCamera.
             Camera camera = SArCameraExtendFunction.GetMainCamera() ?? Camera.main;
             // Uses the frame origin's screen depth, so the screen point is placed at the same
             // view depth as the origin before it is converted to frame coordinates.
             Vector3 tempUnity = camera.ScreenToWorldPoint(new Vector3(position.x, position.y, camera.WorldToScreenPoint(transform.position).z));
             return GetUserCoordinatePosition(tempUnity);
        }

        public override Vector3 CoordintateToScreen(Vector3 position)
        {
            Camera camera = SArCameraExtendFunction.GetMainCamera() ?? Camera.main;
            Vector3 tempUnity = GetUnityCoordinatePosition(position);
            // x and y are pixels, and z is the depth in front of the camera.
            Vector3 screenPosition = camera.WorldToScreenPoint(tempUnity);
            return screenPosition;
        }

        public override void updateCoordiante()
        {
            // 更新坐标系
            // 实际上是找最远的两个点，取平均值中点
            int i = 0;
            // Stays zero when nothing is tracked, but the i != 0 check below then skips the
            // update.
            Vector3 PosCounterVector = Vector3.zero;
            List<Vector3> ListImageTransforms = new List<Vector3>();
            if (graphicSensor != null)
            {
                foreach (var tempTransform in graphicSensor.TrackImageObject)
                {
                    ListImageTransforms.Add(tempTransform.Transform.position);
                    i++;
                } 
                if (i == 1)
                {
                    PosCounterVector = ListImageTransforms[0];

                }
                else if (i == 2)
                {
                    PosCounterVector = (ListImageTransforms[0] + ListImageTransforms[1]) * 0.5f;
                }
                else if (i >= 3)
                {
                    // Starting at -1 lets the first pair always win, and the strict < keeps the
                    // earliest pair on ties. Example: (0,0,0), (4,0,0) and (1,3,0) have pair
                    // distances 4, 3.16 and 4.24, so the center is (2.5,1.5,0), the midpoint of
                    // the last two.
                    float MaxDis = -1;
                    for (int j = 0; j < i - 1; j++)
                    {
                        for (int k = j + 1; k < i; k++)
                        {
                            float dis = Vector3.Distance(ListImageTransforms[j], ListImageTransforms[k]);
                            if (MaxDis < dis)
                            {
                                MaxDis = dis;
                                PosCounterVector = (ListImageTransforms[j] + ListImageTransforms[k]) * 0.5f;
                            }
                        }
                    }
                }
                if (i != 0)
                {
                    // The center and the sensor camera's position go to GetARelativeBPosition.
                    // That result is scaled by scaleRatio and passed with useCamera's position to
                    // GetRelativeBPosition, which gives the frame origin apos.
                    Vector3 temppos = MatrixClass.GetARelativeBPosition(
                        PosCounterVector,
                        SensorCamera.transform.position);
                    //计算中心距离
                    Vector3 apos = MatrixClass.GetRelativeBPosition(
                        temppos * scaleRatio
                        , useCamera.transform.position);
                    // Fixed world axes mean only the frame origin follows the images; the frame
                    // never rotates with them.
                    MatrixClass.CreateCoordinateMatrix4X4(new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(0, 0, 1),
                                                          apos);

                    // Reads the transform back from UserCoordinatematrix, so
                    // CreateCoordinateMatrix4X4 must have refreshed it first.
                    transform.position = MatrixClass.ExtractTranslationFromMatrix(MatrixClass.UserCoordinatematrix);
                    transform.rotation = MatrixClass.ExtractRotationFromMatrix(MatrixClass.UserCoordinatematrix);
                }
            }
        }
    }
}
