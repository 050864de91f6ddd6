/*
 * Adapts the shared VoiceComponent.Instance to the ISArSensor lifecycle as a MonoBehaviour.
 * InitSensor subscribes four private handlers to the component's events and raises the progress
 * and init events. Start and restore open recognition with the serialized keywords only while the
 * enable flag is set. Stop, pause and deinit clear that flag. The handlers store the latest result
 * or error in text and toggle canStart and showBox. OnGUI draws an immediate-mode panel from that
 * state: a start button labelled with the latest text, a stop button, and a recording box shown
 * between the start and end events.
 */
using ElnoTor.Sensor;
using ElnoTor.Voice;
using UnityEngine;


namespace General.Sensor
{
   public class  VoiceSensor :MonoBehaviour, ISArSensor
    {
        #region
        private VoiceSensor mVoiceSensor;
        [SerializeField]
        private string[] mkeyWord;
        /// <summary>
        /// Gates StartSensor. RestoreSensor and the GUI start button set it; InitSensor, StopSensor
        /// and DeinitSensor clear it.
        /// </summary>
        private bool enable;

        #endregion

        /// <summary>
        /// 初始化传感器
        /// </summary>
        public void InitSensor()
        {
            UnityEngine.Debug.Log("init");
            // InitSensor always leaves enable false, so a StartSensor right after it opens nothing
            // until something sets the flag.
            if(enable){
            enable=false;
            }
            if (OnLoadProgressChange != null)
            {
                OnLoadProgressChange(this, 0.4f, "语音初始化");
            }
            // Handlers are added, not replaced. After ReSetSensor or two start presses, each
            // handler is subscribed twice and runs twice per event.
            VoiceComponent.Instance.OnGetResult += pOnResult;
            VoiceComponent.Instance.OnStart += pOnStart;
            VoiceComponent.Instance.OnEnd += pOnEnd;
            VoiceComponent.Instance.OnError += pOnError;
            if (OnInitOver != null)
            {
                OnInitOver(this);
            }

        }
        /// <summary>
        /// 开启传感器
        /// </summary>
        public void StartSensor()
        {   if(enable){
            // The whole keyword array is handed to Open in one call.
            VoiceComponent.Instance.Open(mkeyWord);}
        }
       
        /// <summary>
        /// 停止传感器
        /// </summary>
        public void StopSensor()
        {   
            
            // Close is called whatever the flag's current value.
            VoiceComponent.Instance.Close();
            enable=false;
        }
        /// <summary>
        /// 恢复传感器
        /// </summary>
        public void RestoreSensor()
        {   if(!enable){ enable=true;}
            // Because the flag was just set, this call always reaches Open.
            StartSensor();
        }
        /// <summary>
        /// 暂停传感器
        /// </summary>
        public void PauseSensor()
        {
            // Pausing clears enable, so resuming needs RestoreSensor rather than StartSensor.
            StopSensor();
        }
        /// <summary>
        /// 删除传感器
        /// </summary>
        public void DeinitSensor()
        {
        // Only the flag changes here; the component stays open and the handlers stay subscribed.
        enable=false;
        }
        /// <summary>
        /// 重置传感器
        /// </summary>
        public void ReSetSensor()
        {

            // Leaves enable false and subscribes the handlers again.
            DeinitSensor();
            InitSensor();
        }

        #region 扩展接口
        /// <summary>
        /// 传感器扩展接口
        /// </summary>
        public T GetExten<T>()
            where T : class
        {
            // Only an exact request for ISArSensor returns this instance. Any other type,
            // VoiceSensor included, gets null.
            if (typeof(T) == typeof(ISArSensor))
            {
                return this as T;
            }
            return null;
        }
        #endregion

        #region 传感器事件委托
        /// <summary>
        /// 传感器初始化-事件
        /// </summary>
        public event SArSensorDelegate OnInitOver;
        
        /// <summary>
        /// 传感器复位-事件
        /// </summary>
        public event SArSensorDelegate OnResetOver;
        /// <summary>
        /// 传感器销毁-事件
        /// </summary>
        public event SArSensorDelegate OnDeinitOver;
        
        
        #endregion

        #region 传感器追踪事件
        /// <summary>
        /// 传感器识别成功-事件
        /// </summary>
        public event SArSensorFoundLostDelegate OnFound;
        /// <summary>
        /// 传感器丢失-事件
        /// </summary>
        public event SArSensorFoundLostDelegate OnLost;
        #endregion

        #region 传感器功能事件
        /// <summary>
        /// 传感器数据加载进度更新-事件
        /// </summary>
        public event SArSensorProgressDelegate OnLoadProgressChange;
        #endregion
        
        #region 语音处理
        
        /// <summary>
        /// 语音识别回调
        /// </summary>
        public delegate void VoiceComponentResultDelegate(string msg);
        /// <summary>
        /// Label of the start button: "start" at first, then the latest result or error message.
        /// </summary>
        public string text="start";
        
        /// <summary>
        /// Whether the start button is drawn. Cleared by the start event and the stop button, set
        /// again only by the end event.
        /// </summary>
        private bool canStart=true;
        /// <summary>
        /// 语音识别回调 - 事件
        /// </summary>
        public event VoiceComponentResultDelegate OnGetResult;
        public event VoiceComponentResultDelegate OnError;
        /// <summary>
        /// 语音启动委托
        /// </summary>
        public delegate void VoiceComponentDelegate();
        /// <summary>
        /// 语音启动 - 事件
        /// </summary>
        public event VoiceComponentDelegate OnStart;
        /// <summary>
        /// 语音关闭 - 事件
        /// </summary>
        public event VoiceComponentDelegate OnEnd;
        /// <summary>
        /// 语音常规处理
        /// </summary>
        private void pOnResult(string msg)
        {
            text=msg;
        }
        private void pOnError(string msg)
        {
            text=msg;
        }
        private void pOnStart()
        {
            UnityEngine.Debug.Log("start");
            showBox=true;
            canStart=false;
        }
        private bool showBox;
        private void pOnEnd()
        {
            UnityEngine.Debug.Log("end");
            canStart=true;
            showBox=false;
        } 
        /// <summary>
        /// Runs for each GUI event, and GUI.Button returns true on the event where that button is
        /// clicked.
        /// </summary>
        private void OnGUI()
        {
            if(canStart){
            if(GUI.Button(new Rect(10,10,100,100),text))
            {  InitSensor();
                       // The flag must be set after InitSensor, which clears it, or StartSensor
                       // would not open.
                       enable=true;
                StartSensor();}}
            if(GUI.Button(new Rect(10,300,100,100),"voice stop"))
            {canStart=false;
                StopSensor();
            }
            if(showBox){
            // The 300x300 box centred on screen only signals recording, and its click result is
            // ignored.
            GUI.Button(new Rect(Screen.width/2-150,Screen.height/2-150,300,300),"录音");}
        }
        #endregion
    }
}
