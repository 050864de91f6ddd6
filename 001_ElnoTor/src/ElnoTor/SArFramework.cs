/*
 * A singleton component that starts a package-driven app. AppStart reads the package folder from a
 * JSON argument and runs initSdk, whose steps run in order and each wait for the last. Those steps
 * read config.xml into a list of app nodes, run the upgrade check, show a logo prefab, send a
 * start message and register component filter types, then load the first app's package, start it
 * and reveal it. Outgoing messages go to the Android activity, and RevAppMessage parses incoming
 * JSON and raises the static OnRevMessage event. LoadPrefab and UnLoad replace the running app
 * with another node from the config.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ElnoTor.Action;
using ElnoTor.Attribute;
using ElnoTor.ComponentController;
using ElnoTor.Controller;
using ElnoTor.Core;
using ElnoTor.LSharp;
using ElnoTor.Package;
using static ElnoTor.Package.SArPackageObject;
using ElnoTor.Resource;
using ElnoTor.UI.CommonUI;
using UnityEngine;

namespace ElnoTor
{
    /// <summary>
    /// arshwo framework at the top of the hierarchy package in anaylis package for show sarpackage
    /// anaylies control package  file apply discrib xml xontent 
    /// </summary>
    public class SArFramework : SArBaseAbstract
    {
        /// <summary>
        /// One Application element from config.xml; AppDeveloper gets a fixed default name when the
        /// element is missing.
        /// </summary>
        private class SyroRenNode
        {
            public string Uri;
            public string NameSpace;
            public string AppDeveloper;
        }

        /// <summary>
        /// The parameters mirror the fields RevAppMessage pulls from the incoming JSON, with Type
        /// already parsed to an int.
        /// </summary>
        public delegate void OnRevMessageDelegate(string SessionId, int Type, string platform, string pamram);

        public const float Verision = 1.0f;

        public const string CompanyNameSpace = "SyroRen";
        public const string ConfigFileName = "config.xml";

        /// <summary>
        /// single pattern
        /// </summary>
        public static SArFramework Instance
        {
            get; private set;
        }


        /// <summary>
        /// packagePath is app absolute  file path load xml discrption file from this path
        /// 信息包地址目录
        /// </summary>
        [SerializeField]
        string packagePath;

        /// <summary>
        /// api server addr
        /// </summary>
        [SerializeField]
        string serverAddr;

        /// <summary>
        /// file server addr
        /// </summary>
        [SerializeField]
        string fileServerAddr;

        [SerializeField, SArStrigUriSetting]
        string logoUi;

        string applicationUri;

        Coroutine initSdkCoroutine;

        /// <summary>
        /// Logo instance created once by loadLogo. It is hidden when an app finishes starting and
        /// shown again by UnLoad.
        /// </summary>
        GameObject ui;

        /// <summary>
        /// syroren child pare
        /// </summary>
        List<SyroRenNode> syroRenNodes = new List<SyroRenNode>();

        /// <summary>
        /// 接收消息回调
        /// </summary>
        public static event OnRevMessageDelegate OnRevMessage;

        protected override void Awake()
        {
            base.Awake();
            // The static accessors and SendMsg all go through Instance, so they throw a null
            // reference error until some instance has run Awake.
            Instance = this;
        }


        /// <summary>
        /// here is user id from syroren
        /// </summary>
        public static string UserId
        {
            get; private set;
        }

        /// <summary>
        /// here is user name from syroren
        /// </summary>
        public static string UserName
        {
            get; private set;
        }
        /// <summary>
        /// here is the user Integral from syroren
        /// </summary>
        public static int UserIntegral
        {
            get; private set;
        }

        /// <summary>
        /// the app owner developer if null is default "cymerio"
        /// </summary>
        public static string AppDeveloper
        {
            get; private set;
        }


        /// <summary>
        /// the app package file path 
        /// </summary>
        public static string PackagePath
        {
            get
            {
                // A folder name relative to persistentDataPath, as loadXmlFile uses it; AppStart
                // overwrites the serialized value.
                return Instance.packagePath;
            }
        }

        /// <summary>
        /// api server addr
        /// </summary>
        public static string ServerAddr
        {
            get
            {
                return Instance.serverAddr;
            }
        }

        /// <summary>
        /// file server addr
        /// </summary>
        public static string FileServerAddr
        {
            get
            {
                return Instance.fileServerAddr;
            }
        }


        public static  string AppNameSpace
        {
            get;private set;
        }

        public void Start()
        {

        }

        /// <summary>
        /// ShowAD package start function
        /// </summary>
        /// <param name="packagePath">here is a json string,it you can package path ,other info to set </param>
        private void AppStart(string packagePath)
        {
            SArLog.Enable = false;
            SArLog.Log(UnityEngine.Application.persistentDataPath);

            // First() needs at least one CommonUI child, counting inactive ones because of the
            // true argument, and hides the first one found.
            var commonui = GetComponentsInChildren<CommonUI>(true).First().gameObject;
            if (null != commonui)
            {
                commonui.SetActive(false);
            }

            // The argument is JSON. For example, {"packagePath":"pkg"} makes the config path
            // persistentDataPath + "/pkg/config.xml".
            var jnode = SArJson.Parse(packagePath);

            this.packagePath = jnode.GetDictItem("packagePath").AsString();

            // The analytics file lies in the package folder, so it is started once that is known.
            SArAnalysis.SaveAndSendAnalysisMsg();

            // initSdk runs through SArTaskManager, while its nested steps run on this component's
            // StartCoroutine.
            initSdkCoroutine = SArTaskManager.Run(initSdk());

            UnityEngine.Debug.Log("Scene Start .....");
        }


        /// <summary>
        /// Waits for the upgrade to finish and then acts on its result. Only SUCCESS reloads the
        /// config; every other result keeps the nodes read earlier.
        /// </summary>
        IEnumerator upgrade()
        {
            SArUpgrade upgrade = new SArUpgrade();
            yield return StartCoroutine(upgrade.UpgradeOnePackage());
            switch (upgrade.result)
            {
                case SArUpgrade.UpgradeResult.SUCCESS:
                    SArLog.Log("upgrade success");
                    loadXmlFile();
                    break;
                case SArUpgrade.UpgradeResult.DO_NOT_NEED_UPGRADE:
                    SArLog.Log("do not need upgrade");
                    break;
                case SArUpgrade.UpgradeResult.FAIL:
                    SArLog.Log("upgrade fail, net error or file error");
                    break;
                case SArUpgrade.UpgradeResult.NAMESPACE_OR_DEVELOPER_NULL:
                    SArLog.Log("namespace or developer is null, upgrade fail");
                    break;
                default:
                    break;
            }
        }

        void loadXmlFile()
        {
            SArLog.Log(packagePath);

            // Clearing first makes a reload after an upgrade replace the nodes instead of
            // appending duplicates.
            syroRenNodes.Clear();
            var xmlpath = UnityEngine.Application.persistentDataPath + "/" + packagePath + "/" + ConfigFileName;
            // Load throws when the file is missing or is not valid XML, and nothing here catches
            // it, so the calling coroutine stops.
            var root = XElement.Load(xmlpath);
            foreach (var item in root.Elements("Application"))
            {
                SyroRenNode node = new SyroRenNode();
                // The explicit string cast turns a missing element into null instead of throwing.
                node.NameSpace = (string)item.Element("AppNameSpace");
                node.Uri = (string)item.Element("AppUri");
                if (item.Element("AppDeveloper") != null)
                {
                    node.AppDeveloper = (string)item.Element("AppDeveloper");
                }
                else
                {
                    node.AppDeveloper = "cymerio";
                }
                // These statics are overwritten for every element, so after the loop they hold the
                // last Application entry, while initSdk starts the first one.
                AppNameSpace = node.NameSpace;
                AppDeveloper = node.AppDeveloper;
                applicationUri = node.Uri;
                syroRenNodes.Add(node);
            }
        }

        /// <summary>
        /// The first call loads the logo from the first SArResource child, inactive ones included,
        /// using CompanyNameSpace and logoUi; at least one such child must exist. Later calls only
        /// reactivate it. A non-Prefab result leaves ui null, so the next call tries the load
        /// again.
        /// </summary>
        IEnumerator loadLogo()
        {
            UnityEngine.Debug.Log("ShowAd..");
            if (ui == null)
            {
                var res = GetComponentsInChildren<SArResource>(true).FirstOrDefault();
                using (var task = res.GetByName(CompanyNameSpace, logoUi))
                {
                    yield return task.Coroutine;
                    // After an error, Data is not read, so a failed load only logs and startup
                    // goes on without a logo.
                    if (task.Error != null)
                    {
                        SArLog.LogError(task.Error);
                    }
                    else if (task.Data.Type == SArResourceBind.ResourceType.Prefab)
                    {
                        ui = GameObject.Instantiate(task.Data.Resource) as GameObject;
                    }
                }
            }
            else
            {
                ui.SetActive(true);
            }

        }

        IEnumerator initSdk()
        {
            // Each step waits for the one before. The final First() throws if the config held no
            // Application elements.
            loadXmlFile();
            yield return StartCoroutine(upgrade());
            yield return StartCoroutine(loadLogo());
            yield return StartCoroutine(initGlobalConfig());
            yield return StartCoroutine(initSyroRenApp(syroRenNodes.First()));
        }

        void getUserMessage(string sessionid, int type, string platform, string pamram)
        {
            // Only message type 202001 is handled. Each field is read on its own; a missing field
            // is logged and leaves that static unchanged.
            if (type == 202001)
            {
                SArLog.Log("this is user message .....");
                SArJson.IJsonNode outValue;
                var jnode = SArJson.Parse(pamram);

                if (!jnode.TryGetDictItem("UserId", out outValue))
                {
                    SArLog.LogError("error parse mesasge.. UserId");

                }
                else
                {
                    UserId = outValue.AsString();
                }

                if (!jnode.TryGetDictItem("UserName", out outValue))
                {
                    SArLog.LogError("error parse mesasge.. UserName");
                }
                else
                {
                    UserName = outValue.AsString();
                }
                if (!jnode.TryGetDictItem("integral", out outValue))
                {
                    SArLog.LogError("error parse mesasge.. integral");
                }
                else
                {
                    int outIndgral = 0;
                    // TryParse sets the out value to 0 on failure, so a non-numeric integral like
                    // "abc" stores 0.
                    int.TryParse(outValue.AsString(), out outIndgral);
                    UserIntegral = outIndgral;
                }


                SArLog.LogFormat("this is user message ..... user is {0} userName {1}", UserId, UserName);

                // The handler unsubscribes after its first 202001 message, so later ones are not
                // applied.
                OnRevMessage -= getUserMessage;

            }
        }


        IEnumerator initGlobalConfig()
        {
            // The handler is attached before the request is sent, so it is already listening when
            // a reply comes in.
            OnRevMessage += getUserMessage;
            // Outgoing messages use string fields for SessionId, Type and pamram, with "-1" as the
            // session and an empty pamram.
            var jnode = new SArJson.JsonNode_Object();
            jnode.SetDictValue("SessionId", "-1");
            jnode.SetDictValue("Type", "102001");
            jnode.SetDictValue("pamram", string.Empty);
            SendMsg(jnode.ToString());

            ////这里是与游戏进行交互的接口
            SArLog.Log("init global config start");


            // The three base types are registered before InitFacotry runs.
            SArComponentFactory.RegFilterType(typeof(SArActionAbstract));
            SArComponentFactory.RegFilterType(typeof(SArControllerAbstract));
            SArComponentFactory.RegFilterType(typeof(SArComponentController));


            SArComponentFactory.InitFacotry();

            UnityEngine.Debug.Log("init global config end");

            yield break;

        }

        /// <summary>
        /// Sets the current app statics from the node, then loads its package. On error it logs and
        /// ends without starting anything or hiding the logo.
        /// </summary>
        IEnumerator initSyroRenApp(SyroRenNode node)
        {
            SArLog.Log("init sarhow ");
            //初始化包头配置
            AppDeveloper = node.AppDeveloper;
            AppNameSpace = node.NameSpace;
            applicationUri = node.Uri;
            GameObject syroren = null;


            using (PackageHelper task = PackageHelper.Create(AppNameSpace, applicationUri))
            {
                yield return task.Coroutine;
                if (task.Error != null)
                { 
                    SArLog.Log(task.Error);
                    yield break;
                 }
                //这里已经是加载到包
                syroren = (GameObject)task.Data;
                // The loaded root stays inactive through SceneStart and the 1.5 second wait, and
                // is only activated after the 101002 message is sent.
                syroren.SetActive(false);
                
            }
            // The package root must carry a SyroRen component.
            var app = syroren.GetComponent<SyroRen>();
            app.SceneStart();

            yield return new WaitForSeconds(1.5f);

            SArJson.JsonNode_Object jnode = new SArJson.JsonNode_Object();
            jnode.SetDictValue("SessionId", "-1");
            jnode.SetDictValue("Type", "101002");
            jnode.SetDictValue("pamram", string.Empty);
            SendMsg(jnode.ToString());
            SArLog.Log("init sarhow end.. ");
            //最后广播一条消息
            syroren.SetActive(true);

            if (ui != null)
            {
                ui.SetActive(false);
            }
        }

        //加载指定的预制



        /// <summary>
        /// load syroren in another appliaction
        /// </summary>
        /// <param name="nameSpace"></param>
        /// <param name="uri"></param>
        public void LoadPrefab(string nameSpace, string uri)
        {

            // The node must match both namespace and uri from the config. The logo coroutine is
            // started but not waited on, and any running SyroRen is unloaded before the new app
            // starts.
            var nodeSar = syroRenNodes.FirstOrDefault(o => o.NameSpace == nameSpace && o.Uri == uri);
            if (nodeSar == null)
            {
                SArLog.LogError("can't sharhow....");
                return;
            }
            StartCoroutine(loadLogo());
            var app = GameObject.FindObjectOfType<SyroRen>();
            if (app != null)
            {
                UnLoad(app);
            }

            if (nodeSar != null)
            {
                StartCoroutine(initSyroRenApp(nodeSar));
            }
        }

        /// <summary>
        /// load syroren wiht appliaction seq id default is 0
        /// </summary>
        /// <param name="index"></param>
        public void LoadPrefab(int index)
        {
            // Indexes outside the list give null. For example, with 2 nodes, index 2 or -1 only
            // logs an error.
            var nodeSar = (index >= 0 && index < syroRenNodes.Count) ? syroRenNodes[index] : null;
            if (nodeSar == null)
            {
                SArLog.LogError("can't sharhow....");
                return;
            }
            StartCoroutine(loadLogo());
            var app = GameObject.FindObjectOfType<SyroRen>();
            if (app != null)
            {
                UnLoad(app);
            }

            if (nodeSar != null)
            {
                StartCoroutine(initSyroRenApp(nodeSar));
            }

        }

        /// <summary>
        /// unload sarshare proejct
        /// </summary>
        /// <param name="app"></param>
        public void UnLoad(SyroRen app)
        {
            UnityEngine.Component[] allComponents = GameObject.FindObjectsOfType<UnityEngine.Component>();
            // Sensors are shut down before the app object is destroyed. Then unused assets are
            // unloaded, a garbage collection runs and the logo is shown again.
            app.Sensors.DeinitSensor();
            GameObject.DestroyImmediate(app.gameObject, true);
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            if (ui != null)
            {
                ui.SetActive(true);
            }
        }

        public void SendMessage(string message)
        {
            SArLog.Log("Sender message is :" + message);
            // Calls unityMessageHandler on the current Android activity through JNI. The using
            // blocks release the Java references, and this only works in an Android player.
            using (AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject activity = cls.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    activity.Call("unityMessageHandler", message);
                }
            }
            SArLog.Log("Android SArFramework SendMessage is " + message);
        }

        public static void SendMsg(string msg)
        {
            // A static shortcut that needs Instance to be set.
            Instance.SendMessage(msg);
        }

        /// <summary>
        /// receive message 
        /// protocol prarser json 
        /// and Receive the App message,为了让app比较方便的接入
        /// </summary>
        /// <param name="message"></param>
        public void RevAppMessage(string message)
        {
            SArLog.Log("SArFramework RevAppMessage msg " + message);
            var jsonMessage = SArJson.Parse(message);
            //第一个json参数
            int type = -1;
            // A Type that is not numeric becomes -1. SessionId, platform and pamram default to
            // empty strings when absent.
            if (!int.TryParse(jsonMessage.GetDictItem("Type").AsString(), out type))
            {
                type = -1;
            }
            //获取其他的第一个消息的其他值
            string sessionid = string.Empty, platform = string.Empty, pamram = string.Empty;
            SArJson.IJsonNode outvalue;
            if (jsonMessage.TryGetDictItem("SessionId", out outvalue))
            {
                sessionid = outvalue.AsString();
            }
            if (jsonMessage.TryGetDictItem("platform", out outvalue))
            {
                platform = outvalue.AsString();
            }
            if (jsonMessage.TryGetDictItem("pamram", out outvalue))
            {
                // ToString keeps pamram as JSON text, so a nested object such as {"UserId":"7"}
                // stays parseable by getUserMessage.
                pamram = outvalue.ToString();
            }

            //final send message 
            if (OnRevMessage != null)
            {
                // Handlers run synchronously. A handler that unsubscribes during the call, as
                // getUserMessage does, does not change the current invocation.
                OnRevMessage(sessionid, type, platform, pamram);
            }
        }

    }
}
