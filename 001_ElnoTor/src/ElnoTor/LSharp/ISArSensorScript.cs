using ElnoTor.Sensor;
using UnityEngine;

namespace ElnoTor.LSharp
{
    /// <summary>
    /// 传感器的使用脚本接口
    /// </summary>
    public interface ISArSensorScript
    {
        /// <summary>
        /// 传感器物体 , 需要到所含传感器组件的 SArIndexedSensor。
        /// </summary>
        GameObject Sensor { set; }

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
        /// 传感器发现目标触发回调
        /// </summary>
        /// <param name="foundEvent"></param>
        void RegOnFoundEvent(SArSensorFoundLostDelegate foundEvent);

        /// <summary>
        /// 传感器丢失目标触发回调
        /// </summary>
        /// <param name="foundEvent"></param>
        void RegOnLostEvent(SArSensorFoundLostDelegate foundEvent);

        /// <summary>
        /// 传感器初始化触发回调
        /// </summary>
        /// <param name="initEvent"></param>
        void RegOnInitEvent(SArSensorDelegate initEvent);

        /// <summary>
        /// 传感器重置完成触发事件
        /// </summary>
        /// <param name="initEvent"></param>
        void RegOnResetOverEvent(SArSensorDelegate initEvent);

        /// <summary>
        /// 传感器销毁完成触发回调
        /// </summary>
        /// <param name="initEvent"></param>
        void RegOnDeinitOverEvent(SArSensorDelegate initEvent);

        /// <summary>
        /// 当传感器进度改变时触发回调
        /// </summary>
        /// <param name="progressEvent"></param>
        void RegOnProgressEvent(SArSensorProgressDelegate progressEvent);
    }
}
