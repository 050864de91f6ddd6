using System.Collections.Generic;
using UnityEngine;

namespace ElnoTor.Sensor.ImageSensor
{
    /// <summary>
    /// Chooses whether content is placed relative to the image target or to the camera.
    /// </summary>
    public enum CoordinateMode 
    {
        /// <summary>
        /// 应用世界空间
        /// </summary>
        ImageTarget,

        /// <summary>
        /// 应用相机空间
        /// </summary>
        Camera,
    }

    /// <summary>
    /// 图像目标
    /// </summary>
    public interface ISArImageTrack
    {
        /// <summary>
        /// 元数据
        /// </summary>
        SArMetaInf Meta { get; }

        /// <summary>
        /// Size of the tracked image, as reported by the tracking implementation.
        /// </summary>
        Vector2 GetImageSize();

        /// <summary>
        /// Transform of the target, which content attaches to.
        /// </summary>
        Transform Transform { get; }

        /// <summary>
        /// True while the target is currently in view.
        /// </summary>
        bool IsFound { get; }
    }

    /// <summary>
    /// 图像目标扩张
    /// </summary>
    public interface ISensorGraphicExten
    {
        /// <summary>
        /// 使用的相机
        /// </summary>
        Camera UseCamera { get; }
        
        /// <summary>
        /// 进行相机的聚焦
        /// </summary>
        void AutoFocus();

        /// <summary>
        /// 切换前置/后置摄像头
        /// </summary>
        void SwitchCamera();

        /// <summary>
        /// 锁定目标
        /// </summary>
        bool IsLocked { get; set; }

        /// <summary>
        /// 目标对象
        /// </summary>
        IEnumerable<ISArImageTrack> TrackImageObject { get; }

        /// <summary>
        /// 检测是否含有对象
        /// </summary>
        /// <param name="go"></param>
        /// <returns></returns>
        bool IsContainTrackImageObject(ISArImageTrack go);

        /// <summary>
        /// 获得图像大小
        /// </summary>
        /// <param name="imageTarget"></param>
        /// <returns></returns>
        Vector2 GetImageSize(GameObject imageTarget);

        /// <summary>
        /// 没有追踪目标
        /// </summary>
        /// <returns></returns>
        bool IsEmptyTrack();

        /// <summary>
        /// 设置坐标模式
        /// </summary>
        /// <param name="mode"></param>
        void SetCoordinateMode(CoordinateMode mode);

        /// <summary>
        /// 开启功能
        /// </summary>
        /// <param name="isStart"></param>
        void StartExternTrack(bool isStart);

        /// <summary>
        /// 是否为前置摄像头
        /// </summary>
        /// <returns></returns>
        bool IsFrontCamera { get; }
    }
}
