/*
 * Fakes the platform system adapter for tests. On Awake it persists across scene loads, turns
 * CybeVan logging off and registers itself with SystemMessageHandle. Outgoing messages go to
 * StaticValue.sendMsg. One containing "1033" arms a timer, and Update later answers through
 * RevSystemMessage with code 1056.
 */
using Assets.Script.CybeVan.Adapter;
using LitJson;
using CybeVan.Core.Tool;
using System;
using System.Linq;
using UnityEngine;

namespace Assets.scripts
{
    public class testSystemAdapter : SingletionUnity3d<testSystemAdapter>, ISystemAdapter
    {
        public static ISystemAdapter SystemHandler;
        private float time;
        private bool getRequest = false;

        protected override void Awake()
        {
            base.Awake();
            // Keeps the adapter alive across scene loads, so the armed timer and registered
            // callback survive.
            DontDestroyOnLoad(this);
            Init();
        }

        public void Start()
        {
        }

        public void ResetAssetBundlerDown()
        {
            SystemMessageHandle.ResetAssetBundler();
        }

        public static void Init()
        {
            SystemHandler = testSystemAdapter.Instance;
            CybeVanLogger.Enable = false;
            SystemMessageHandle.RegAdapter(testSystemAdapter.Instance);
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
            // This is a substring match, so "10330" or "x1033y" also arms the reply. Sending it
            // again restarts the five-second wait.
            if (message.Contains("1033"))
            {
                getRequest = true;
                time = 0;
            }
        }

        public System.Action<int, string, object, string> RevSystemMessage { get; set; }

        void Update()
        {   
            JsonData htmlent = JsonMapper.ToObject("{'a':'b'}");
            // The reply fires only after more than 5 seconds of frame time have accumulated since
            // arming. Because getRequest is never cleared, it then fires every frame, and time
            // stops advancing. A null callback keeps the else branch counting.
            if (RevSystemMessage != null && getRequest && time > 5)
            {
                RevSystemMessage(1056, "android", htmlent, "{'a':'b'}");
            }
            else
            {
                time += Time.deltaTime;
            }
        }

        protected override void OnApplicationQuit()
        {
            base.OnApplicationQuit();
            CybeVanLogger.Close();
        }
    }
}
