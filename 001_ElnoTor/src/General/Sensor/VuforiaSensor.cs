/*
 * Wraps the Vuforia engine as an ISArSensor that loads image datasets and reports found and lost
 * image targets. InitSensor instantiates the configured prefab, sets the licence key and registers
 * engine callbacks. When Vuforia reports it has started, onVufriaStarted fetches the ObjectTracker
 * and runs loadDataSet as a coroutine, which ends by raising OnInitOver. Each loaded trackable
 * gets a nested VuforiaImageBehavior, which keeps the shared trackObjects set current and raises
 * OnFound and OnLost. Methods that touch objectTracker only work after the started callback has
 * run, and DeinitSensor tears down what InitSensor and loading built.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vuforia;
using System;
using System.Linq;
using ElnoTor.Sensor;
using ElnoTor.Sensor.ImageSensor;
using ElnoTor.Core;
using ElnoTor.SArInput;
using ElnoTor.SArTool;
using System.IO;
using ElnoTor.Package;

namespace General.Sensor
{
    public partial class VuforiaSensor : MonoBehaviour,ISArSensor,ISensorGraphicExten
    {
        /// <summary>
        /// Handed to SetAppLicenseKey in InitSensor before Vuforia is enabled.
        /// </summary>
        const string VuforiaKey = "YOUR_VUFORIA_LICENSE_KEY";

        [System.Serializable]
        public partial class VuforiaConfigNode
        {
            [System.Serializable]
            public class VuforiaImageNode
            {
                [SerializeField]
                string id;
                [SerializeField]
                string imageName;
             

                public string Id
                {
                    get
                    {
                        return id;
                    }
                }
                public string ImageName
                {
                    get
                    {
                        return imageName;
                    }
                }
            }
            [SerializeField]
            [VuforiaImport]
            string dataSetUri;
            [SerializeField]
            public string debugUseUri = null;
            [SerializeField]
            public string debugUsePath = null ;
          
          
            [SerializeField]
            List<VuforiaImageNode> images= new List<VuforiaImageNode>();

            /// <summary>
            /// Matches ImageName with exact, case-sensitive string equality; returns the first
            /// match, or null when no image has that name.
            /// </summary>
            public VuforiaImageNode Node(string name)
            {
                return images.FirstOrDefault(o => o.ImageName == name);
            }
            public string DataSetUri
            {
                get
                {
                    return dataSetUri;
                }
            }
        }
        /// <summary>
        /// The datasets loadDataSet walks, in list order.
        /// </summary>
        [SerializeField]
        List<VuforiaConfigNode> node ;

        [SerializeField]
        UnityEngine.Object vuforiaPrefab = null;
        /// <summary>
        /// Stays null until onVufriaStarted runs; Pause, Restore, Deinit and ChangeCameraDirection
        /// all dereference it.
        /// </summary>
        ObjectTracker objectTracker = null;

        VuforiaBehaviour vuforiaBehaviour = null;

        /// <summary>
        /// Non-null only while a tap-to-focus coroutine runs, so onClick never starts two at once.
        /// </summary>
        Coroutine autoFocus;

        /// <summary>
        /// Filled and emptied by the nested VuforiaImageBehavior instances; being a set, each
        /// target appears at most once.
        /// </summary>
        HashSet<ISArImageTrack> trackObjects = new HashSet<ISArImageTrack>();

        bool isLocked = false;

        public event SArSensorDelegate OnInitOver;

        public event SArSensorDelegate OnResetOver;

        public event SArSensorDelegate OnDeinitOver;

        public event SArSensorFoundLostDelegate OnFound;

        public event SArSensorFoundLostDelegate OnLost;

        public event SArSensorProgressDelegate OnLoadProgressChange;

        /// <summary>
        /// loadDataSet appends one empty entry at the top of every iteration, and the XML of a
        /// fully loaded dataset goes into the last entry.
        /// </summary>
        List<VuforiaConfigNode> allDataSetNodes = new List<VuforiaConfigNode>();
        public void Awake()
        {
        }
        /// <summary>
        /// Reports 0.4 progress first. If the prefab is not a GameObject, the cast yields null and
        /// nothing else happens, so no callbacks are registered and loading never begins.
        /// </summary>
        public void InitSensor()
        {
            if (this.OnLoadProgressChange != null)
            {
                this.OnLoadProgressChange(this, 0.4f, "系统开始初始化");
            }
            var go = GameObject.Instantiate(vuforiaPrefab) as GameObject;
            if (go != null)
            {
                vuforiaBehaviour = go.GetComponent<VuforiaBehaviour>();
                vuforiaBehaviour.SetAppLicenseKey(VuforiaKey);
                regVfFunction();
            }
        }
        /// <summary>
        /// Enabling the behaviour is what starts Vuforia; this does nothing before InitSensor or
        /// once Vuforia has started.
        /// </summary>
        public void StartSensor()
        {
            if (vuforiaBehaviour != null && vuforiaBehaviour.HasStarted == false)
            {
                vuforiaBehaviour.enabled = true;
            }
        }
        public void StopSensor()
        {
            if (vuforiaBehaviour != null && vuforiaBehaviour.HasStarted == true)
            {
                vuforiaBehaviour.enabled = false;
            }
        }
        /// <summary>
        /// Only the object tracker restarts here; the camera is left running, as PauseSensor only
        /// stops the tracker.
        /// </summary>
        public void RestoreSensor()
        {
            objectTracker.Start();
        }

        public void PauseSensor()
        {
            objectTracker.Stop();
        }

        /// <summary>
        /// Order matters: callbacks are removed and tracking stopped before trackables and datasets
        /// are destroyed, and the Vuforia root object goes last. Every TrackableBehaviour in the
        /// scene is destroyed, not only those this sensor created. vuforiaBehaviour and
        /// objectTracker must both be set.
        /// </summary>
        public void DeinitSensor()
        {
            this.unRegFunction();
            objectTracker.Stop();
            objectTracker.TargetFinder.ClearTrackables(false);
            var results = FindObjectsOfType<TrackableBehaviour>();
            foreach (var goBehave in results)
            {
                GameObject.DestroyObject(goBehave.gameObject);
            }
            objectTracker.DestroyAllDataSets(false);
           
            GameObject.Destroy(this.vuforiaBehaviour.gameObject);
            this.vuforiaBehaviour = null;
        }

      

        /// <summary>
        /// Full teardown followed by a fresh InitSensor, so dataset loading runs again once Vuforia
        /// restarts.
        /// </summary>
        public void ReSetSensor()
        {
            DeinitSensor();
            InitSensor();
        }
      
        /// <summary>
        /// Registers the same four method delegates that unRegFunction removes, so the pair must
        /// stay in step.
        /// </summary>
        void regVfFunction()
        {
            vuforiaBehaviour.RegisterVuforiaStartedCallback(onVufriaStarted);
            vuforiaBehaviour.RegisterVuforiaInitErrorCallback(onVuforiaError);
            vuforiaBehaviour.RegisterVuforiaInitializedCallback(onVuforiaInited);
            vuforiaBehaviour.RegisterOnPauseCallback(onPauseApp);
        }
         public void unRegFunction()
        {
            vuforiaBehaviour.UnregisterVuforiaStartedCallback(onVufriaStarted);
            vuforiaBehaviour.UnregisterVuforiaInitErrorCallback(onVuforiaError);
            vuforiaBehaviour.UnregisterVuforiaInitializedCallback(onVuforiaInited);
            vuforiaBehaviour.UnregisterOnPauseCallback(onPauseApp);
        }
        void onPauseApp(bool b)
        {
        }
        /// <summary>
        /// Only logs; OnInitOver is raised later by pOnInited, after every dataset has been
        /// processed.
        /// </summary>
        void onVuforiaInited()
        {
            SArLog.Log("init ....");
        }
        void pOnInited(ISArSensor sArSensor)
        {
            if (this.OnInitOver != null)
            {
                this.OnInitOver(this);
            }
        }
        void onVuforiaError(VuforiaUnity.InitError initError)
        {

            SArLog.Log(initError.ToString());
        }

        /// <summary>
        /// The real start of initialisation: set continuous focus, fetch the tracker, drop any
        /// datasets already present, and run loadDataSet with pOnInited as its completion. It also
        /// subscribes onClick so any tap triggers a focus cycle.
        /// </summary>
        void onVufriaStarted()
        {
            if (this.OnLoadProgressChange != null)
            {
                this.OnLoadProgressChange(this, 0.4f, "开始加载识别信息");
            }
            SArLog.Log("vuforia started ...");
            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
            objectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
            objectTracker.DestroyAllDataSets(true);
            SArTaskManager.Run(loadDataSet(this.pOnInited));
            SArSingletionUnity<SArStandInput>.Instance.OnClick += this.onClick;
           
        }

        /// <summary>
        /// Any click, on any object, starts a focus cycle unless one is already in progress.
        /// </summary>
        void onClick(GameObject gameObject, Vector2 position)
        {
            if (this.autoFocus == null)
            {
                autoFocus =SArTaskManager.Run(autoFocusRun());
            }
        }
        /// <summary>
        /// Trigger mode does a one-shot focus; after one second the camera returns to continuous
        /// mode and the handle is cleared so the next click can run again.
        /// </summary>
        IEnumerator autoFocusRun()
        {
            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
            yield return new WaitForSeconds(1);
            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
            SArLog.Log("auto focus...");
            this.autoFocus = null;
        }
        /// <summary>
        /// Handles datasets one at a time, yielding frames between steps. A node with debugUseUri
        /// set is skipped, though its empty allDataSetNodes entry has already been added.
        /// </summary>
        IEnumerator loadDataSet(Action<ISArSensor> action) 
        {
       
            foreach (var node in this.node)
            {
                allDataSetNodes.Add(new VuforiaConfigNode());
                var pack = SArPackageBinary.PackageHelper.CreatePackageHelper();
                string path = null;
                string fileName =null;
                string configPath = null;
                DataSet dataSet = null;

                if (string.IsNullOrEmpty(node.debugUseUri) == false)
                {
                    continue;
                }
                
                // path, fileName and configPath are set only inside the Completed callback of the
                // package task.
                yield return pack.Construct(node.DataSetUri).Check().Completed(
                    task =>
                    {
                        path = task.Result.Path;
                        fileName = Path.GetFileNameWithoutExtension(path);
                        configPath = path.Replace(".unitypackage", ".xml");
                    });
                pack.Dispose();
                dataSet = objectTracker.CreateDataSet();
                // A dataset that fails to load is skipped; its trackables are read only after a
                // successful load.
                if (dataSet.Load(path)== false)
                {
                    continue;
                }
                var allNodes = dataSet.GetTrackables();

                int importCount = 0;
                bool isSuccess = false;
                // ImportModel is retried with a frame yielded before and after each try. Because
                // importCount++ compares before incrementing, the loop gives up after 11 failed
                // tries: the eleventh sees 10 >= 10.
                while (true)
                {
                    yield return null;
                    bool isImportSuccesss = objectTracker.ImportModel(dataSet.Path);

                    if (isImportSuccesss)
                    {
                        isSuccess = true;
                        break;
                    }
                    yield return null;
                    if (importCount++ >= 10)
                    {
                        "import 10 count break".Log();
                        break;
                    }
                }
                if (isSuccess==false)
                {
                    continue;
                }
               
               
               
                // Each trackable gets a VuforiaImageBehavior wired back to this sensor, with
                // metadata looked up by trackable name and dataset path.
                foreach (var n in allNodes)
                {

                    var go = n.gameObject;
                    var vfb = go.AddComponent<VuforiaImageBehavior>();
                    vfb.VfScensor = this;
                     vfb.Data= this.getMetaInfo(n.name, dataSet.Path);
                }
                     // After resetting datasets, UpdateModel is polled once per frame until it
                     // returns true, with no retry limit.
                     objectTracker.ResetDataSets();
                     do
                     {
                         ( "starting update the image ").Log();
                         yield return null;
                     }
                     while (objectTracker.UpdateModel(dataSet, node.DataSetUri) == false);
                        "success ....".Log();

                        // The config file goes into the entry appended at the top of this same
                        // iteration.
                        var realPath = VuforiaDataSetReader.Instance.GetConfigFile(dataSet.Path);
                        allDataSetNodes.Last().LoadXML(realPath);
            }
            // Runs once after all nodes, even when some were skipped or failed.
            if(action!=null)
            {
                action(this);
            }
        }

        /// <summary>
        /// First Camera under the Vuforia root; null before InitSensor and after DeinitSensor.
        /// </summary>
        public Camera UseCamera
        {
            get
            {
                if (vuforiaBehaviour != null)
                {
                    return vuforiaBehaviour.GetComponentInChildren<Camera>();
                }
                return null;
            }
        }

        /// <summary>
        /// 自动对焦
        /// </summary>
        public void AutoFocus()
        {
            if (vuforiaBehaviour != null)
            {
                // Falls back to normal focus mode when the device refuses continuous autofocus.
                if (CameraDevice.Instance.SetFocusMode(
                                CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO))
                {
                    SArLog.Log("Set camera continuous successfully.");
                }
                else
                {
                    CameraDevice.Instance.SetFocusMode(
                        CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
                }
            }
        }


        /// <summary>
        /// Locking clears trackObjects at once. Each VuforiaImageBehavior.Update then disables its
        /// target and suppresses OnLost while locked. After unlocking, Update re-enables the
        /// targets and raises OnLost once for each.
        /// </summary>
        public bool IsLocked
        {
            get
            {
                return isLocked;
            }
            set
            {
                if (isLocked != value)
                {

                    isLocked = value;
                    if (isLocked)
                    {
                        trackObjects.Clear();
                    }
                }
            }
        }

        bool isFrontCamera = false ;
        /// <summary>
        /// From the back camera it tries the front; if front init fails it reinitialises the back.
        /// isFrontCamera records the last direction that succeeded, while IsFrontCamera asks the
        /// device.
        /// </summary>
        public void SwitchCamera()
        {
            var targetDirection = CameraDevice.CameraDirection.CAMERA_FRONT;
            if (isFrontCamera == false)
            {
                targetDirection = CameraDevice.CameraDirection.CAMERA_FRONT;
                if (ChangeCameraDirection(targetDirection) == true)
                {
                    isFrontCamera = true;
                }
                else
                {
                    targetDirection = CameraDevice.CameraDirection.CAMERA_BACK;
                    ChangeCameraDirection(targetDirection);
                    isFrontCamera = false;
                }

            }
            else
            {
                targetDirection = CameraDevice.CameraDirection.CAMERA_BACK;
                ChangeCameraDirection(targetDirection);
                isFrontCamera = false;
            }

            
        }

        /// <summary>
        /// Tracker and camera are stopped and the camera re-inits in the new direction. Both are
        /// restarted whatever the Init result, and the return value reports only whether Init
        /// succeeded.
        /// </summary>
        bool ChangeCameraDirection(CameraDevice.CameraDirection direction)
        {
            bool boo = false;
            objectTracker.Stop();

            Vuforia.CameraDevice.Instance.Stop();
            Vuforia.CameraDevice.Instance.Deinit();
            if (Vuforia.CameraDevice.Instance.Init(direction)==true)
            {
                boo = true;
            }
            Vuforia.CameraDevice.Instance.Start();
            objectTracker.Start();
            return boo;
        }
       /// <summary>
       /// Compares exact types, so only these two interfaces return this; any other T gives null,
       /// even a type this class derives from.
       /// </summary>
       public T GetExten<T>() where  T : class
        {
            if (typeof(T) == typeof(ISensorGraphicExten))
            {
                return this as T;
            }
            if (typeof(T) == typeof(ISArSensor))
            {
                return this as T;
            }
            return default(T);
        }


        public IEnumerable<ISArImageTrack> TrackImageObject
        {
            get { return trackObjects; }
        }

        public bool IsFrontCamera
        {
            get
            {
                return CameraDevice.Instance.GetCameraDirection() == CameraDevice.CameraDirection.CAMERA_FRONT;
            }
        }

        public bool IsContainTrackImageObject(ISArImageTrack go)
        {
            return trackObjects.Contains(go);
        }

        /// <summary>
        /// Unlike the nested GetImageSize, this throws NullReferenceException when the object has
        /// no ImageTargetAbstractBehaviour.
        /// </summary>
        public Vector2 GetImageSize(GameObject imageTarget)
        {
            var imageItr = imageTarget.GetComponent<ImageTargetAbstractBehaviour>();
            return imageItr.GetSize();
        }

        public bool IsEmptyTrack()
        {
            return this.trackObjects.Count == 0;
        }

        public void SetCoordinateMode(CoordinateMode mode)
        {
            vuforiaBehaviour.SetWorldCenterMode(VuforiaAbstractBehaviour.WorldCenterMode.FIRST_TARGET);
        }

        /// <summary>
        /// Acts on every image target in the scene; trackables that are not image targets are
        /// ignored.
        /// </summary>
        public void StartExternTrack(bool isStart = true)
        {
            foreach (var goBehave in FindObjectsOfType<TrackableBehaviour>())
            {
                var itr = goBehave as ImageTargetAbstractBehaviour;
                if (itr != null)
                {
                    if (isStart)
                    {
                        itr.ImageTarget.StartExtendedTracking();
                    }
                    else
                    {
                        itr.ImageTarget.StopExtendedTracking();
                    }
                }
            }
        }
        /// <summary>
        /// Added to each trackable by loadDataSet, which sets Data and VfScensor right after
        /// AddComponent, before Start runs.
        /// </summary>
        class VuforiaImageBehavior : MonoBehaviour, ISArImageTrack, ITrackableEventHandler
        {
            TrackableBehaviour mImageTargetBehaviour;

            public SArMetaInf Data
            {
                get;
                set;
            }
            public VuforiaSensor VfScensor
            {
                get;
                set;
            }


            /// <summary>
            /// Registers with the TrackableBehaviour on the same object; IsFound and Update depend
            /// on this field being set here.
            /// </summary>
            void Start()
            {
                mImageTargetBehaviour = GetComponent<TrackableBehaviour>();
                mImageTargetBehaviour.RegisterTrackableEventHandler(this);
            }


            /// <summary>
            /// DETECTED, TRACKED and EXTENDED_TRACKED count as found. OnFound fires on every change
            /// into one of them, so a TRACKED to EXTENDED_TRACKED change raises it again. Any other
            /// status removes the target from the set and raises OnLost unless the sensor is
            /// locked.
            /// </summary>
            public void OnTrackableStateChanged(
                                           TrackableBehaviour.Status previousStatus,
                                           TrackableBehaviour.Status newStatus)
            {
                if (newStatus == TrackableBehaviour.Status.DETECTED ||
                    newStatus == TrackableBehaviour.Status.TRACKED ||
                    newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
                {
                    if (VfScensor.trackObjects.Contains(this) == false)
                    {
                        VfScensor.trackObjects.Add(this);
                    }
                    if (this.VfScensor != null && this.VfScensor.OnFound!=null)
                    {
                        this.VfScensor.OnFound(this.VfScensor, this.Data);
                    }
                }
                else
                {
                    VfScensor.trackObjects.Remove(this);
                    if (VfScensor.IsLocked==false && this.VfScensor != null && VfScensor.OnLost != null)

                     {
                        VfScensor.OnLost(VfScensor, Data);
                    }
                }
            }
            /// <summary>
            /// While locked, the TrackableBehaviour is disabled so Vuforia stops reporting the
            /// target. After unlocking, a disabled behaviour is dropped from the set, OnLost is
            /// raised and the behaviour is re-enabled. So each target emits one OnLost per unlock
            /// even if it was never found, and a behaviour disabled by any other code is re-enabled
            /// the same way.
            /// </summary>
            public void Update()
            {
                if (VfScensor.IsLocked)
                {
                    if (mImageTargetBehaviour && mImageTargetBehaviour.enabled)
                    {
                        mImageTargetBehaviour.enabled = false;
                    }
                }
                else
                {
                    if (mImageTargetBehaviour && !mImageTargetBehaviour.enabled)
                    {
                        if (mImageTargetBehaviour && !mImageTargetBehaviour.enabled)
                        {
                            if (VfScensor.trackObjects.Contains(this))
                            {
                                VfScensor.trackObjects.Remove(this);
                            }
                            if (this.VfScensor != null && this.VfScensor.OnLost != null)
                            {
                                this.VfScensor.OnLost(this.VfScensor, this.Data);
                            }

                            mImageTargetBehaviour.enabled = true;
                        }
                    }
                }
            }

            public SArMetaInf Meta
            {
                get { return Data; }
            }

        
            /// <summary>
            /// Returns Vector2.zero when the object carries no ImageTargetAbstractBehaviour.
            /// </summary>
            public Vector2 GetImageSize()
            {

                var itr = GetComponent<ImageTargetAbstractBehaviour>();
                return itr == null ? Vector2.zero : itr.GetSize();
            }

            public Transform Transform
            {
                get { return this.transform; }
            }
            /// <summary>
            /// Uses the same three statuses as OnTrackableStateChanged, and needs Start to have run
            /// first.
            /// </summary>
            public bool IsFound
            {
                get
                {
                    var status = mImageTargetBehaviour.CurrentStatus;
                    return status == TrackableBehaviour.Status.DETECTED || status == TrackableBehaviour.Status.TRACKED || status == TrackableBehaviour.Status.EXTENDED_TRACKED;
                }
            }
        }
    }
}
