/*
 * Two Vuforia image-target handlers that show 3D content while their target is tracked and hide it
 * when tracking is lost. ARTDLVZHandlerBak builds one ModelCollectionControl per sighting, either
 * by copying a prefab held in PrefabCache or by loading an asset bundle from persistentDataPath,
 * and destroys it and unloads the bundle on loss. ARTELVZHandler keeps a serialized list of
 * ModelNode, picks the nodes for each sighting according to ModelSelectMode, plays them, and
 * forwards found/lost to sibling IFoundLost components. Both read StaticValue.isLock to freeze
 * tracking, subscribe to SubjectNotify only while the target is tracked, and report viewing time
 * through StaticValue.sendMsg on loss.
 */
using Assets.ZalroVanLib.Controler;
using Assets.ZalroVanLib.Controler.ControlerData;
using Assets.ZalroVanLib.Interface;
using Assets.PriveDorLib.Tool;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// Handles one image target whose content comes from an asset bundle; isLoad and prefab
    /// together keep a load and a stop from overlapping.
    /// </summary>
    public class ARTDLVZHandlerBak : MonoBehaviour, ITrackableEventHandler, Assets.PriveDorLib.Tool.SubjectNotify.IObserver<Assets.ZalroVanLib.Controler.ChEnUi>
    {
        /// <summary>
        /// When set, the content is the first child's ModelCollectionControl, nothing is loaded
        /// from a bundle, and stop() leaves the child in place.
        /// </summary>
        [SerializeField]
        private bool isDebug = false;

        private TrackableBehaviour mTrackableBehaviour;
        private ImageTargetBehaviour mImageTargetBehaviour;

        /// <summary>
        /// Counts sightings; StartAugmentation passes the incremented value to
        /// ModelCollectionControl.OnTrackingFound.
        /// </summary>
        private int showCount = 0;

        /// <summary>
        /// Time.time at the last sighting; it stays 0 until the first one, which is how a loss
        /// before any sighting is kept from being reported.
        /// </summary>
        private float start = 0;
        private float end = 0;

        string augmentationPath;

        ModelCollectionControl prefab;//模型 list
        /// <summary>
        /// True while loadAugmentation is fetching a bundle; it blocks a second load and makes
        /// stop() wait.
        /// </summary>
        bool isLoad = false;


        private void Start()
        {
            Debug.Log("Main Pian Start...");
            // augmentationPath comes from the GameObject's name; when it is null, OnTrackingFound
            // never starts a load.
            augmentationPath = StaticValue.getAugmentationPath(this.gameObject.name);

            mImageTargetBehaviour = this.GetComponent<ImageTargetBehaviour>();
            mTrackableBehaviour = this.GetComponent<TrackableBehaviour>();
            Debug.Log(augmentationPath);

            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
                Debug.Log(augmentationPath);
            }
            if (isDebug)
            {
                if (prefab == null)
                {
                    // Requires the handler to have at least one child in debug mode.
                    prefab = this.gameObject.transform.GetChild(0).GetComponent<ModelCollectionControl>();
                }

                prefab.Init();

            }



        }

        /// <summary>
        /// While StaticValue.isLock is set, the image target is disabled so the shown content stays
        /// as it is; once unlocked, the content is removed before tracking is re-enabled, so it
        /// reappears only on a fresh sighting.
        /// </summary>
        private void Update()
        {
            if (StaticValue.isLock)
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
                    this.StopAugmentation();
                    mImageTargetBehaviour.enabled = true;
                }
            }
        }

        public void OnTrackableStateChanged(
                                        TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus)
        {
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                Debug.Log("ZZZZZZZZZZZZZZZZZZ   Trackable " + mTrackableBehaviour.TrackableName + " found  trakingNumber:" + StaticValue.trakingNumber);

                OnTrackingFound();
                // start is set after OnTrackingFound, so a load started there is already running
                // when the clock starts.
                start = Time.time;
            }
            else
            {
                Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost  trakingNumber:" + StaticValue.trakingNumber);

                OnTrackingLost();
                end = Time.time;
                float playTime = end - start;
                // Skips the report when start is still 0, i.e. the loss came before any sighting;
                // playTime is in seconds, e.g. found at 12.5 and lost at 20.0 gives 7.5.
                if (start > 0.000001)
                {
                    StaticValue.sendMsg("{'what':100,'data':{'eventId':503,'imageTargetName':'" + mImageTargetBehaviour.ImageTarget.Name + "','playTime':'" + playTime + "'}}");
                }
            }
        }

        private void OnTrackingFound()
        {
            SubjectNotify.Instance.AddObserver(this);
            if (!isDebug)
            {
                // Starts a load only when there is no instance, the path is known and no load is
                // running; in every other case StartAugmentation runs, which does nothing while
                // prefab is null.
                if (prefab == null && augmentationPath != null && !isLoad)
                {
                    StartCoroutine(loadAugmentation("file://" + Application.persistentDataPath + "/" + StaticValue.packagePath + "/" + augmentationPath));
                }
                else
                {//利于启动flag定时器。
                    StartAugmentation();
                }
                Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found  trakingNumber:" + StaticValue.trakingNumber);
            }
            else
            {
                StartAugmentation();
            }
        }

        private void OnTrackingLost()
        {
            SubjectNotify.Instance.RemoveObserver(this);
            // While locked, the content stays on screen after loss; Update removes it once the
            // lock is released.
            if (!StaticValue.isLock)
            {
                this.StopAugmentation();
            }
        }

        /// <summary>
        /// Shows the content and, when this GameObject carries UiDataControl and ChEnUi.Ui exists,
        /// its UI; showCount only advances when prefab is present.
        /// </summary>
        private void StartAugmentation()
        {

            if (prefab != null)
            {
                showCount++;
                prefab.OnTrackingFound(showCount);
                var ui = this.gameObject.GetComponent<Assets.ZalroVanLib.Controler.UiDataControl>();
                if (ui != null)
                {
                    if (ChEnUi.Ui != null)
                    {
                        ChEnUi.Ui.ShowUi(ui);
                    }
                }

            }
        }

        private void StopAugmentation()
        {
            StartCoroutine(stop());
        }

        /// <summary>
        /// Runs as a coroutine so that a loss during a bundle load waits, one frame per iteration,
        /// until loadAugmentation has created or failed to create the instance.
        /// </summary>
        private IEnumerator stop()
        {
            while (isLoad)
            {
                yield return 1;
            }

            if (prefab != null)
            {
                prefab.OnTrackingLost();
            }

            if (prefab != null && !isDebug)
            {

                // The copied instance is destroyed on every loss, so each sighting builds a new
                // one from the cache or the bundle.
                UnityEngine.Object.Destroy(prefab.gameObject);
                prefab = null;
                // false keeps objects already loaded from the bundle alive, such as the prefab
                // stored in PrefabCache; UnloadUnusedAssets then frees what nothing references.
                AssetBundleManager.Unload("file://" + Application.persistentDataPath + "/" + StaticValue.packagePath + "/" + augmentationPath, false);
                Resources.UnloadUnusedAssets();
            }
        }

        /// <summary>
        /// Tries PrefabCache first and only falls back to the bundle on a cache miss; in both paths
        /// the copy is parented to this target and started.
        /// </summary>
        private IEnumerator loadAugmentation(string url)
        {
            if (prefab == null)
            {
                //是否有记忆，我们直接给与  prefab   下面就不用做了
                PrefabCache.CacheNode pb = PrefabCache.Prefab(augmentationPath);
                if (pb != null)
                {
                    //我们直接给与  prefab
                    GameObject go = UnityEngine.Object.Instantiate(pb.Prefab) as GameObject;
                    pb.Count = showCount++;//记录值
                    Debug.Log("copy from to prefabCaches ...");
                    // isLoad is untouched on the cache path, because everything up to yield break
                    // runs without waiting a frame.
                    if (go)
                    {
                        // SetParent keeps the world position, so local position and scale are
                        // reset afterwards to put the copy at the target's origin with unit scale.
                        go.transform.SetParent(this.transform);
                        go.transform.localPosition = Vector3.zero;
                        go.transform.localScale = new Vector3(1, 1, 1);
                        prefab = go.GetComponent<ModelCollectionControl>();//加载模型
                        if (prefab != null)
                        {
                            prefab.Init();//加载子模型
                        }
                        this.StartAugmentation();
                    }
                    yield break;
                }
                //如果还不行我们就走旧版本流程
                Debug.Log("copy from to bundle ...");
                isLoad = true;
                AssetBundle bundle = AssetBundleManager.getAssetBundle(url);
                if (bundle == null)
                {
                    // Downloads only when AssetBundleManager has no bundle for the url, then asks
                    // again; if it is still null, only isLoad is cleared.
                    yield return StartCoroutine(AssetBundleManager.downloadAssetBundle(url));
                    bundle = AssetBundleManager.getAssetBundle(url);
                }
                if (bundle != null)
                {
                    AssetBundleRequest request = bundle.LoadAllAssetsAsync<GameObject>();
                    yield return request;
                    // Uses the first GameObject in the bundle, so the bundle must hold at least
                    // one.
                    UnityEngine.Object pbb = request.allAssets[0] as UnityEngine.Object;
                    // Stores the loaded asset under augmentationPath so the next sighting takes
                    // the cache path and skips the bundle.
                    PrefabCache.Add(augmentationPath, pbb, showCount + 1);

                    GameObject go = UnityEngine.Object.Instantiate(pbb) as GameObject;
                    if (go)
                    {
                        go.transform.SetParent(this.transform);
                        Debug.Log(transform.name);
                        go.transform.localScale = new Vector3(1, 1, 1);
                        go.transform.localPosition = Vector3.zero;
                        prefab = go.GetComponent<ModelCollectionControl>();//加载模型
                        if (prefab != null)
                        {
                            prefab.Init();//加载子模型
                        }
                        this.StartAugmentation();
                    }
                }
            }
            // Reached only after the bundle path or when prefab already existed, which lets stop()
            // proceed.
            isLoad = false;
        }

        public void UpdateObserver(ChEnUi sender, SubjectNotify.INotifyArg arg)
        {
            // Stops every model's animation audio when ChEnUi notifies; this handler is registered
            // with SubjectNotify only between found and lost.
            foreach (var item in prefab.Models)
            {
                if (item.AnimAudioSource != null) item.AnimAudioSource.Stop();
            }
        }
    }

    /// <summary>
    /// Handles one image target whose content is a fixed, serialized list of ModelNode; GetNodes
    /// decides which of them each sighting plays.
    /// </summary>
    public class ARTELVZHandler : MonoBehaviour, ITrackableEventHandler, Assets.PriveDorLib.Tool.SubjectNotify.IObserver<Assets.ZalroVanLib.Controler.ChEnUi>,ISelectNodes
    {
        private TrackableBehaviour mTrackableBehaviour;
        private ImageTargetBehaviour mImageTargetBehaviour;

        [SerializeField]
        private List<ModelNode> models = new List<ModelNode>();
        private int showCount = 0;

        private float start = 0;
        private float end = 0;

        /// <summary>
        ///  模型显示模式
        /// </summary>
        /// 
        public enum ModelSelectMode
        {
            Normal = 0,
            Random,
            Sequence,
            All,
            BaseUpTrackTarget,
            BaseUpViewModel
        }

        /// <summary>
        ///  模型选择模式
        /// </summary>
        [SerializeField]
        private ModelSelectMode mode = ModelSelectMode.Normal;

        /// <summary>
        /// A deferred OfType query over the components found in Awake, run again on every found and
        /// lost.
        /// </summary>
        private IEnumerable<IFoundLost> foundLost;
        private InputControl mControl;

        /// <summary>
        /// Filled by GetNodes and handed out by SelectNodes; the same list is reused, so its
        /// contents change with every sighting.
        /// </summary>
        List<ModelNode> cacheNodes = new List<ModelNode>();
        public IEnumerable<ModelNode> SelectNodes
        {
            get
            {
                return this.cacheNodes;
            }
        }

        public void Awake()
        {
            // Collects every MonoBehaviour on this GameObject that implements IFoundLost, so they
            // get Found/Lost together with the models.
            foundLost = GetComponents<MonoBehaviour>().OfType<IFoundLost>();

            foreach (ModelNode item in models)
            {
                item.Init();
            }
        }

        private void Start()
        {
            mImageTargetBehaviour = this.GetComponent<ImageTargetBehaviour>();
            mTrackableBehaviour = this.GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }

            // Start runs after Awake's Init: each node is put into its lost state, its Prefab
            // hidden, and then initialised again before the first sighting.
            foreach (ModelNode item in models)
            {
                item.Lost();
                item.Prefab.SetActive(false);
                item.Init();
            }
        }

        private void Update()
        {
            if (StaticValue.isLock)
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
                    this.StopAugmentation();
                    mImageTargetBehaviour.enabled = true;
                }
            }
        }

        /// <summary>
        /// 进入
        /// </summary>
        public void OnTrackableStateChanged(
                                        TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus)
        {
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                OnTrackingFound();
                start = Time.time;
            }
            else
            {
                OnTrackingLost();
                end = Time.time;
                float playTime = end - start;
                if (start > 0.000001)
                {
                    StaticValue.sendMsg("{'what':100,'data':{'eventId':503,'imageTargetName':'" + mImageTargetBehaviour.ImageTarget.Name + "','playTime':'" + playTime + "'}}");
                }
            }
        }

        /// <summary>
        /// 获取结点
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ModelNode> GetNodes()
        {
            // Normal, Random and Sequence index into models and need it to be non-empty;
            // BaseUpTrackTarget and BaseUpViewModel leave the list empty, so nothing plays.
            cacheNodes.Clear();
            switch (mode)
            {
                case ModelSelectMode.Normal:
                    cacheNodes.Add(models[0]);
                    break;
                case ModelSelectMode.Random:
                    // The int overload of Random.Range excludes the upper bound, so any index from
                    // 0 to Count-1 can be chosen.
                    cacheNodes.Add(models[UnityEngine.Random.Range(0, models.Count)]);
                    break;
                case ModelSelectMode.Sequence:
                    // StartAugmentation calls GetNodes before incrementing showCount, so with 3
                    // models successive sightings pick indices 0, 1, 2, 0.
                    cacheNodes.Add(models[showCount % models.Count]);
                    break;
                case ModelSelectMode.All:
                    cacheNodes.AddRange(models);
                    break;
                case ModelSelectMode.BaseUpTrackTarget:
                    break;
                case ModelSelectMode.BaseUpViewModel:
                    break;
                default:
                    break;
            }



            return cacheNodes;
        }

        public IEnumerable<ModelNode> Models
        {
            get
            {
                return models;
            }
        }

        /// <summary>
        /// Indexes the serialized list directly; an index outside 0..Count-1 throws.
        /// </summary>
        public ModelNode this[int index]
        {
            get
            {
                return this.models[index];
            }
        }

        /// <summary>
        /// Matches the GameObject returned by DraleLin.FindHaveComponentGameobject&lt;Animation&gt;
        /// for obj against each node's Prefab by reference; returns null when none matches.
        /// </summary>
        public ModelNode FindModelNode(GameObject obj)
        {
            GameObject target = DraleLin.FindHaveComponentGameobject<Animation>(obj);
            return models.FirstOrDefault(o => o.Prefab == target);
        }
        /// <summary>
        /// IFoundLost components hear Found before the models start, and the handler joins
        /// SubjectNotify so ChEnUi can stop the audio.
        /// </summary>
        private void OnTrackingFound()
        {
            foreach (var item in foundLost)
            {
                item.Found();
            }
            SubjectNotify.Instance.AddObserver(this);
            StartAugmentation();
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found  trakingNumber:" + StaticValue.trakingNumber);
        }

        private void OnTrackingLost()
        {
            SubjectNotify.Instance.RemoveObserver(this);
            // Unlike OnTrackingFound, Lost is passed on only when unlocked, keeping components and
            // models in their found state while locked.
            if (!StaticValue.isLock)
            {
                foreach (var item in foundLost)
                {
                    item.Lost();
                }
                StopAugmentation();
            }
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }

        private void StartAugmentation()
        {
            GetNodes();
            showCount++;
            // Only the selected nodes are initialised and played; the handler itself is passed as
            // the owner of the playback.
            foreach (var item in cacheNodes)
            {
                item.Init();
                item.Play(this, null, null);
            }
            var ui = this.gameObject.GetComponent<Assets.ZalroVanLib.Controler.UiDataControl>();
            if (ui != null)
            {
                if (ChEnUi.Ui != null)
                {
                    ChEnUi.Ui.ShowUi(ui);
                }
            }
        }

        private void StopAugmentation()
        {
            // Stops coroutines started on this handler, then puts every model into its lost state,
            // selected or not, so nodes from earlier sightings are cleared too.
            StopAllCoroutines();
            foreach (ModelNode item in models)
            {
                item.Lost();
            }
            if (ChEnUi.Ui != null)
            {
                ChEnUi.Ui.CloseUi();
            }
        }


        public void UpdateObserver(ChEnUi sender, SubjectNotify.INotifyArg arg)
        {
            // Stops the animation audio of every model, not only the selected ones, whenever
            // ChEnUi notifies during tracking.
            foreach (var item in Models)
            {
                if (item.AnimAudioSource != null) item.AnimAudioSource.Stop();
            }
        }
                   
    }
}
