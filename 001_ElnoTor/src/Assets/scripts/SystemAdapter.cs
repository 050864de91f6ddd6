using Assets.Script.CybeVan.Adapter;
using CybeVan.Core.Tool;
using System;

namespace Assets.scripts
{
    /// <summary>
    /// The system adapter of the app: messages go to the native app through StaticValue.sendMsg,
    /// and its replies come in through ImportMessage.recvMsg into RevSystemMessage.
    /// </summary>
    public class SystemAdapter : ISystemAdapter
    {
        public static ISystemAdapter SystemHandler;

        public static void Init()
        {
            if (SystemHandler == null)
            {
                SystemHandler = new SystemAdapter();
            }
            SystemMessageHandle.RegAdapter(SystemHandler);
        }

        public void ResetAssetBundlerDown()
        {
            SystemMessageHandle.ResetAssetBundler();
        }

        public string PackagePath
        {
            get
            {
                return StaticValue.packagePath;
            }
        }

        public void SendSystemMessage(string message)
        {
            CybeVanLogger.LogFormat("Send System Message is {0}", message);
            StaticValue.sendMsg(message);
        }

        public Action<int, string, object, string> RevSystemMessage { get; set; }
    }
}
