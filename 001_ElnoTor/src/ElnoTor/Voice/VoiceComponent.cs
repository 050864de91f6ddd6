using ElnoTor.Core;
using General.Sensor.Voice;

namespace ElnoTor.Voice
{
    /// <summary>
    /// Speech recognition of the native app (through VoiceCallHelper): Open listens for the key
    /// words, the app sends each result to this object (OnVoiceResult) while open, Close ends listening.
    /// </summary>
    public class VoiceComponent : SArSingletionUnity<VoiceComponent>
    {
        public delegate void VoiceComponentResultDelegate(string msg);
        public delegate void VoiceComponentDelegate();

        public event VoiceComponentResultDelegate OnGetResult;
        public event VoiceComponentResultDelegate OnError;
        public event VoiceComponentDelegate OnStart;
        public event VoiceComponentDelegate OnEnd;

        bool isInit;
        bool isOpen;

        public void Open(string[] keyWords)
        {
            if (!isInit)
            {
                VoiceCallHelper.InitVoice();
                isInit = true;
            }
            int ret = VoiceCallHelper.OpenVoice(keyWords == null ? string.Empty : string.Join(",", keyWords));
            if (ret < 0)
            {
                if (OnError != null)
                {
                    OnError("open voice error " + ret);
                }
                return;
            }
            isOpen = true;
            if (OnStart != null)
            {
                OnStart();
            }
        }

        public void Close()
        {
            if (!isOpen)
            {
                return;
            }
            isOpen = false;
            VoiceCallHelper.StopVoice();
            VoiceCallHelper.CloseVoice();
            if (OnEnd != null)
            {
                OnEnd();
            }
        }

        /// <summary>
        /// The native app's answer (UnitySendMessage to this object) with the recognised text; it
        /// reaches the subscribers while listening.
        /// </summary>
        void OnVoiceResult(string result)
        {
            if (isOpen && !string.IsNullOrEmpty(result) && OnGetResult != null)
            {
                OnGetResult(result);
            }
        }
    }
}
