/*
 * Drives an augmented-reality image target: when the target is tracked and all four of its
 * projected corners sit on screen, it takes a camera frame, uses that frame as the texture of the
 * listed renderers, and then shows a child model with animation, sound, particles and UI. Tracking
 * events arrive through OnTrackableStateChanged, and per-frame checks run in OnTrackablesUpdated.
 * StartAutoFocus performs the capture and hands off to OnTrackingFound, which leads to
 * StartAugmentation; loss of the target, or the lock being released in Update, leads to
 * StopAugmentation and HideObject. The isTracking, isCanCapture, isInScreen and startAutoFocus
 * flags are shared across these callbacks and coroutines, and they keep one capture per sighting.
 * Notifications from SubjectNotify can force the camera frame format to be registered again, or
 * stop the model's audio.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using static Assets.PriveDorLib.Tool.SubjectNotify;
using Assets.PriveDorLib.Tool;
using Assets.ZalroVanLib.Controler;
using Assets.ZalroVanLib.Interface;
namespace Vuforia {
    public class TuSeTEHandler : MonoBehaviour, ITrackableEventHandler, IObserver<MessageHandler>, IObserver<ChEnUi>, IObserverBase {



        #region PUBLIC_MEMBER_VARIABLES
        /// <summary>
        /// Loop flag applied only to the model's first AudioSource when augmentation starts.
        /// </summary>
        public bool firstAudioLoop;
        /// <summary>
        /// Passed to the ModelSingleTap component that Start adds when gestures are enabled.
        /// </summary>
        public bool twoAudioLoop;
        public bool needUpdownRotate;//轴线
        #endregion // PUBLIC_MEMBER_VARIABLES

        #region PUBLIC_MEMBER_VARIABLES
        /// <summary>
        /// Wrap mode used for the model animation when augmentation starts; twoAnimationLoop goes
        /// to ModelSingleTap instead.
        /// </summary>
        public WrapMode firstAnimationLoop = WrapMode.Loop;
        public WrapMode twoAnimationLoop = WrapMode.Once;
        public bool needGesture = true;
        public bool needScale = true;
        public bool needTranslate = true;
        public bool needRotate = true;
        /// <summary>
        /// Seconds before particle emission stops; with the defaults, the model appears at 0.35 s
        /// while particles keep emitting until 0.8 s.
        /// </summary>
        public float effectDismissTime = 0.8f;
        public float prefabShowTime = 0.35f;
        public EllipsoidParticleEmitter effect;
        public GameObject TeXiao;
        #endregion // PUBLIC_MEMBER_VARIABLES



        #region PRIVATE_MEMBER_VARIABLES

        private TrackableBehaviour mTrackableBehaviour;
        private ImageTargetBehaviour mImageTargetBehaviour;
       
        private GameObject prefab = null;
        private AudioSource[] musics;
        private Animation animation;
        private Vector3 initPosition;
        private Quaternion initRotation;
        private Vector3 initScale;
        private bool isTracking;
        private bool isCanCapture = true;
        private bool isInScreen = false;
        private bool successed = false;
        GameObject two;
        float start = 0.0f;
        float end = 0.0f;
        private static uint steadycountRef = 30;
        /// <summary>
        /// Used by IsInScreen to widen the accepted area by this fraction of the screen width and
        /// height on every side.
        /// </summary>
        private static float ftorlance = 0.1f;  // 10% offscreen is torlance
        private uint steadycount;
        uint moduleStat;

        private Image TopText;

        [SerializeField]
        private string readyText;
        [SerializeField]
        private string facousText;
        // 增加背景音乐
        [SerializeField]
        private AudioClip backGroundAudio;
        [SerializeField]
        private float backAudioSourceVolume = 0.5f;
        private AudioSource backAudioSource;
        /// <summary>
        /// Delayed start of the model: if tracking was lost during the wait, nothing is shown.
        /// </summary>
        IEnumerator showPrefab(float waitTime) {      
            yield return new WaitForSeconds(waitTime);
            if (isTracking)
                StartAugmentation();
        }
        /// <summary>
        /// Turns particle emission off after the given delay.
        /// </summary>
        IEnumerator closeEffect(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);                              
            effect.emit = false;
        }
        #endregion // PRIVATE_MEMBER_VARIABLES



        #region UNTIY_MONOBEHAVIOUR_METHODS

        /// <summary>
        /// Subscribes to both notification types on the shared SubjectNotify singleton, so the
        /// UpdateObserver overloads below receive them.
        /// </summary>
        private void Awake() {
            Singletion<SubjectNotify>.Instance.AddObserver<MessageHandler>(this);
            Singletion<SubjectNotify>.Instance.AddObserver<ChEnUi>(this);      
        }

        /// <summary>
        /// Treats the first child as the augmented model, hides it and records its local transform,
        /// so StartAugmentation can restore that transform each time the model is shown.
        /// </summary>
        void Start() {
            prefab = this.transform.GetChild(0).gameObject;
            prefab.SetActive(false);
            if (prefab) {
                initPosition = prefab.transform.localPosition;
                initRotation = prefab.transform.localRotation;
                initScale = prefab.transform.localScale;
                // Every AudioSource on the model is stopped at once, so none plays before the
                // target has been captured.
                musics = prefab.GetComponents<AudioSource>();
                if (musics != null)
                {
                    for (int i = 0; i < musics.Length; i++)
                    {
                        musics[i].Stop();
                    }
                }
                animation = prefab.GetComponent<Animation>();


                // Gesture components are added only when needGesture is set; each need flag is
                // copied onto FingerEvent.
                if (needGesture) {
                    ModelSingleTap ledButtonTouchHandler = prefab.AddComponent<ModelSingleTap>();
                    ledButtonTouchHandler.animationLoop = twoAnimationLoop;
			        ledButtonTouchHandler.audioLoop = twoAudioLoop;


                    FingerEvent fingerEvent = prefab.AddComponent<FingerEvent>();
                    fingerEvent.needScale = needScale;
                    fingerEvent.needTranslate = needTranslate;
                    fingerEvent.needRotate = needRotate;
                    fingerEvent.allRotate = needUpdownRotate;
                }
            }


            if (effect)
            {
                effect.emit = false;
            }

            mImageTargetBehaviour = GetComponent<ImageTargetBehaviour>();

            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            // Registering as the trackable's event handler is what routes status changes into
            // OnTrackableStateChanged.
            if (mTrackableBehaviour) {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }

            // Per-frame trackable updates and pause events come from the scene's VuforiaBehaviour,
            // if one exists.
            VuforiaBehaviour vuforia = (VuforiaBehaviour)FindObjectOfType(typeof(VuforiaBehaviour));
            if (vuforia) {
                vuforia.RegisterTrackablesUpdatedCallback(OnTrackablesUpdated);
			    vuforia.RegisterOnPauseCallback(OnQCARPause);
            }
            // Target texture for camera frames copied in SetMaterialRender; it is recreated on
            // resume in OnQCARPause.
            mCameraTexture = new Texture2D(1024, 1024, TextureFormat.RGB24, false);

            // 增加背景音乐
            backAudioSource = this.GetComponent<AudioSource>();           
            // The background-music source is reused if one exists on this object, otherwise one is
            // added.
            if (backAudioSource == null)
            {
                backAudioSource = this.gameObject.AddComponent<AudioSource>();
            }
            backAudioSource.volume = backAudioSourceVolume;

        }


        /// <summary>
        /// While StaticValue.isLock is set, the image target is disabled so tracking stops;
        /// OnTrackingLost leaves the content up in that case. Once the lock clears, the content is
        /// torn down and tracking is re-enabled.
        /// </summary>
        void Update() {
            if (StaticValue.isLock) {//isLock
                if (mImageTargetBehaviour && mImageTargetBehaviour.enabled) {
                    mImageTargetBehaviour.enabled = false;
                }
            } else {
                if (mImageTargetBehaviour && !mImageTargetBehaviour.enabled) {
                    StopAugmentation();
                    HideObject();
                    mImageTargetBehaviour.enabled = true;
                }
            }
        }
        #endregion // UNTIY_MONOBEHAVIOUR_METHODS



        #region PUBLIC_METHODS
        /// <summary>
        /// A found status only makes the renderers visible and starts the timer; the model itself
        /// appears later, after StartAutoFocus succeeds. Any other status counts as loss and sends
        /// a message of kind 504 with the target name and the seconds it was seen.
        /// </summary>
        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus) {
            if (newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED) {
                ShowObject();
               
                isTracking = true;
                start = Time.time;

            } else {
                isTracking = false;
                // A loss arms the next capture (the first one is armed from the start).
                isCanCapture = true;
                OnTrackingLost();
                end = Time.time;
                // Example: found at 12.0 s and lost at 15.5 s gives a playTime of 3.5.
                float timeStart=end - start;
                    // No message is sent before the first found event has set start above zero.
                    if (start > 0.000001f)
                    {
                        string sendMsgStr = "{'what':100,'data':{'eventId':504,"
                        + "'imageTargetName':'" + mImageTargetBehaviour.ImageTarget.Name + "'"
                        + ",'playTime':'" + timeStart + "'}}";
                        StaticValue.sendMsg(sendMsgStr);
                    }
            }


        }
        #endregion // PUBLIC_METHODS



        #region Texiao

        /// <summary>
        /// Called only after a successful capture. With a particle effect, the model's appearance
        /// is delayed by prefabShowTime and emission stops after effectDismissTime; without one,
        /// the model starts at once.
        /// </summary>
        private void OnTrackingFound() {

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
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName +" found" +"  trakingNumber:"+StaticValue.trakingNumber);
            
        }


        /// <summary>
        /// While locked, content stays visible even though the target is no longer tracked.
        /// </summary>
        private void OnTrackingLost() {
            if (!StaticValue.isLock)
            {
                StopAugmentation();
                HideObject();
            }


            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }


        /// <summary>
        /// Activates the model at its initial transform, so any transform changes made while it was
        /// last shown are undone.
        /// </summary>
        private void StartAugmentation() {
            if (prefab != null) {
                prefab.SetActive(true);
                prefab.transform.localPosition = initPosition;
                prefab.transform.localRotation = initRotation;
                prefab.transform.localScale = initScale;
                if (animation != null) {
                    animation.wrapMode = firstAnimationLoop;
                    animation.Play();
                }
                // Only the first AudioSource is started, and only if it is not already playing.
                if (!(musics == null) && musics.Length > 0 && !musics[0].isPlaying)
				{
					 musics [0].loop = firstAudioLoop;
					 musics[0].Play();
				}

				// 增加背景音乐
				if(!(backAudioSource == null)&&!(backGroundAudio==null))
				{
					backAudioSource.clip=backGroundAudio;
					backAudioSource.Play ();
				}

				// Any previous effect instance is destroyed, so at most one exists. The new one is
				// parented to the target with a unit local scale.
				if (TeXiao)
				{
					if (two)
						Destroy(two);
					two = (GameObject)Instantiate(TeXiao,this.transform.position,this.transform.rotation);
					two.transform.parent = this.transform;
					two.transform.localScale = new Vector3 (1,1,1);
					two.SetActive (true);
				}
               
			    // The first MonoBehaviour on this object that implements IZyWJm is passed to the
			    // ChEnUi panel, if both exist.
			    var shows = GetComponents<MonoBehaviour>().OfType<IZyWJm>().FirstOrDefault();           
                if(shows!=null&&ChEnUi.Ui!=null)
                {
                    ChEnUi.Ui.ShowUi(shows);
                }
              
            }
        }



        /// <summary>
        /// Undoes StartAugmentation: stops animation and all audio, deactivates the model, destroys
        /// the effect instance and closes both UI panels. It does nothing when no model was found
        /// in Start.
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
                if (backAudioSource != null)
                {
                    backAudioSource.Stop();
                }
                prefab.SetActive(false);
                if (two)
                {
                    Destroy(two);
			    }
                if (ChEnUi.Ui!=null)
                {
                    ChEnUi.Ui.CloseUi();
                }


                if (ColorTh_Ui.Ui!=null)
                {
                    ColorTh_Ui.Ui.Close();
                }
            }
        }

        #endregion //Texiao
        
        #region PRIVATE_METHODS

        /// <summary>
        /// Passing true includes inactive children, so the model's renderers and colliders are
        /// switched too.
        /// </summary>
        void ShowObject() {
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Enable rendering:
            foreach (Renderer component in rendererComponents) {
                component.enabled = true;
            }

            // Enable colliders:
            foreach (Collider component in colliderComponents) {
                component.enabled = true;
            }

        }

        /// <summary>
        /// Public counterpart of ShowObject, also called from Update when the lock clears.
        /// </summary>
        public void HideObject() {
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Disable rendering:
            foreach (Renderer component in rendererComponents) {
                component.enabled = false;
            }

            // Disable colliders:
            foreach (Collider component in colliderComponents) {
                component.enabled = false;
            }
        }
        #endregion // PRIVATE_METHODS
        #region texture copy
        /// <summary>
        /// Plane that shows the on-screen framing state, and whose matrix SetMaterialRender uses;
        /// mRenders receive the captured frame.
        /// </summary>
        public GameObject mPlaneTest;
        public GameObject[] mRenders;

        private Texture2D mCameraTexture;
        /// <summary>
        /// While false, the next OnTrackablesUpdated registers m_PixelFormat with the camera again,
        /// so camera images can be fetched.
        /// </summary>
        private bool m_RegisteredFormat = false;
        private Image.PIXEL_FORMAT m_PixelFormat = Image.PIXEL_FORMAT.RGB888;
        /// <summary>
        /// Guards against starting more than one StartAutoFocus coroutine at a time.
        /// </summary>
        private bool startAutoFocus = true;


        /// Enable Continuous Auto Focus on the device camera
        void EnableContinuousAutoFocus()
        {
            // If continuous autofocus is refused, the normal focus mode is used instead.
            if (CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO))
                Debug.Log("Set camera continuous successfully.");
            else
                CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
        }

        /// <summary>
        /// On pause, the frame format is unregistered and the flags are reset, so registration and
        /// focusing start over. On resume, the format is registered and a fresh texture is
        /// allocated.
        /// </summary>
        void OnQCARPause(bool bPause)
        {
            if (bPause)
            {
                Debug.Log("``````````AR paused.`````````");
                m_RegisteredFormat = false;
                startAutoFocus = true;
                CameraDevice.Instance.SetFrameFormat(m_PixelFormat, false);
            } else {
                Debug.Log("``````````AR restart``````````");
                EnableContinuousAutoFocus();
                CameraDevice.Instance.SetFrameFormat(m_PixelFormat, true);
                if (null != mCameraTexture)
                    mCameraTexture = null;
                mCameraTexture = new Texture2D(1024, 1024, TextureFormat.RGB24, false);
            }
        }

        /// <summary>
        /// Runs every frame. It projects the target's corners to screen space, colours the framing
        /// plane green or red, and starts the delayed capture when all corners fit.
        /// </summary>
        public void OnTrackablesUpdated()//public
        {
            if (!m_RegisteredFormat)
            {
                // The format is switched off and then on, so a re-registration after a pause or a
                // notification starts clean.
                CameraDevice.Instance.SetFrameFormat(m_PixelFormat, false);
                bool success=CameraDevice.Instance.SetFrameFormat(m_PixelFormat, true);
                m_RegisteredFormat = true;
                Debug.Log("--------- setFrame Format: "+success);
            }

            // Corners are the target position plus or minus half its local scale, in x and z,
            // at the target's own height, since the target lies flat in its x-z plane.
            Vector3 vWorldPos = this.transform.position;
            Vector3 scale = transform.localScale;
            //计算截图四个顶点的屏幕坐标
            Vector3 TopLeft, TopRight, DownLeft, DownRight;

            float scaleX = scale.x / 2;
            float scaleZ = scale.z / 2;
            TopLeft.x = vWorldPos.x - scaleX;
            TopLeft.y = vWorldPos.y;
            TopLeft.z = vWorldPos.z + scaleZ;

            TopRight.x = vWorldPos.x +scaleX;
            TopRight.y = vWorldPos.y;
            TopRight.z = vWorldPos.z + scaleZ;

            DownLeft.x = vWorldPos.x -scaleX;
            DownLeft.y = vWorldPos.y;
            DownLeft.z = vWorldPos.z - scaleZ;

            DownRight.x = vWorldPos.x + scaleX;
            DownRight.y = vWorldPos.y;
            DownRight.z = vWorldPos.z - scaleZ;

            Vector2 screenPos1 = (Vector2)Camera.main.WorldToScreenPoint(TopLeft);
            Vector2 screenPos2 = (Vector2)Camera.main.WorldToScreenPoint(TopRight);
            Vector2 screenPos3 = (Vector2)Camera.main.WorldToScreenPoint(DownLeft);
            Vector2 screenPos4 = (Vector2)Camera.main.WorldToScreenPoint(DownRight);

                
            // Capture only runs while tracked and while armed (at start, and again after each loss).
            // A successful capture clears it, so the picture is photographed once per sighting and
            // not again until the target is lost and found.
            if (isTracking && isCanCapture && prefab)
            {
                // All four corners must pass IsInScreen; one corner outside the tolerance band
                // turns the plane red and shows facousText.
                if (IsInScreen(screenPos1) && IsInScreen(screenPos2) && IsInScreen(screenPos3) && IsInScreen(screenPos4))
                {
                    isInScreen = true;
                    mPlaneTest.GetComponent<Renderer>().enabled = true;
                    mPlaneTest.GetComponent<Renderer>().material.color = new Color(0, 220, 0, 0.3f);

                     if(!string.IsNullOrEmpty(readyText)&&ColorTh_Ui.Ui!=null)
                    {
                         ColorTh_Ui.Ui.ShowUi(readyText);
                    }

                    // Once the coroutine ends, it sets startAutoFocus back to true, so a failed
                    // attempt can be retried on a later frame.
                    if (startAutoFocus)
                    {
                        startAutoFocus = false;
                        StartCoroutine(StartAutoFocus());
                    }
                }else
                {
                    mPlaneTest.GetComponent<Renderer>().material.color = new Color(220, 0, 0, 0.3f);
                    mPlaneTest.GetComponent<Renderer>().enabled = true;

                    if (!string.IsNullOrEmpty(facousText) && ColorTh_Ui.Ui != null)
                    {
                        ColorTh_Ui.Ui.ShowUi(facousText);
                    }

                    isInScreen = false;
                }

            }
        }

        /// <summary>
        /// Triggers one autofocus and waits 1.5 s. It captures only if the target is still armed,
        /// tracked and fully on screen, and it always returns to continuous focus afterwards.
        /// </summary>
        IEnumerator StartAutoFocus()
        {
            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
            yield return new WaitForSeconds(1.5f);
            if (isCanCapture && isTracking && isInScreen)
            {
                CameraDevice cam = CameraDevice.Instance;
                Image image = cam.GetCameraImage(m_PixelFormat);
                // A null image leaves isCanCapture set, so a later frame can try again.
                if (image == null)
                {
                    Debug.Log(m_PixelFormat + " image is not available yet");
                }
                else
                {
                    SetMaterialRender(image);
                    // Disarming here gives one capture per sighting; OnTrackableStateChanged arms
                    // it again on loss.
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
            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
            startAutoFocus = true;
        }

        /// <summary>
        /// A point counts as on screen within the tolerance band. For example, at 1080x1920, x must
        /// lie between -108 and 1188 and y between -192 and 2112.
        /// </summary>
        bool IsInScreen(Vector2 pos)
        {
            float ftorUpX = Screen.width * ftorlance;
            float ftorUpY = Screen.height * ftorlance;
            if ((pos.x > -ftorUpX) && (pos.x < (Screen.width + ftorUpX)) && (pos.y > -ftorUpY) && (pos.y < (Screen.height + ftorUpY)))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Makes the target's renderers visible, copies the camera image into mCameraTexture, and
        /// gives every object in mRenders that texture, the framing plane's model-view-projection
        /// matrix and aspect-correction scales.
        /// </summary>
        void SetMaterialRender(Image image)
        {
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            // Enable rendering:
            foreach (Renderer component in rendererComponents) {
                component.enabled = true;
            }


            Matrix4x4 proj = GL.GetGPUProjectionMatrix(Camera.main.projectionMatrix, false);
            Matrix4x4 view = Camera.main.worldToCameraMatrix;
            Matrix4x4 model = mPlaneTest.GetComponent<Renderer>().localToWorldMatrix;
            Matrix4x4 MVP = proj * view * model;

            // r1 is the image's height over its width, and r2 is the screen's width over its
            // height.
            float r1 = (float)image.Height * 1.0f / image.Width;
            float r2 = (float)Screen.width * 1.0f / Screen.height;

            float xScale = 1f, yScale = 1f;

            // The smaller ratio is divided by the larger, and that axis is scaled down. Example: a
            // 640x480 image gives r1 0.75; a 1080x1920 screen gives r2 0.5625; so xScale is 1 and
            // yScale is 0.5625 / 0.75 = 0.75.
            if (r1 > r2)
            {
                xScale = 1f ;
                yScale = r2 /r1 ;
            }
            else
            {
                xScale = r1 / r2 ;
                yScale =1f ;
            }

            image.CopyToTexture(mCameraTexture);
            mCameraTexture.Apply();


            foreach (GameObject obj in mRenders)
            {
                obj.GetComponent<Renderer>().material.SetFloat("_xScale", xScale);
                obj.GetComponent<Renderer>().material.SetFloat("_yScale", yScale);
                obj.GetComponent<Renderer>().material.SetMatrix("_MATRIX_MVP", MVP);
                obj.GetComponent<Renderer>().material.mainTexture = mCameraTexture;
            }
            Debug.Log(" image not null and copy texture.");
        }



        /// <summary>
        /// The colour notification only clears m_RegisteredFormat, so the frame format is
        /// registered again on the next trackable update.
        /// </summary>
        public void UpdateObserver(MessageHandler sender, INotifyArg arg)
        {
            if (arg.IsNotify<MessageHandler.NotifyColorTHHanlder>())
            {
                m_RegisteredFormat = false;
            }
        }


        #endregion

        /// <summary>
        /// Any ChEnUi notification, whatever its argument, stops every AudioSource on the model.
        /// </summary>
        public void UpdateObserver(ChEnUi sender, INotifyArg arg)
        {

                if (musics != null)
                {
                    for (int i = 0; i < musics.Length; i++)
                    {
                        musics[i].Stop();
                    }
                }
        }


    }

}
