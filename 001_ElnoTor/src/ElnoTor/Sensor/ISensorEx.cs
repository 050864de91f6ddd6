using ElnoTor.Core;
using UnityEngine;

namespace ElnoTor.Sensor
{
    /// <summary>
    /// Carries only the sensor, for lifecycle events such as init, reset and deinit.
    /// </summary>
    public delegate void SArSensorDelegate(ISArSensor sensor);
    /// <summary>
    /// Carries the sensor and the metadata of the target that was found or lost.
    /// </summary>
    public delegate void SArSensorFoundLostDelegate(ISArSensor sensor, SArMetaInf data);
    /// <summary>
    /// Reports loading progress together with a text message for the given sensor.
    /// </summary>
    public delegate void SArSensorProgressDelegate(ISArSensor senssor, float progress, string message);

    /// <summary>
    /// 平台统一的传感器接口
    /// </summary>
    public interface ISArSensor
    {
        /// <summary>
        /// 传感器初始化结束之后产生的事件
        /// </summary>
        event SArSensorDelegate OnInitOver;

        /// <summary>
        /// 传感器重置结束之后产生的事件
        /// </summary>
        event SArSensorDelegate OnResetOver;

        /// <summary>
        /// 传感器销毁结束之后产生的事件
        /// </summary>
        event SArSensorDelegate OnDeinitOver;

        /// <summary>
        /// 获得视野时产生的事件
        /// </summary>
        event SArSensorFoundLostDelegate OnFound;

        /// <summary>
        /// 失去视野时产生的事件
        /// </summary>
        event SArSensorFoundLostDelegate OnLost;

        /// <summary>
        /// 加载时产生的事件
        /// </summary>
        event SArSensorProgressDelegate OnLoadProgressChange;

        /// <summary>
        /// 初始化传感器
        /// </summary>
        void InitSensor();

        /// <summary>
        /// 启动传感器
        /// </summary>
        void StartSensor();

        /// <summary>
        /// 停止传感器
        /// </summary>
        void StopSensor();

        /// <summary>
        /// 恢复传感器使用
        /// </summary>
        void RestoreSensor();

        /// <summary>
        /// 暂停传感器
        /// </summary>
        void PauseSensor();

        /// <summary>
        /// 销毁传感器
        /// </summary>
        void DeinitSensor();

        /// <summary>
        /// 重置传感器
        /// </summary>
        void ReSetSensor();

        /// <summary>
        /// 获得传感器的扩张接口
        /// </summary>
        /// <typeparam name="T">类类型</typeparam>
        /// <returns>传感器要求的类型</returns>
        T GetExten<T>() where T : class;
    }
}
