/*
 * Ties an image target's tracking state to a model loaded from an asset bundle, showing it with
 * optional particle and overlay effects while the target is seen and tearing it down when tracking
 * is lost. Vuforia calls OnTrackableStateChanged, which leads to OnTrackingFound or OnTrackingLost
 * and reports each tracking session's length through StaticValue.sendMsg. OnTrackingFound starts
 * the loadAugmentation coroutine, which instantiates the prefab once, adds gesture components and
 * hands off to StartAugmentation. StopAugmentation destroys the prefab and unloads its bundle, so
 * every new detection reloads it. While StaticValue.isLock is set, Update disables tracking and a
 * lost target keeps its model on screen.
 */
using UnityEngine;
using System.Collections;

namespace Vuforia
{
    public class LQDTEHandler : MonoBehaviour, ITrackableEventHandler
    {
        public bool firstAudioLoop = false;//第一个（单击触发）是否循环设置
        public bool twoAudioLoop = false;//第2个音频循环设置
        public bool needUpdownRotate = false;
        public WrapMode firstAnimationLoop = WrapMode.Loop;//第一个动画循环设置
        public WrapMode twoAnimationLoop = WrapMode.Once;//第二个动画循环设置
        public bool needGesture = true;//是否需要pinch（默认缩放+旋转）效果
        public bool needScale = true;//是否需要pinch（默认缩放）效果
        public bool needTranslate = true;//是否需要pinch单指滑动平移+touch前对模型操作+单击切换动画
        public bool needRotate = true;//是否需要pinch（默认旋转）效果
        public EllipsoidParticleEmitter effect;//特效
        public GameObject TeXiao;//第二层特效
        public float effectDismissTime = 0.8f;//特效消失时间
        public float prefabShowTime = 0.35f;//prefab显示时间
        public float scrollSpeedX = 0.5f;//动态贴图x轴移动速度
        public float scrollSpeedY = 0.5f;//动态贴图y轴移动速度
        public string movePlanePath = null;//移动材质的面
        /// <summary>
        /// Filled in Start from components on the same GameObject; may be null if those components
        /// are absent.
        /// </summary>
        private TrackableBehaviour mTrackableBehaviour;
        private ImageTargetBehaviour mImageTargetBehaviour;
        /// <summary>
        /// Bundle-relative path looked up from this GameObject's name; when it is null nothing is
        /// loaded or unloaded.
        /// </summary>
        private string augmentationPath = null;
        private GameObject movePlane;
        private GameObject prefab;
        /// <summary>
        /// The live instance of TeXiao; StartAugmentation destroys the old one before making a new
        /// one, so at most one exists.
        /// </summary>
        private GameObject two;
        /// <summary>
        /// Set while loadAugmentation is fetching the bundle, so a second detection during the load
        /// does not start a second load.
        /// </summary>
        private bool isLoading = false;
        private AudioSource[] musics = null;
        private UnityEngine.Animation animation = null;
        private Vector3 initPosition;//prefab初始位置
        private Quaternion initRotation;//prefab初始旋转
        private Vector3 initScale;//prefab初始缩放
        private bool isTracking = false;//该图像目标是否在被追踪
        /// <summary>
        /// Stays 0 until the first detection, which lets OnTrackableStateChanged skip reporting a
        /// loss that had no matching find.
        /// </summary>
        private float start;//追踪开始时间
        private float end;//追踪结束时间

        void Start()
        {
            // The path is combined with persistentDataPath and StaticValue.packagePath to form the
            // file URL used for loading and unloading.
            augmentationPath = StaticValue.getAugmentationPath(this.gameObject.name);
            // Particles stay off until loadAugmentation turns them on for the reveal.
            if (effect)
                effect.emit = false;
            mImageTargetBehaviour = GetComponent<ImageTargetBehaviour>();
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }

        void Update()
        {
            // While locked, the image target is switched off; on unlock the kept model is removed
            // and hidden before tracking is re-enabled, so the next detection starts from a fresh
            // load.
            if (StaticValue.isLock)
            {
                if (mImageTargetBehaviour && mImageTargetBehaviour.enabled)
                    mImageTargetBehaviour.enabled = false;
            }
            else
            {
                if (mImageTargetBehaviour && !mImageTargetBehaviour.enabled)
                {
                    StopAugmentation();
                    HideObject();
                    mImageTargetBehaviour.enabled = true;
                }
            }
        }

        void OnDestroy()
        {
            // Frees the bundle with its loaded objects if this target had one to load.
            if (augmentationPath != null)
            {
                AssetBundleManager.Unload("file://" + Application.persistentDataPath + "/" + StaticValue.packagePath + "/" + augmentationPath, true);
                Debug.Log("unload...." + augmentationPath);
            }
        }

        #region PUBLIC_METHOD
        /// <summary>
        /// 监听TrackableBehaviour 的状态改变
        /// </summary>
        /// <param name="previousStatus">之前状态</param>
        /// <param name="newStatus">当前状态</param>
        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
        {
            // These three statuses count as found; any other new status, such as NOT_FOUND, is
            // handled as lost.
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                isTracking = true;
                OnTrackingFound();
                // The time is stamped after OnTrackingFound so the session length is measured from
                // this moment.
                start = Time.time;
            }
            else
            {
                isTracking = false;
                OnTrackingLost();
                end = Time.time;
                float seconds = end - start;
                // Skips the report when no detection has happened yet; for example a loss at start
                // = 0 sends nothing, while start = 3.2 and end = 7.7 reports playTime 4.5.
                if (start > 0.000001f)
                {
                    StaticValue.sendMsg(
                        "{'what':100,'data':{'eventId':" + 501 + ",'imageTargetName':'" + mImageTargetBehaviour.ImageTarget.Name + "','playTime':'" + seconds + "'}}");
                }
            }
        }

        IEnumerator showPrefab(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            // The prefab is checked again because StopAugmentation may have destroyed it during
            // the wait.
            if (prefab != null)
                StartAugmentation();
        }

        IEnumerator closeEffect(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            effect.emit = false;
        }
        #endregion //PUBLIC_METHOD
        #region PRIVATE_METHOD

        /// 当图像目标显示的时候执行这个方法
        private void OnTrackingFound()
        {
            ShowObject();
            if (augmentationPath != null)
            {
                // Starts the load on every detection; loadAugmentation itself reuses an already
                // loaded prefab.
                StartCoroutine(loadAugmentation("file://" + Application.persistentDataPath + "/" + StaticValue.packagePath + "/" + augmentationPath));
            }
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found  " + "trakingNumber:" + StaticValue.trakingNumber);
        }

        //当识别目标丢失后执行这个方法
        private void OnTrackingLost()
        {
            // When locked, only the trackable is reported lost; the model, its animation and audio
            // keep running.
            if (!StaticValue.isLock)//如果没有锁定，此时为锁定，则识别框消失，但是模型还在且会继续做动画等
            {
                StopAugmentation();
                HideObject();
                if (two)
                    Destroy(two);
            }
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }

        //加载增强现实
        private IEnumerator loadAugmentation(string url)
        {
            //在AB包的加载增强
            if (prefab == null)
            {
                // Another load is already running; that one will show the prefab if tracking is
                // still on.
                if (isLoading)
                    yield break;
                isLoading = true;
                AssetBundle bundle = AssetBundleManager.getAssetBundle(url);
                if (bundle == null)
                {
                    // The bundle is not cached yet, so it is downloaded first and looked up again.
                    yield return StartCoroutine(AssetBundleManager.downloadAssetBundle(url));
                    bundle = AssetBundleManager.getAssetBundle(url);
                }
                if (bundle != null)
                {
                    // The asset inside the bundle is named by the last segment of the URL, for
                    // example ".../cards/lion" loads the asset "lion".
                    string[] strs = url.Split('/');
                    if (strs.Length > 1)
                    {
                        AssetBundleRequest request = bundle.LoadAssetAsync(strs[strs.Length - 1], typeof(GameObject));
                        yield return request;//加载出来了
                        // Instantiate names the copy with a "(Clone)" suffix, which is why the
                        // movePlane lookup below uses prefab.name instead of the asset name.
                        prefab = Instantiate(request.asset) as GameObject;
                        // Passing false unloads the bundle's compressed data but keeps the
                        // instance just created.
                        AssetBundleManager.Unload(url, false);

                        if (prefab)
                        {
                            // Kept inactive and its local transform recorded so StartAugmentation
                            // can reveal it and restore this pose every time.
                            prefab.SetActive(false);
                            initPosition = prefab.transform.localPosition;
                            initRotation = prefab.transform.localRotation;
                            initScale = prefab.transform.localScale;
                            musics = prefab.GetComponents<AudioSource>();
                            animation = prefab.GetComponent<UnityEngine.Animation>();
                            // Parenting makes the model follow the image target and be hidden with
                            // it by HideObject.
                            prefab.transform.parent = this.transform;
                            if (!string.IsNullOrEmpty(movePlanePath))
                            {
                                Transform trans = this.transform.FindChild(prefab.name + "/" + movePlanePath);
                                if (trans)
                                {
                                    movePlane = trans.gameObject;
                                }
                            }
                            if (needGesture)
                            {
                                // The tap component receives the second animation and audio
                                // settings, while StartAugmentation uses the first ones.
                                LvCardSingleTap cardSingleTap = prefab.AddComponent<LvCardSingleTap>();
                                cardSingleTap.animationLoop = twoAnimationLoop;
                                cardSingleTap.audioLoop = twoAudioLoop;
                                cardSingleTap.movePlane = movePlane;
                                cardSingleTap.scrollSpeedX = scrollSpeedX;
                                cardSingleTap.scrollSpeedY = scrollSpeedY;
                                FingerEvent fingerEvent = prefab.AddComponent<FingerEvent>();
                                fingerEvent.needScale = needScale;
                                fingerEvent.needTranslate = needTranslate;
                                fingerEvent.needRotate = needRotate;
                                fingerEvent.allRotate = needUpdownRotate;
                            }
                        }
                    }
                }
                isLoading = false;
            }
            // Tracking may have been lost while the bundle was loading, in which case the prefab
            // stays hidden.
            if (isTracking && prefab != null)
            {
                if (effect)
                {
                    // With the defaults, particles start now, the model appears after 0.35 s and
                    // particles stop after 0.8 s.
                    effect.emit = true;
                    StartCoroutine(showPrefab(prefabShowTime));
                    StartCoroutine(closeEffect(effectDismissTime));
                }
                else
                {
                    StartAugmentation();
                }
            }
        }
        //开始显示增强现实
        private void StartAugmentation()
        {

            if (TeXiao)
            {
                if (two)
                    Destroy(two);
                // The overlay is spawned at the target's pose and parented to it with unit local
                // scale.
                two = (GameObject)Instantiate(TeXiao, this.transform.position, this.transform.rotation);
                two.transform.parent = this.transform;
                two.transform.localScale = new Vector3(1, 1, 1);
                two.SetActive(true);
            }

            if (prefab != null)
            {
                prefab.SetActive(true);
                // Restores the loaded pose, undoing any move, turn or scale applied to the model
                // since it was loaded.
                prefab.transform.localPosition = initPosition;
                prefab.transform.localRotation = initRotation;
                prefab.transform.localScale = initScale;
                if (animation != null)
                {
                    animation.wrapMode = firstAnimationLoop;
                    animation.Play();
                }
                // Only the first AudioSource is played here, and it is not restarted if already
                // playing.
                if (musics != null && musics.Length > 0 && !musics[0].isPlaying)
                {
                    musics[0].loop = firstAudioLoop;
                    musics[0].Play();
                }
            }
        }
        //停止显示增强现实
        private void StopAugmentation()
        {
            if (prefab != null)
            {
                if (animation != null)
                {
                    animation.Stop();
                }
                if (musics != null)
                {
                    // Every AudioSource on the prefab is stopped, not just the first one.
                    for (int i = 0; i < musics.Length; i++)
                    {
                        musics[i].Stop();
                    }
                }
                prefab.SetActive(false);
                if (movePlane != null)
                {
                    // Removes the TextureOffset component from the moving plane before the prefab
                    // is destroyed.
                    Destroy(movePlane.GetComponent<TextureOffset>());
                }

                // Clearing the field makes the next detection load the prefab again from the
                // bundle.
                Destroy(prefab);
                prefab = null;
                // Unloading with true also frees the loaded assets, and the later calls release
                // unused resources and memory.
                AssetBundleManager.Unload("file://" + Application.persistentDataPath + "/" + StaticValue.packagePath + "/" + augmentationPath, true);
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
        }

        // 显示这个对象
        private void ShowObject()
        {
            // Passing true includes inactive children, so components under objects that are
            // switched off are enabled too.
            Renderer[] rendererComponents =
               GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents =
                GetComponentsInChildren<Collider>(true);
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = true;
            }
            foreach (Collider component in colliderComponents)
            {
                component.enabled = true;
            }
        }

        // 隐藏这个对象
        public void HideObject()
        {
            // Hides and disables collisions on every child, including inactive ones, without
            // deactivating any GameObject.
            Renderer[] rendererComponents =
                GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents =
                GetComponentsInChildren<Collider>(true);
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = false;
            }
            foreach (Collider component in colliderComponents)
            {
                component.enabled = false;
            }
        }
        #endregion //PRIVATE_METHOD
    }
}
