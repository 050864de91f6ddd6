/*
 * Runs an image-target augmentation that, once the target is tracked and all four of its corners
 * are on screen, captures a camera frame and puts it on chosen renderers inside a prefab loaded
 * from an asset bundle. Vuforia tracking events reach OnTrackableStateChanged, which shows the
 * target's children and starts loadAugmentation to instantiate the prefab once. On each trackables
 * update, OnTrackablesUpdated projects the target's corners to the screen, tints mPlaneTest and
 * starts StartAutoFocus. After a focus delay, StartAutoFocus captures the image through
 * SetMaterialRender and reveals the prefab. The flags isTracking, isCanCapture, isInScreen and
 * startAutoFocus are shared by these callbacks and coroutines and allow one capture per tracking
 * session; a notification or an AR pause clears m_RegisteredFormat so the frame format is
 * registered again.
 */
using UnityEngine;

using System.Collections;
using System;
using Assets.PriveDorLib.Tool;
namespace Vuforia
{
    public class ColorDTEHandler : MonoBehaviour, ITrackableEventHandler, SubjectNotify.IObserver<MessageHandler>
    {

        /// <summary>
        /// The "first" loop settings are applied when StartAugmentation plays the prefab's
        /// animation and first audio source; the "two" settings are only handed to the
        /// ModelSingleTap component that loadAugmentation adds.
        /// </summary>
        public bool firstAudioLoop = false;
        public bool twoAudioLoop = false;
        public WrapMode firstAnimationLoop = WrapMode.Loop;
        public WrapMode twoAnimationLoop = WrapMode.Once;
        /// <summary>
        /// When needGesture is false, loadAugmentation adds no gesture components, and the scale,
        /// translate, rotate and needUpdownRotate flags are never used.
        /// </summary>
        public bool needGesture = true;
        public bool needScale = true;
        public bool needTranslate = true;
        public bool needRotate = true;

        public bool needUpdownRotate = false; //单指上下滑动是否环绕

        /// <summary>
        /// Optional effect. When it is set, a capture turns it on, shows the prefab after
        /// prefabShowTime seconds and stops emission after effectDismissTime seconds; when it is
        /// null, the prefab is shown at once.
        /// </summary>
        public EllipsoidParticleEmitter effect;
        public float effectDismissTime = 0.8f;
        public float prefabShowTime = 0.35f;

        /// <summary>
        /// Allows only one StartAutoFocus coroutine at a time; it is cleared when one starts and
        /// set again when that coroutine ends or AR pauses.
        /// </summary>
        private bool startAutoFocus = true;
        /// <summary>
        /// Plane whose renderer shows the framing hint, green when all corners are on screen and
        /// red otherwise; its local-to-world matrix also goes into the MVP handed to the render
        /// materials.
        /// </summary>
        public GameObject mPlaneTest;
        /// <summary>
        /// Paths below the instantiated prefab, resolved into mRenders with the same indexes; null
        /// entries and paths not found leave null slots that SetMaterialRender skips.
        /// </summary>
        public string[] mRenderPaths;
        private Image.PIXEL_FORMAT m_PixelFormat = Image.PIXEL_FORMAT.RGB888;

        private TrackableBehaviour mTrackableBehaviour;
        private ImageTargetBehaviour mImageTargetBehaviour;
        /// <summary>
        /// Stays null when StaticValue gives no path for this target; loading in OnTrackingFound
        /// and unloading in OnDestroy are then skipped.
        /// </summary>
        private string augmentationPath;
        private GameObject[] mRenders;

        private GameObject prefab;
        private AudioSource[] musics;
        private Animation animation;

        /// <summary>
        /// Captured once after instantiation and restored on every StartAugmentation, so moves made
        /// by gestures do not carry over to the next showing.
        /// </summary>
        private Vector3 initPosition;
        private Quaternion initRotation;
        private Vector3 initScale;

        private bool isTracking = false;
        /// <summary>
        /// Set to true on tracking loss and to false after a successful capture, so each tracking
        /// session captures at most once.
        /// </summary>
        private bool isCanCapture = true;
        private bool isInScreen = false;
        private bool successed = false;
        /// <summary>
        /// 1024x1024 RGB24 target for camera frames; it is built in Start and again on every AR
        /// resume.
        /// </summary>
        private Texture2D mCameraTexture = null;

        /// <summary>
        /// False means the camera frame format must be (re)registered on the next
        /// OnTrackablesUpdated call.
        /// </summary>
        private bool m_RegisteredFormat = false;
        private static uint steadycountRef = 30;
        private uint steadycount = 0;
        /// <summary>
        /// Fraction of the screen size by which IsInScreen lets a corner lie outside the screen.
        /// </summary>
        private static float ftorlance = 0.1f;
        private uint moduleStat = 0;


        /// <summary>
        /// Only the NotifyColorTHHanlder notification is handled; it forces the frame format to be
        /// registered again on the next trackables update.
        /// </summary>
        public void UpdateObserver(MessageHandler sender, SubjectNotify.INotifyArg arg)
        {
            if (arg.IsNotify<MessageHandler.NotifyColorTHHanlder>())
            {
                Debug.Log("rev message");
                m_RegisteredFormat = false;
            }
        }

        void Awake()
        {
            Debug.Log("Notify is init");
            // Registers in Awake, so UpdateObserver can receive MessageHandler notifications from
            // the shared SubjectNotify instance before Start runs.
            Singletion<SubjectNotify>.Instance.AddObserver<MessageHandler>(this);
        }

        // Use this for initialization
        void Start()
        {
            // The bundle location for this target comes from its GameObject name.
            augmentationPath = StaticValue.getAugmentationPath(gameObject.name);

            // Emission stays off until a capture turns it on.
            if (effect)
                effect.emit = false;

            mImageTargetBehaviour = GetComponent<ImageTargetBehaviour>();
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour)
            {
                // Without this registration, OnTrackableStateChanged is never called and nothing
                // is shown.
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }

            // The first VuforiaBehaviour found drives OnTrackablesUpdated on each tracking update
            // and OnQCARPause on pause and resume; if none exists, no capture ever happens.
            VuforiaBehaviour vuforia = (VuforiaBehaviour)FindObjectOfType(typeof(VuforiaBehaviour));
            if (vuforia)
            {
                vuforia.RegisterTrackablesUpdatedCallback(OnTrackablesUpdated);
                vuforia.RegisterOnPauseCallback(OnQCARPause);
            }
            mCameraTexture = new Texture2D(1024, 1024, TextureFormat.RGB24, false);
         
        }

        // Update is called once per frame
        void Update()
        {
            // While StaticValue.isLock is true, the image target behaviour is disabled and
            // whatever is on screen stays as it is.
            if (StaticValue.isLock)
            {
                if (mImageTargetBehaviour && mImageTargetBehaviour.enabled) {
                    mImageTargetBehaviour.enabled = false;
                }
              
            }
            else
            {
                // When the lock is released, the augmentation is stopped and hidden before the
                // target is re-enabled, so the prefab does not stay visible from the locked state.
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
            if (augmentationPath != null)
            {
                // Uses the same URL that loadAugmentation built, and passes true to unload the
                // loaded objects as well.
                AssetBundleManager.Unload("file://" + Application.persistentDataPath + "/" + StaticValue.packagePath + "/" + augmentationPath, true);
                Debug.Log("unload...." + augmentationPath);
            }
        }



        #region ITrackableEventHandler implementation

        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
        {
            // DETECTED, TRACKED and EXTENDED_TRACKED count as found; any other status counts as
            // lost and re-arms isCanCapture so the next sighting can capture again.
            if (newStatus == TrackableBehaviour.Status.DETECTED  ||newStatus == TrackableBehaviour.Status.TRACKED  ||newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED  )
            {
                ShowObject();
                isTracking = true;
                OnTrackingFound();
            }
            else
            {
                isTracking = false;
                isCanCapture = true;
                OnTrackingLost();
            }
        }
        #endregion

        /// <summary>
        /// Checks isTracking after the wait, so a target lost during the effect does not show its
        /// prefab.
        /// </summary>
        private IEnumerator showPrefab(float waitTime)
        {

            yield return new WaitForSeconds(waitTime);
            if (isTracking)
                StartAugmentation();
        }

        private IEnumerator closeEffect(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);

            effect.emit = false;
        }

        /// <summary>
        /// Starts the load on every sighting, but loadAugmentation does nothing once prefab exists,
        /// so the same instance is reused.
        /// </summary>
        private void OnTrackingFound()
        {
            if (augmentationPath != null)
            {
                StartCoroutine(loadAugmentation("file://" + Application.persistentDataPath + "/" + StaticValue.packagePath + "/" + augmentationPath));
            }

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found  trakingNumber:" + StaticValue.trakingNumber);
        }


        private void OnTrackingLost()
        {
            // While locked, a lost target keeps its prefab playing and visible.
            if (!StaticValue.isLock)
            {
                StopAugmentation();
                HideObject();
            }

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }

        /// <summary>
        /// Uses the bundle cached for url if there is one; otherwise it waits for the download and
        /// asks again. If both fail, prefab stays null and the next sighting tries again.
        /// </summary>
        private IEnumerator loadAugmentation(string url)
        {
            if (prefab == null)
            {
                AssetBundle bundle = AssetBundleManager.getAssetBundle(url);
                if (bundle == null)
                {

                    yield return StartCoroutine(AssetBundleManager.downloadAssetBundle(url));

                    bundle = AssetBundleManager.getAssetBundle(url);
                }

                if (bundle != null)
                {
                    string[] strs = url.Split('/');
                    if (strs.Length > 1)
                    {
                        Debug.Log("prefabs name:" + strs[strs.Length - 1]);
                        AssetBundleRequest request = bundle.LoadAssetAsync(strs[strs.Length - 1], typeof(GameObject));
                        yield return request;
                        prefab = Instantiate(request.asset) as GameObject;
                        // Passing false unloads the bundle but keeps the instance just created.
                        AssetBundleManager.Unload(url, false);
                        if (prefab)
                        {
                            // The instance stays hidden until a capture calls StartAugmentation.
                            prefab.SetActive(false);

                            initPosition = prefab.transform.localPosition;
                            initRotation = prefab.transform.localRotation;
                            initScale = prefab.transform.localScale;

                            musics = prefab.GetComponents<AudioSource>();
                            animation = prefab.GetComponent<Animation>();

                            if (needGesture)
                            {
                                ModelSingleTap AudioScript = prefab.AddComponent<ModelSingleTap>();
                                AudioScript.animationLoop = twoAnimationLoop;
                                AudioScript.audioLoop = twoAudioLoop;
                                FingerEvent finger = prefab.AddComponent<FingerEvent>();
                                finger.needScale = needScale;
                                finger.needTranslate = needTranslate;
                                finger.needRotate = needRotate;
                                finger.allRotate = needUpdownRotate;
                            }

                            // Parenting must come before the render lookup below, which searches
                            // this target's children under the instance's own name; it also makes
                            // the prefab follow the target's pose.
                            prefab.transform.parent = transform;

                            if (mRenderPaths != null)
                            {
                                mRenders = new GameObject[mRenderPaths.Length];
                                for (int index = 0; index < mRenderPaths.Length; index++)
                                {
                                    if (mRenderPaths[index] != null)
                                    {
                                        Transform trans = transform.FindChild(prefab.name + "/" + mRenderPaths[index]);
                                        if (trans)
                                        {
                                            GameObject render = trans.gameObject;
                                            mRenders[index] = render;

                                        }
                                    }
                                }

                            }

                        }
                    }
                }
            }


        }

        /// <summary>
        /// Resets the pose, plays the animation with firstAnimationLoop and starts only the first
        /// audio source, and only if it is not already playing.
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

                if (musics != null && musics.Length > 0 && !musics[0].isPlaying)
                {
                    musics[0].loop = firstAudioLoop;
                    musics[0].Play();
                }
            }
        }

        /// <summary>
        /// Unlike StartAugmentation, this stops every audio source on the prefab, not just the
        /// first.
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
                prefab.SetActive(false);
            }
        }

        private void ShowObject()
        {
            // Passing true also collects components on inactive children.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            foreach (Renderer component in rendererComponents)
            {
                component.enabled = true;
            }
            foreach (Collider component in colliderComponents)
            {
                component.enabled = true;
            }
        }

        /// <summary>
        /// Mirrors ShowObject; it is also called from Update when the lock is released.
        /// </summary>
        public void HideObject()
        {
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            foreach (Renderer component in rendererComponents)
            {
                component.enabled = false;
            }
            foreach (Collider component in colliderComponents)
            {
                component.enabled = false;
            }
        }


        private void EnableContinuousAutoFocus()
        {
            // Falls back to normal focus mode when the device rejects continuous auto-focus.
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
        /// On pause, the frame format is unregistered and the flags are reset so the next update
        /// registers it again. On resume, continuous focus is restored and a fresh camera texture
        /// is built.
        /// </summary>
        private void OnQCARPause(bool bPause)
        {
            if (bPause)
            {
                Debug.Log("``````````AR paused.`````````");
                m_RegisteredFormat = false;
                startAutoFocus = true;
                CameraDevice.Instance.SetFrameFormat(m_PixelFormat, false);
            }
            else
            {
                Debug.Log("``````````AR restart``````````");
                EnableContinuousAutoFocus();
                CameraDevice.Instance.SetFrameFormat(m_PixelFormat, true);

                if (null != mCameraTexture)
                {
                    mCameraTexture = null;
                }
                mCameraTexture = new Texture2D(1024, 1024, TextureFormat.RGB24, false);

            }
        }


        /// <summary>
        /// Registers the frame format by switching it off and then on; the result is only logged,
        /// and the flag is set either way.
        /// </summary>
        public void OnTrackablesUpdated()
        {
            if (!m_RegisteredFormat)
            {
                CameraDevice.Instance.SetFrameFormat(m_PixelFormat, false);
                bool success = CameraDevice.Instance.SetFrameFormat(m_PixelFormat, true);
                m_RegisteredFormat = true;
                Debug.Log("--------- setFrame Format: " + success);
            }
            Vector3 pos = transform.position;

            Vector3 scale = transform.localScale;

            Vector3 un;
            Vector3 un1;
            Vector3 up;
            Vector3 up1;
            // Half the local scale on x and z gives the four target corners; the comment below
            // explains how they are built.
            float sx = scale.x / 2;
            float sy = scale.y / 2;
            un = pos + transform.rotation * new Vector3(-sx, 0, sy);
            un1 = pos + transform.rotation * new Vector3(sx, 0, sy);
            up = pos + transform.rotation * new Vector3(-sx, 0, -sy);
            up1 = pos + transform.rotation * new Vector3(sx, 0, -sy);


            // The corners are built from transform.position and half of localScale, in the
            // target's own x-z plane, so this assumes the target's world size equals its scale.
            // For example, position (0,0,0) and scale (2,1,1) give corners at x ±1 and z ±0.5.
            Vector2 v1 = Camera.main.WorldToScreenPoint(un);
            Vector2 v2 = Camera.main.WorldToScreenPoint(un1);
            Vector2 v3 = Camera.main.WorldToScreenPoint(up);
            Vector2 v4 = Camera.main.WorldToScreenPoint(up1);


            // The framing check runs only while tracking, before this session's capture, and after
            // the prefab has loaded.
            if (isTracking && isCanCapture && prefab != null)
            {
     

                if (IsInScreen(v1) && IsInScreen(v2) && IsInScreen(v3) && IsInScreen(v4))
                {
                    isInScreen = true;//大图片进入屏幕
                    mPlaneTest.GetComponent<Renderer>().enabled = true;
                    mPlaneTest.GetComponent<Renderer>().material.color = new Color(0, 220, 0, 0.3f);


                    // Starts the focus-and-capture coroutine only if none is already running.
                    if (startAutoFocus)
                    {
                        startAutoFocus = false;
                        StartCoroutine(StartAutoFocus());
                    }
                }
                else
                {
                    mPlaneTest.GetComponent<Renderer>().material.color = new Color(220, 0, 0, 0.3f);
                    mPlaneTest.GetComponent<Renderer>().enabled = true;
                    isInScreen = false;
                }

            }

        }


        /// <summary>
        /// Triggers one auto-focus and waits 1.5 s. It then rechecks all three flags, because
        /// tracking or framing may have changed during the wait. Continuous focus is restored and
        /// startAutoFocus re-armed whether or not a capture happened.
        /// </summary>
        private IEnumerator StartAutoFocus()
        {
            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
            yield return new WaitForSeconds(1.5f);

            if (isCanCapture && isTracking && isInScreen)
            {
                CameraDevice cam = CameraDevice.Instance;
                Image image = cam.GetCameraImage(m_PixelFormat);
   

                // A missing image leaves isCanCapture true, so a later in-screen update tries
                // again.
                if (image == null)
                {
                    Debug.Log(m_PixelFormat + " image is not available yet");
                }
                else
                {
                    //image不为空 copy to texture2D
                    SetMaterialRender(image);
            
                    // Marks the session as captured and hides the framing hint.
                    isCanCapture = false;
                    steadycount = 0;
                    mPlaneTest.GetComponent<Renderer>().enabled = false;

                    if (isTracking && prefab != null)
                    {
                        if (effect)
                        {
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
            }
            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
            startAutoFocus = true;
        }


        /// <summary>
        /// Example: with a screen width of 1920 and ftorlance at 0.1, delaX is 192, so x passes
        /// from -192 to 2112; y is checked the same way against the height.
        /// </summary>
        private bool IsInScreen(Vector2 pos)
        {
            float delaX = Screen.width * ftorlance;
            float delaY = Screen.height * ftorlance;
            if (pos.x > -delaX && pos.x < Screen.width + delaX && pos.y > -delaY && pos.y < Screen.height + delaY)
                return true;
            return false;
        }


        /// <summary>
        /// Turns on every renderer under the target, builds an MVP from the main camera and
        /// mPlaneTest, copies the frame into mCameraTexture and passes all of these to each
        /// resolved renderer's material.
        /// </summary>
        private void SetMaterialRender(Image image)
        {
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = true;
            }
            Matrix4x4 _projEngine1 = GL.GetGPUProjectionMatrix(Camera.main.projectionMatrix, false);
            Matrix4x4 _viewEngine1 = Camera.main.worldToCameraMatrix;
            Matrix4x4 _modelEngine1 = mPlaneTest.GetComponent<Renderer>().localToWorldMatrix;
            Matrix4x4 modelViewProjection = _projEngine1 * _viewEngine1 * _modelEngine1;

            // Fits the image to the screen aspect. For example, a 640x480 image gives 0.75; a
            // 1920x1080 screen gives about 1.778. Since 0.75 is not greater than 1.778,
            // renderWidth is about 0.422 and renderHeight is 1.
            float KinectBitmapRatio = (float)image.Height * 1.0f / (float)image.Width;
            float heightRatio = (float)Screen.width * 1.0f / (float)Screen.height;
            float renderWidth;
            float renderHeight;
            if (KinectBitmapRatio > heightRatio)
            {
                renderWidth = 1.0f;
                renderHeight = heightRatio / KinectBitmapRatio;
            }
            else
            {
                renderWidth = KinectBitmapRatio / heightRatio;
                renderHeight = 1.0f;
            }
            image.CopyToTexture(mCameraTexture);
            // Apply uploads the copied pixels, so the materials sample the new frame.
            mCameraTexture.Apply();

            // Each material gets the scale, the MVP and the texture through the named shader
            // properties.
            foreach (GameObject mRender in mRenders)
            {
                if (mRender != null)
                {
                    mRender.GetComponent<Renderer>().material.SetFloat("_xScale", renderWidth);
                    mRender.GetComponent<Renderer>().material.SetFloat("_yScale", renderHeight);
                    mRender.GetComponent<Renderer>().material.SetMatrix("_MATRIX_MVP", modelViewProjection);
                    mRender.GetComponent<Renderer>().material.mainTexture = mCameraTexture;
                }
            }
            Debug.Log(" image not null and copy texture.");
        }
    }
}
