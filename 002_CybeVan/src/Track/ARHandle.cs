/*
 * Drives the AR content attached to one Vuforia image target: it registers for the target's
 * tracking events and gathers ARScene objects, either from its children at Awake or, in
 * asset-bundle mode, from a GameObjectPool or a bundle download. On detection it raises showCount,
 * runs the loadScenes coroutine and broadcasts notices. On loss it closes the active scene and, in
 * asset-bundle mode, hands the scene objects back to the pool. openScene asks sceneSelect for a
 * scene by mode and showCount, and Update mirrors the static TrackResultCache.ImageLock flag by
 * disabling or re-enabling the target.
 */
using UnityEngine;
using System.Collections.Generic;
using Vuforia;
using System.Collections;
using CybeVan.Core;
using CybeVan.Core.Tool;
using CybeVan.Scene;
using System.Linq;
using CybeVan.Attribute;
using Assets.Script.CybeVan.Adapter;

namespace CybeVan.Track
{
    [AddComponentMenu("CybeVan/Track/默认识别卡")]
    public class ARHandle : ARMonoBehaviour, ITrackableEventHandler, IARSceneSelect
    {
        /// <summary>
        /// 场景序列消息
        /// </summary>
        public static readonly int NotifyFlagFindTrackImage = GlobalSubject.MaxMessageFlagId = GlobalSubject.MaxMessageFlagId + 1;
        /// <summary>
        /// Each initializer takes the next id from GlobalSubject.MaxMessageFlagId and writes it
        /// back, so the three flags get consecutive ids in declaration order.
        /// </summary>
        public static readonly int NotifyFlagLostTrackImage = GlobalSubject.MaxMessageFlagId = GlobalSubject.MaxMessageFlagId + 1;
        public static readonly int NotifyFlagReleaseAutoLock = GlobalSubject.MaxMessageFlagId = GlobalSubject.MaxMessageFlagId + 1;

        [SerializeField]
        [Label("是否自动锁定")]
        private bool isAutoLock;

        [Label("是否只锁定自己")]
        [SerializeField]
        private bool isAutoOnlySelf;


        [SerializeField]
        [Label("是否锁定到屏幕中间")]
        private bool isLockScreenCenter;

        [SerializeField]
        [Label("是否在锁定后一直面向摄像机且在屏幕中心")]
        private bool isLockCenterAndForwarCamera = false;




        /// <summary>
        /// 当前子场景对象类
        /// </summary>
        [SerializeField]
        [Label("选择场景模式")]
        protected ARSceneSelectMode mode;

        protected List<ARScene> scenes = new List<ARScene>();

        [Label("是否是AssetBundler加载")]
        [SerializeField]
        private bool isAssetBundleMode;

        protected ARScene activeScenes;

        protected IARSceneSelect sceneSelect;
        


        protected TrackableBehaviour imageTarget;
        /// <summary>
        /// Counts found events; Sequence selection uses it as an index, so the choice advances each
        /// time the target is found again.
        /// </summary>
        protected int showCount;
        /// <summary>
        /// Set for the whole run of loadScenes so that overlapping detections start only one load.
        /// </summary>
        protected bool isLoadingScenes = false;

        /// <summary>
        /// 默认只有子节点的Track
        /// </summary>
        ARScene IARSceneSelect.GetScene(List<ARScene> scenes, ARSceneSelectMode selectMode, int showCount)
        {
            if (scenes == null || scenes.Count == 0)
            {
                return null;
            }
            else
            {
                // Rebinding the parameter to a filtered copy leaves the caller's list untouched;
                // only scenes whose IsCanActive returns true stay eligible.
                scenes = scenes.Where(o => o.IsCanActive()).ToList();
                if (scenes.Count == 0)
                {
                    return null;
                }
                switch (selectMode)
                {
                    case ARSceneSelectMode.Normal:
                        return scenes[0];
                    case ARSceneSelectMode.Random:
                        // Unity's integer Random.Range excludes its upper bound, so the index runs
                        // from 0 to Count-1.
                        return scenes[Random.Range(0, scenes.Count)];
                    case ARSceneSelectMode.Sequence:
                        // Example: with three eligible scenes and showCount 4, index 4 % 3 = 1 is
                        // chosen; because showCount is raised before loading, the first detection
                        // picks index 1.
                        return scenes[showCount % scenes.Count];

                }
                // Any other mode yields null, which makes openScene close the current scene.
                return null;
            }
        }

        public bool SetLockSelf(bool self)
        {
            isAutoOnlySelf = self;
            return isAutoOnlySelf;
        }

        public virtual void FindOtherImageTarget()
        {
            // Skips reselection when this handle is the one TrackResultCache last recorded as
            // found.
            if (SingletionUnity3d<TrackResultCache>.Instance.LastFindImageTarget == this)
            {
                return;
            }
            openScene();
        }

        public virtual void LostOtherImageTarget()
        {
            openScene();
        }

        class ScenesSort : IComparer<ARScene>
        {
            public int Compare(ARScene x, ARScene y)
            {
                // Subtracting x from y sorts descending: a scene needing 2 track images comes
                // before one needing 1.
                return y.NeedTrackImageNumber - x.NeedTrackImageNumber;
            }
        }

        public string TrackImageName
        {
            get { return imageTarget.TrackableName; }
        }

        public virtual void SwapScene(ARScene newScene)
        {
            // Scenes not in this handle's list are ignored; the current scene is closed before the
            // new one opens, even when both are the same object.
            if (scenes.Any(o => o == newScene))
            {
                if (newScene != null)
                {
                    if (activeScenes != null)
                    {
                        activeScenes.Close();
                    }
                    newScene.Open();
                    activeScenes = newScene;
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();
            CybeVanLogger.Log(Application.persistentDataPath);
            imageTarget = GetComponent<ImageTargetAbstractBehaviour>();
            if (null != imageTarget)
                imageTarget.RegisterTrackableEventHandler(this);
            // Runs before scenes are gathered, so a subclass override can supply another
            // IARSceneSelect.
            setSceneSelect();


            if (scenes == null)
                scenes = new List<ARScene>();
            if (!isAssetBundleMode)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    var ts = transform.GetChild(i);
                    var script = ts.GetComponent<ARScene>();
                    if (script == null)
                    {
                        // Every direct child becomes a scene, gaining an ARScene component if it
                        // has none.
                        script = ts.gameObject.AddComponent<ARScene>();
                    }
                    script.Init(this);
                    scenes.Add(script);
                }
            }
        }

        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
        {
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                showCount++;
                // Only one load runs at a time: a second detection while loadScenes is still
                // running starts none; loadScenes clears the flag when it finishes.
                if (!isLoadingScenes) StartCoroutine(loadScenes());
                // The release-autolock notice goes out before the find notice, and both are sent
                // even while an earlier load is still running.
                GlobalSubject.Notify<ARHandle>(this, NotifyFlagReleaseAutoLock, null, new object[0]);
                GlobalSubject.Notify<ARHandle>(this, NotifyFlagFindTrackImage, null, new object[0]);
                CybeVanLogger.LogFormat("TrackableBehavior Find {0}", imageTarget.TrackableName);
            }
            else
            {
                closeScene();
                GlobalSubject.Notify<ARHandle>(this, NotifyFlagLostTrackImage, null, new object[0]);
                CybeVanLogger.LogFormat("TrackableBehavior Lost {0}", imageTarget.TrackableName);
            }
        }

        protected virtual void setSceneSelect()
        {
            sceneSelect = this;
        }

        protected virtual void openScene()
        {
            var handle = sceneSelect.GetScene(scenes, mode, showCount);
            if (handle == null)
            {
                closeScene();
            }
            else
            {
                if (activeScenes != null && activeScenes != handle && activeScenes.IsActive)
                    activeScenes.Close();
                activeScenes = handle;
            }
            if (activeScenes != null && !activeScenes.IsActive)
                activeScenes.Open();
        }
        public void OnApplicationPause(bool pause)
        {
            // Runs on both pause and resume, since the pause value is not checked.
            if (null != imageTarget && imageTarget.enabled)
            {
                closeScene();
            }
        }

        protected virtual void closeScene()
        {
            // While ImageLock keeps the target disabled, nothing is closed, so the locked scene
            // stays open.
            if (imageTarget.enabled)
            {
                if (activeScenes != null)
                {
                    activeScenes.Close();
                    activeScenes = null;
                }
                if (isAssetBundleMode)
                {
                    // The objects are parked in the pool under the target's name and the list is
                    // emptied, so the next loadScenes takes them from the pool instead of
                    // downloading again.
                    SingletionUnity3d<GameObjectPool>.Instance.Set(imageTarget.TrackableName, scenes.Select(o => o.gameObject).ToList());
                    scenes.Clear();
                }
            }
        }

        protected IEnumerator loadScenes()
        {
            isLoadingScenes = true;

            if (isAssetBundleMode)
            {
                System.Action<AssetBundleDownNew.ICallBackBundleNode> callBack = null;
                CybeVanLogger.LogFormat("Asset bundler load mode");
                List<GameObject> @get = new List<GameObject>();
                // Content is fetched only when no scenes are held; otherwise the existing list is
                // reused.
                if (scenes.Count == 0)
                {
                    CybeVanLogger.LogFormat("Asset bundler load" + imageTarget.TrackableName);

                    @get = SingletionUnity3d<GameObjectPool>.Instance.Get(imageTarget.TrackableName);
                    if (@get == null || @get.Count == 0)
                    {
                        CybeVanLogger.LogFormat("load bundle is {0}", imageTarget.TrackableName);
                        // Waits for the download; the callback instantiates every prefab the
                        // bundle node lists, keeping the prefab's name without Unity's "(Clone)"
                        // suffix.
                        yield return StartCoroutine(AssetBundleDownNew.Down(imageTarget.TrackableName, callBack ?? (callBack = node =>
                        {
                            foreach (var prefab in node.Prefabs)
                            {
                                var obj = node.Bundle.LoadAsset<GameObject>(prefab);
                                if (obj != null)
                                {
                                    var gameobj = GameObject.Instantiate(obj);
                                    gameobj.name = obj.name;
                                    @get.Add(gameobj);
                                }
                            }
                        })));
                    }
                    if (@get != null && @get.Count >= 0)
                    {
                        // Tracking is checked again because the pool lookup or download may span
                        // frames; if the target was lost meanwhile, the objects return to the pool
                        // unshown.
                        if (imageTarget.CurrentStatus == TrackableBehaviour.Status.DETECTED ||
                            imageTarget.CurrentStatus == TrackableBehaviour.Status.TRACKED ||
                            imageTarget.CurrentStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
                        {
                            foreach (var item in @get)
                            {
                                item.SetActive(true);
                                // SetParent keeps the world position, so local position and scale
                                // are reset afterwards to put the content at the target's origin.
                                item.transform.SetParent(transform);
                                item.transform.localPosition = Vector3.zero;
                                item.transform.localScale = new Vector3(1, 1, 1);
                                var scene = item.GetComponent<ARScene>();
                                if (scene != null)
                                {
                                    scenes.Add(scene);
                                    scene.Init(this);
                                }
                                CybeVanLogger.Log("ZZZZZZZZZZZZZZZZZZ   show Object");
                            }
                            scenes.Sort(new ScenesSort());
                        }
                        else
                        {
                            CybeVanLogger.Log("ZZZZZZZZZZZZZZZZZZ   hide Object" + imageTarget.TrackableName);
                            SingletionUnity3d<GameObjectPool>.Instance.Set(imageTarget.TrackableName, @get);
                        }
                    }
                }
            }
            // A scene opens only if the target is still tracked after loading; otherwise
            // closeScene runs.
            if (imageTarget.CurrentStatus == TrackableBehaviour.Status.DETECTED ||
                   imageTarget.CurrentStatus == TrackableBehaviour.Status.TRACKED ||
                   imageTarget.CurrentStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                openScene();
                if (isAutoLock)
                {
                    // The static lock makes Update disable this image target on the next frame.
                    TrackResultCache.ImageLock = true;
                }
            }
            else
            {
                closeScene();
            }
            isLoadingScenes = false;
            yield break;

        }
        protected virtual void Update()
        {
            if (TrackResultCache.ImageLock)
            {
                // The enabled check makes the disable and its message happen once per lock rather
                // than every frame.
                if (imageTarget && imageTarget.enabled)
                {
                    imageTarget.enabled = false;
                    SystemMessageHandle.SendMessage("{'what':1036,'data':''}");
                }
            }
            else
            {
                if (imageTarget && !imageTarget.enabled)
                {
                    // The target is re-enabled before closeScene because closeScene does nothing
                    // while the target is disabled.
                    imageTarget.enabled = true;
                    closeScene();
                    SystemMessageHandle.SendMessage("{'what':1037,'data':''}");
                }
            }
        }
    }
}
