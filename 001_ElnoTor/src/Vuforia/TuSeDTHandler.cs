/*
 * Drives one image target through a found episode: a coroutine shows a guide plane sized to the
 * target, gets the model from a cache or from an asset bundle named after the trackable, then
 * checks each frame whether all four target corners project onto the screen. Once they do, it
 * triggers autofocus, grabs one camera frame, passes it with a projection matrix to the model's
 * listed renderers and reveals the model with optional effect, sound and animation. Tracking loss
 * stops the run and destroys the model unless StaticValue.isLock is set. isCanCapture and
 * runCoroutine limit each episode to one capture and one running coroutine.
 */
using Assets.ZalroVanLib.Controler;
using UnityEngine;
using AssetBundleDown = CybeVan.Core.AssetBundleDownNew;
using Vuforia;
using System.Collections;
using UnityEngine.UI;
using System.Linq;
using Assets.ZalroVanLib;
using Assets.ZalroVanLib.Interface;
using Assets.PriveDorLib.Tool;
using static Assets.PriveDorLib.Tool.SubjectNotify;
using Assets.scripts;

namespace Vuforia
{
    /// <summary>
    /// Observes two notification channels through SubjectNotify: MessageHandler messages reset
    /// frame-format registration, and ChEnUi messages silence the model's audio.
    /// </summary>
    public class TuSeDTHandler : MonoBehaviour, ITrackableEventHandler,IObserver<MessageHandler>,IObserver<ChEnUi>
    {

        /// <summary>
        /// 播放声音是否循环
        /// </summary>
        public bool firstAudioLoop = false;
        /// <summary>
        /// 点击响应区域播放声音是否循环
        /// </summary>
        public bool twoAudioLoop = false;
        /// <summary>
        /// 播放动画是否循环
        /// </summary>
        public WrapMode firstAnimationLoop = WrapMode.Loop;
        /// <summary>
        /// 点击响应区域播放动画是否循环
        /// </summary>
        public WrapMode twoAnimationLoop = WrapMode.Once;
        /// <summary>
        /// 是否添加手势事件
        /// </summary>
        public bool needGesture = true;
        /// <summary>
        /// 手势事件中是否有 Scale（缩放）功能
        /// </summary>
        public bool needScale = true;
        /// <summary>
        /// 手势事件中是否有 Translate（移动）功能
        /// </summary>
        public bool needTranslate = true;
        /// <summary>
        /// 手势事件中是否有 Rotate（旋转）功能
        /// </summary>
        public bool needRotate = true;
        /// <summary>
        /// 支持上下湘北移动旋转
        /// </summary>
        public bool needUpdownRotate;
        /// <summary>
        /// 图片目标识别成功后，特效显示多长时间
        /// </summary>
        public float effectDismissTime = 0.8f;
        /// <summary>
        /// prefab的显示时间  通常小于特效显示时间（单位是秒）
        /// </summary>
        public float prefabShowTime = 0.35f;
        /// <summary>
        /// 识别成功 特效
        /// </summary>
        public GameObject TeXiao;
        /// <summary>
        /// 识别成功时的特效
        /// </summary>
        public EllipsoidParticleEmitter effect;
        /// <summary>
        /// 设定方向平面
        /// </summary>
        public GameObject mPlaneTest ;

        // Here we save a reference to the Image Target AR behaviour, in our case
        //it could ImageTarget or MultiTarget
        private TrackableBehaviour mTrackableBehaviour;
        /// <summary>
        /// 图片目标识别
        /// </summary>
        private ImageTargetBehaviour mImageTargetBehaviour;
        /// <summary>
        /// 模型
        /// </summary>
        private GameObject prefab;
        /// <summary>
        /// 模型背景声音
        /// </summary>
        private AudioSource[] musics;
        /// <summary>
        /// 模型动画
        /// </summary>
        private Animation animation;
        /// <summary>
        /// prefab初始位置
        /// </summary>
        private Vector3 initPosition;
        /// <summary>
        /// prefab初始角度
        /// </summary>
        private Quaternion initRotation;
        /// <summary>
        /// prefab初始scale
        /// </summary>
        private Vector3 initScale;
        /// <summary>
        /// 是否识别到物体
        /// </summary>
        private bool isTracking = false;
        /// <summary>
        /// 是否可以裁剪图片
        /// </summary>
        private bool isCanCapture = true;
        /// <summary>
        /// Set by the corner check in TrackableFoundRund and re-read by StartAutoFocus after its
        /// one-second wait, so a target that left the screen in the meantime is not captured.
        /// </summary>
        private bool isInScreen = false;
        private bool successed = false;
        /// <summary>
        /// Copy of TeXiao created by StartAugmentation as a child of the target and destroyed by
        /// StopAugmentation.
        /// </summary>
        private GameObject two;
        /// <summary>
        /// Renderers that receive the captured frame; replaced on each model load by a new array
        /// copied from the prefab's TuSeSetting.mRenders.
        /// </summary>
        public GameObject[] mRenders;
        /// <summary>
        /// Destination for the captured camera frame, shared by every material in mRenders;
        /// replaced with a new texture on resume from pause.
        /// </summary>
        private Texture2D mCameraTexture =null;
        /// <summary>
        /// True once the pixel format is registered with the camera; cleared by pause and by the
        /// MessageHandler notification so the next TrackableFoundRund registers it again.
        /// </summary>
        private bool m_RegisteredFormat = false;
        private bool startAutoFocus = true;
        private uint steadycount = 0;
        private static uint steadycountRef = 30;
        //允许摄像头与主点误差
        private static float ftorlance = 0.1f;
        //裁剪的像素格式
        private Image.PIXEL_FORMAT m_PixelFormat = Image.PIXEL_FORMAT.RGB888;

        private uint moduleStat = 0;
        private Image TopText;
        /// <summary>
        /// Prompt shown while all target corners are on screen; an empty value shows nothing.
        /// </summary>
        [SerializeField]
        string readyText;
        /// <summary>
        /// Prompt shown while any corner is off screen; an empty value shows nothing.
        /// </summary>
        [SerializeField]
        string facousText;

        [SerializeField]
        AudioClip backGroundAudio;

        /// <summary>
        /// Applied to backAudioSource once, in Start.
        /// </summary>
        [SerializeField]
        float backAudioSourceVolume = 0.5f;
        AudioSource backAudioSource;

        /// <summary>
        /// Looked up from the GameObject name in Start; a null result is only logged.
        /// </summary>
        string augmentationPath;
        #region METHOD

        /// <summary>
        /// Reacts only to the NotifyColorTHHanlder kind of message; clearing m_RegisteredFormat
        /// makes the next TrackableFoundRund call SetFrameFormat again.
        /// </summary>
        public void UpdateObserver(MessageHandler sender, INotifyArg arg)
        {
            if (arg.IsNotify<MessageHandler.NotifyColorTHHanlder>())
            {
                m_RegisteredFormat = false;
            }
        }

        private void Awake()
        {
            // Registers this handler for both message types, so the singleton calls both
            // UpdateObserver overloads.
            Singletion<SubjectNotify>.Instance.AddObserver<MessageHandler>(this);
            Singletion<SubjectNotify>.Instance.AddObserver<ChEnUi>(this);
        }

        /// <summary>
        /// Reads the live status of the image target, unlike isTracking, which changes only when
        /// OnTrackableStateChanged fires; DETECTED, TRACKED and EXTENDED_TRACKED all count as
        /// tracking.
        /// </summary>
        public bool IsTracking
        {
            get{
                return mImageTargetBehaviour.CurrentStatus == TrackableBehaviour.Status.EXTENDED_TRACKED ||
                    mImageTargetBehaviour.CurrentStatus == TrackableBehaviour.Status.TRACKED ||
                    mImageTargetBehaviour.CurrentStatus == TrackableBehaviour.Status.DETECTED;
            }
        }

        void Start()
        {

            // The asset path is keyed by the GameObject name; when it is null the error is logged
            // and Start carries on.
            augmentationPath = StaticValue.getAugmentationPath(gameObject.name.ToString());
            if (augmentationPath == null)
            {
                Debug.LogError("ZZZZZZZZZZZZZZZZZZZZZZZZZ Load path is null, you ImageTarget name is error... \n the codeing can't continue");
            }

            mImageTargetBehaviour = GetComponent<ImageTargetBehaviour>();
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            // Registering makes Vuforia call OnTrackableStateChanged for this target.
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
            VuforiaBehaviour vb = (VuforiaBehaviour)FindObjectOfType(typeof(VuforiaBehaviour));
            if (vb)
            {
                // OnQCARPause resets or restores camera settings when the AR session pauses and
                // resumes.
                vb.RegisterOnPauseCallback(OnQCARPause);
            }
            // The frame texture is allocated here and reused for every capture until a resume
            // replaces it.
            mCameraTexture = new Texture2D(1024, 1024, TextureFormat.RGB24, false);
            backAudioSource = GetComponent<AudioSource>();
            // An existing AudioSource on this object is reused; otherwise one is added for the
            // background clip.
            if (backAudioSource == null)
            {
                backAudioSource = gameObject.AddComponent<AudioSource>();
            }
            backAudioSource.volume = backAudioSourceVolume;
        }

        /// <summary>
        /// Prepares a freshly instantiated model: hides it until StartAugmentation, records its
        /// local pose as the reset pose, silences its audio sources and, when needGesture is set,
        /// attaches tap and finger components configured from this handler's flags.
        /// </summary>
        private void init()
        {

            prefab.SetActive(false);
            if (prefab)
            {
                initPosition = prefab.transform.localPosition;
                initRotation = prefab.transform.localRotation;
                initScale = prefab.transform.localScale;
                // GetComponents returns an empty array when there are none, so the loop then does
                // not run.
                musics = prefab.GetComponents<AudioSource>();
                if (musics != null)
                {
                    for (int i = 0; i < musics.Length; i++)
                    {
                        musics[i].Stop();
                    }
                }

                animation = prefab.GetComponent<Animation>();

                if (needGesture)
                {
                    // Tap playback uses the second-stage loop settings, separate from
                    // firstAnimationLoop and firstAudioLoop used by StartAugmentation.
                    ModelSingleTap mst = prefab.AddComponent<ModelSingleTap>();
                    mst.animationLoop = twoAnimationLoop;
                    mst.audioLoop = twoAudioLoop;
                    FingerEvent mFingerEvent = prefab.AddComponent<FingerEvent>();
                    mFingerEvent.needScale = needScale;
                    mFingerEvent.needTranslate = needTranslate;
                    mFingerEvent.needRotate = needRotate;
                    mFingerEvent.allRotate = needUpdownRotate;
                }
            }
            // Emission stays off until OnTrackingFound starts it.
            if (effect)
            {
                effect.emit = false;
            }
        }

        /// <summary>
        /// Polled each frame: while StaticValue.isLock is set the image target behaviour is
        /// disabled; once the lock clears, the model is stopped and hidden and the behaviour
        /// enabled again, so recognition starts over.
        /// </summary>
        void Update()
        {
            if (StaticValue.isLock)
            {
                if (mImageTargetBehaviour&&mImageTargetBehaviour.enabled)
                {
                    mImageTargetBehaviour.enabled = false;
                }
            }
            else
            {
                if (mImageTargetBehaviour && !mImageTargetBehaviour.enabled)
                {
                    StopAugmentation();
                    mImageTargetBehaviour.enabled = true;
                }
            }
        }


        /// <summary>
        /// Found states start TrackableFoundRund unless one is already running, so moving from
        /// DETECTED to TRACKED does not start a second one; any other state re-arms capture through
        /// isCanCapture and tears down through OnTrackingLost.
        /// </summary>
        public void OnTrackableStateChanged(
                                        TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus)
        {
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                if (runCoroutine == null)
                {
                    runCoroutine = StartCoroutine(TrackableFoundRund());
                }
                isTracking = true;
            }
            else
            {
                isTracking = false;
                isCanCapture = true;
                OnTrackingLost();
            }
        }

        /// <summary>
        /// Handle of the running TrackableFoundRund; null means none is running, and both the end
        /// of the coroutine and OnTrackingLost reset it.
        /// </summary>
        private Coroutine runCoroutine;
        /// <summary>
        /// 写在Image target的rund方法里面的一个协同程序
        /// </summary>
        /// <returns></returns>
        private IEnumerator TrackableFoundRund()
        {
            // Turning the format off and then on registers it so GetCameraImage can deliver frames
            // in m_PixelFormat; the flag is set even when registration returns false.
            if (!m_RegisteredFormat)
            {
                CameraDevice.Instance.SetFrameFormat(m_PixelFormat, false);
                bool success = CameraDevice.Instance.SetFrameFormat(m_PixelFormat, true);
                m_RegisteredFormat = true;
                Debug.Log("--------- setFrame Format: " + success);
            }
            // The guide plane is parented to the target and scaled to its aspect; for a target
            // size of (200, 100) the local scale becomes (1, 0.5, 1).
            mPlaneTest.gameObject.SetActive(true);

            mPlaneTest.transform.SetParent(transform);
            Vector2 sc = mImageTargetBehaviour.GetSize();
            mPlaneTest.transform.localScale = new Vector3(1f, sc.y / sc.x, 1f);
            mPlaneTest.transform.localPosition = Vector3.zero;

            // An instance not destroyed by OnTrackingLost is reused as is; otherwise one is
            // created from the cached template or from the downloaded bundle.
            if (prefab == null)
            {
                // The cache holds the uninstantiated template under the trackable name, so later
                // episodes skip the download.
                GameObject pbb = GameObjectCachePool.Get(mImageTargetBehaviour.TrackableName);
                if (pbb == null)
                {
                    // Load Assets
                    yield return StartCoroutine(AssetBundleDown.Down(mImageTargetBehaviour.TrackableName,
                        node =>
                        {
                            {
                                // This lookup result is overwritten by the branch below, which
                                // picks from the bundle: the asset named first in node.Prefabs, or
                                // the first GameObject in the bundle when that list is empty.
                                pbb = GameObjectCachePool.Get(mImageTargetBehaviour.TrackableName);
                                if (!node.Prefabs.Any())
                                {
                                    pbb = node.Bundle.LoadAllAssets<GameObject>().First();
                                }
                                else
                                {
                                    pbb = node.Bundle.LoadAsset<GameObject>(node.Prefabs.First());
                                }
                                // The template's own local pose becomes the reset pose, applied to
                                // the instance now and by every StartAugmentation.
                                initPosition = pbb.transform.localPosition;
                                initRotation = pbb.transform.localRotation;
                                initScale = pbb.transform.localScale;
                                Debug.Log(initPosition);
                                Debug.Log(initScale);
                                prefab = Instantiate(pbb);
                                prefab.transform.SetParent(transform);
                                prefab.transform.localPosition = initPosition;
                                prefab.transform.localScale = initScale;
                                prefab.transform.localRotation = initRotation;
                                // The prefab must carry a TuSeSetting; its list is copied into a
                                // new array owned by this handler.
                                GameObject[] objs= prefab.GetComponent<TuSeSetting>().mRenders;

                                Debug.Log("ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ get objs " + objs.Length);
                                mRenders = new GameObject[objs.Length];
                                objs.CopyTo(mRenders, 0);

                                // The template is cached after instantiation, and init() runs last
                                // so it records the pose of the parented instance.
                                GameObjectCachePool.Set(mImageTargetBehaviour.TrackableName, pbb);
                                init();
                            }
                        }));
                }
                else
                {
                    // Uses initPosition, initRotation and initScale as left by an earlier load
                    // rather than reading them from the cached template.
                    prefab = Instantiate(pbb);
                    prefab.transform.SetParent(transform);
                    prefab.transform.localPosition = initPosition;
                    prefab.transform.localScale = initScale;
                    prefab.transform.localRotation = initRotation;
                    GameObject[] objs= prefab.GetComponent<TuSeSetting>().mRenders;

                    Debug.Log("ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ get objs " + objs.Length);
                    mRenders = new GameObject[objs.Length];
                    objs.CopyTo(mRenders, 0);
                    GameObjectCachePool.Set(mImageTargetBehaviour.TrackableName, pbb);
                    init();
                }
            }
            
            // Runs once per frame until tracking is lost or a capture succeeds; a capture ends the
            // loop because StartAutoFocus clears isCanCapture.
            while (IsTracking && isCanCapture)
            {
                //check in screen
                Vector3 planePos = transform.position;
                Vector3 parentscal = transform.localScale;
                // Corners are taken from the target's world position plus or minus half its local
                // scale along the target's own x and z axes, then projected to screen space.
                float widscale = parentscal.x / 2;
                float heightscale = parentscal.z / 2;
                Vector3 rightOffset = transform.right * widscale;
                Vector3 upOffset = transform.forward * heightscale;
                Vector3 toplef = planePos - rightOffset + upOffset;
                Vector3 topright = planePos + rightOffset + upOffset;
                Vector3 bottomleft = planePos - rightOffset - upOffset;
                Vector3 bottomright = planePos + rightOffset - upOffset;
                // Assigning to Vector2 keeps only the screen x and y of each projected corner.
                Vector2 toplefTrans = Camera.main.WorldToScreenPoint(toplef);
                Vector2 toprightTrans = Camera.main.WorldToScreenPoint(topright);
                Vector2 bottomleftTrans = Camera.main.WorldToScreenPoint(bottomleft);
                Vector2 bottomrightTrans = Camera.main.WorldToScreenPoint(bottomright);
                // All four corners must fall inside the screen widened by the ftorlance margin;
                // the plane turns green, the ready prompt shows, and the loop waits for a
                // focus-and-capture attempt lasting at least a second.
                if (IsInScreen(toplefTrans) && IsInScreen(toprightTrans) &&
                    IsInScreen(bottomleftTrans) && IsInScreen(bottomrightTrans))
                {
                    isInScreen = true;
                    mPlaneTest.GetComponent<Renderer>().enabled = true;
                    mPlaneTest.GetComponent<Renderer>().material.color = new Color(0, 220, 0, .3f);
                    if (!string.IsNullOrEmpty(readyText) && ColorTh_Ui.Ui != null)
                    {
                        ColorTh_Ui.Ui.ShowUi(readyText);
                    }
                        yield return StartCoroutine(StartAutoFocus());
                }
                else
                {
                    // Any corner off screen turns the plane red and shows the focus prompt; the
                    // check repeats next frame.
                    mPlaneTest.GetComponent<Renderer>().material.color = new Color(220, 0, 0, .3f);
                    mPlaneTest.GetComponent<Renderer>().enabled = true;
                    if (!string.IsNullOrEmpty(facousText) && ColorTh_Ui.Ui != null)
                    {
                        ColorTh_Ui.Ui.ShowUi(facousText);
                    }
                    isInScreen = false;
                }
            // Yielding a plain value resumes the coroutine on the next frame.
            yield return 1;
            }
            // Clearing the handle lets the next found event start a new run; the guide plane is
            // hidden and detached from the target.
            runCoroutine = null;
            mPlaneTest.gameObject.SetActive(false);
            mPlaneTest.transform.SetParent(null);
        }

        /// <summary>
        /// With an effect, the particle burst starts at once, the model appears after
        /// prefabShowTime and the burst stops after effectDismissTime, both timed from the same
        /// moment; with the defaults of 0.35 and 0.8 seconds the model appears while the burst
        /// still runs. Without an effect the model appears at once.
        /// </summary>
        private void OnTrackingFound()
        {
            if (effect)
            {
                //特效
                effect.emit = true;
                //模型
                StartCoroutine(showPrefab(prefabShowTime));

                StartCoroutine(closeEffect(effectDismissTime));
            }
            else
            {
                StartAugmentation();
            }
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found  trakingNumber:" + StaticValue.trakingNumber);
        }

        /// <summary>
        /// While StaticValue.isLock is set the loss is only logged and the model stays; otherwise
        /// the run is stopped, the model destroyed so the next episode creates it again, and the
        /// guide plane hidden.
        /// </summary>
        private void OnTrackingLost()
        {
            if (!StaticValue.isLock)
            {
                if (runCoroutine != null)
                {
                    StopCoroutine(runCoroutine);
                    runCoroutine = null;
                }

                StopAugmentation();
                if (prefab != null)
                {
                    Destroy(prefab);
                    prefab = null;
                }
                mPlaneTest.gameObject.SetActive(false);
                mPlaneTest.transform.SetParent(null);
                Debug.Log("Lost ................");
            }
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }

        /// <summary>
        /// Delays StartAugmentation so the model appears partway through the effect.
        /// </summary>
        private IEnumerator showPrefab(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            StartAugmentation();
        }

        /// <summary>
        /// Ends the particle burst started by OnTrackingFound.
        /// </summary>
        private IEnumerator closeEffect(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
                effect.emit = false;
        }

        /// <summary>
        /// Does nothing without a model. Each call resets the model to its recorded pose, undoing
        /// earlier gestures, plays the animation with firstAnimationLoop, starts the first audio
        /// source only if it is not already playing, and restarts the background clip.
        /// </summary>
        private void StartAugmentation()
        {
            if (prefab != null)
            {
                prefab.SetActive(true);
                prefab.transform.localPosition = initPosition;
                prefab.transform.localRotation = initRotation;
                prefab.transform.localScale = initScale;
                if (animation != null)
                {
                    animation.wrapMode = firstAnimationLoop;
                    animation.Play();
                }
                if (musics != null && musics.Length > 0)
                {
                    if (!musics[0].isPlaying)
                    {
                        musics[0].loop = firstAudioLoop;
                        musics[0].Play();
                    }
                }

                if(backAudioSource != null && backGroundAudio != null)
                {
                    backAudioSource.clip = backGroundAudio;
                    backAudioSource.Play();
                }

                // The effect copy is placed at the target's pose with unit local scale.
                if (TeXiao)
                {
                    two = (GameObject)Instantiate(TeXiao, transform.position, transform.rotation);
                    two.transform.parent = transform;
                    two.transform.localScale = new Vector3(1, 1, 1);
                    two.SetActive(true);
                }
                // The first MonoBehaviour on this object implementing IZyWJm, if any, is handed to
                // the ChEnUi panel.
                var module = GetComponents<MonoBehaviour>().OfType<IZyWJm>().FirstOrDefault();
                if (module != null && ChEnUi.Ui != null)
                {
                    ChEnUi.Ui.ShowUi(module);
                }
            }
        }


        /// <summary>
        /// Stops the model's animation and all its audio sources, hides the model and destroys the
        /// effect copy; the two UI panels are closed even when there is no model.
        /// </summary>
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
                    for (int i = 0; i < musics.Length; i++)
                    {
                        musics[i].Stop();
                    }
                }

                if(backAudioSource != null)
                {
                    backAudioSource.Stop();
                }
                prefab.SetActive(false);
                if (two)
                {
                    Destroy(two);
                }
            }
            if (ChEnUi.Ui != null)
            {
                ChEnUi.Ui.CloseUi();
            }

            if (ColorTh_Ui.Ui != null)
            {
                ColorTh_Ui.Ui.Close();
            }
        }

        /// <summary>
        /// SetFocusMode returns false when the mode is not supported, and normal focus is then used
        /// instead.
        /// </summary>
        void EnableContinuousAutoFocus()
        {
            // 联系官方连续对焦功能非常好用
            if (CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO))
                {
                Debug.Log("Set camera continuous successfully.");
            }
            else
            {
                CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
            }
        }

        /// <summary>
        /// Pausing unregisters the frame format and clears the flag so the next TrackableFoundRund
        /// registers it again; resuming restores continuous focus and replaces the frame texture
        /// with a new 1024 by 1024 one.
        /// </summary>
        private void OnQCARPause(bool bPause)
        {
            if (bPause)
            {
                Debug.Log("``````````AR paused.`````````");
                m_RegisteredFormat = false;
                CameraDevice.Instance.SetFrameFormat(m_PixelFormat, false);
            }
            else
            {
                Debug.Log("``````````AR restart``````````");
                EnableContinuousAutoFocus();
                if (null != mCameraTexture)
                {
                    mCameraTexture = null;
                }
                mCameraTexture = new Texture2D(1024, 1024, TextureFormat.RGB24, false);
            }
        }

        /// <summary>
        /// Called from the corner loop: triggers a single autofocus, waits one second for it to
        /// settle, then re-checks the three flags because tracking or framing may have changed
        /// during the wait; continuous focus is restored whether or not a frame was captured.
        /// </summary>
        private IEnumerator StartAutoFocus()
        {
            //自动对焦
            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
            yield return new WaitForSeconds(1f);
            //拍照识别
            if (isCanCapture && this.isTracking && this.isInScreen)
            {
                CameraDevice cam = CameraDevice.Instance;
                // Null until a frame in the registered format is available; nothing is captured
                // then, and the loop tries again.
                Image image = cam.GetCameraImage(m_PixelFormat);
                if (image == null)
                {
                    Debug.Log(m_PixelFormat + " image is not available yet");
                }
                else
                {
                    // The frame is applied before OnTrackingFound, so the model shows the captured
                    // image as soon as it is revealed.
                    SetMaterialRender(image);

                    
                    isCanCapture = false;
                    steadycount = 0;
                    mPlaneTest.GetComponent<Renderer>().enabled = false;
                    if (ColorTh_Ui.Ui != null)
                    {
                        ColorTh_Ui.Ui.Close();
                    }

                    OnTrackingFound();
                }
            }
            //结束自动调教
            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
            startAutoFocus = true;
        }

        /// <summary>
        /// Accepts points up to ftorlance of the screen size beyond each edge: on a 1080 by 1920
        /// screen, x must lie in (-108, 1188) and y in (-192, 2112).
        /// </summary>
        private bool IsInScreen(Vector2 pos)
        {
            float fixwidth = Screen.width * ftorlance;
            float fixheight = Screen.height * ftorlance;
            if (pos.x > -fixwidth && pos.x < (Screen.width + fixwidth)
                && pos.y > -fixheight && pos.y < (Screen.height + fixheight))
            {
                return true;
            }
            return false;
        }

        // 显示效果================================================
        private void SetMaterialRender(Image image)
        {
            // Passing true includes renderers on inactive children; the guide plane's renderer is
            // among them, and the caller switches it off again afterwards.
            Renderer[] renders = GetComponentsInChildren<Renderer>(true);
            foreach (Renderer ren in renders)
            {
                ren.enabled = true;
            }
            //生成texture

            Matrix4x4 glProj = GL.GetGPUProjectionMatrix(Camera.main.projectionMatrix, false);
            Matrix4x4 camera = Camera.main.worldToCameraMatrix;
            Matrix4x4 mPlaneworld = mPlaneTest.GetComponent<Renderer>().localToWorldMatrix;
            // Combines GPU projection, view and the guide plane's local-to-world transform into
            // one plane-to-clip-space matrix, passed to every listed material as _MATRIX_MVP.
            Matrix4x4 mvp = glProj * camera * mPlaneworld;
            // Compares the image's height-to-width ratio with the screen's width-to-height ratio:
            // a 640 by 480 image gives 0.75 and a 1080 by 1920 screen 0.5625, so the first branch
            // sets _xScale 1 and _yScale 0.75; on a 1920 by 1080 screen (1.778) the second branch
            // gives _xScale about 0.42 and _yScale 1.
            float cameraImageRatio = image.Height * 1.0f / image.Width;
            float cameraScreenRatio = Screen.width * 1.0f / Screen.height;
            float _xScale, _yScale;
            if (cameraImageRatio > cameraScreenRatio)
            {
                ///< cameraImage更宽，需设置scale.x 压窄显示区域
                _xScale = 1.0f;
                _yScale = cameraScreenRatio / cameraImageRatio;
            }
            else
            {
                ///< cameraImage更高，需设置scale.y压低显示区域
                _xScale = cameraImageRatio / cameraScreenRatio;
                _yScale = 1.0f;
            }

            // Apply uploads the copied pixels to the GPU before any material samples the texture.
            image.CopyToTexture(mCameraTexture);
            mCameraTexture.Apply();

            byte[] tmpData = mCameraTexture.GetRawTextureData();
            Debug.Log(" tmpdata 100 is " + tmpData[100] +" 200 is "+ tmpData[200]);
            // Every listed object needs a Renderer; all share mCameraTexture, so a later capture
            // replaces the image on all of them.
            foreach (GameObject render in mRenders)
            {
                //开始设置内容
                render.GetComponent<Renderer>().material.SetFloat("_xScale", _xScale);
                render.GetComponent<Renderer>().material.SetFloat("_yScale", _yScale);
                render.GetComponent<Renderer>().material.SetMatrix("_MATRIX_MVP", mvp);
                render.GetComponent<Renderer>().material.mainTexture = mCameraTexture;
            }
            Debug.Log(" image not null and copy texture.");
        }
        #endregion

        /// <summary>
        /// 图片识别球停止音乐
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        public void UpdateObserver(ChEnUi sender, INotifyArg arg)
        {
            // Stops every model audio source on any ChEnUi notification, whatever the argument;
            // the background source keeps playing.
            if (musics != null)
            {
                for (int i = 0; i < musics.Length; i++)
                {
                    if (musics[i] != null)
                    {
                        musics[i].Stop();
                    }
                }
            }
        }
    }
}
