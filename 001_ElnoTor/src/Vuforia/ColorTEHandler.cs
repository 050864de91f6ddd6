/*
 * Ties a Vuforia image target to its first child model, and shows that model only after it has
 * taken one snapshot of the camera image. On each Vuforia update it projects the target's four
 * corners to the screen. When all four fit on screen while the target is tracked, it triggers a
 * single autofocus pass and, 1.5 seconds later, copies the camera frame into a texture for the
 * mRenders materials. Only then does it start the particle effect, animation and audio. Tracking
 * loss, pausing, the StaticValue.isLock flag and observer notifications each reset parts of this
 * shared state.
 */
using UnityEngine;
using System.Collections;

namespace Vuforia
{
	public class ColorTEHandler : MonoBehaviour, 
		ITrackableEventHandler, Assets.PriveDorLib.Tool.SubjectNotify.IObserver<MessageHandler>
	{
		#region PUBLIC_MEMBER_VARIABLES
        /// <summary>
        /// Loop flag for the first audio source when the model first appears; the two* values go to
        /// the ModelSingleTap added in Start instead.
        /// </summary>
        public bool firstAudioLoop;
        public bool twoAudioLoop;
        public bool needUpdownRotate;
	    /// <summary>
	    /// Wrap mode applied to the model's Animation in StartAugmentation each time the model is
	    /// shown.
	    /// </summary>
	    public WrapMode firstAnimationLoop = WrapMode.Loop;
        public WrapMode twoAnimationLoop = WrapMode.Once;
		/// <summary>
		/// When true, Start adds ModelSingleTap and FingerEvent to the model, and the four flags
		/// below are copied into FingerEvent.
		/// </summary>
		public bool needGesture = true;
		public bool needScale = true;
		public bool needTranslate = true;
		public bool needRotate = true;
		
		//特效
		public EllipsoidParticleEmitter effect;
		
		//特效自动消失时间，单位 秒
		public float effectDismissTime = 0.8f;
		
		//特效消失后模型出现的时间, 单位 秒
		public float prefabShowTime = 0.35f;
		/// <summary>
		/// Its renderer is tinted green or red while a capture is pending, and its
		/// localToWorldMatrix is the model matrix baked into the capture projection.
		/// </summary>
		public GameObject mPlaneTest;
		/// <summary>
		/// Each of these needs a Renderer whose material takes the captured texture and the
		/// _xScale, _yScale and _MATRIX_MVP values.
		/// </summary>
		public GameObject[] mRenders;

		#endregion // PUBLIC_MEMBER_VARIABLES
		
		
		
		#region PRIVATE_MEMBER_VARIABLES

		private TrackableBehaviour mTrackableBehaviour;
        ImageTargetBehaviour mImageTargetBehaviour;
		private GameObject prefab;
		private AudioSource[] musics;
		private Animation animation;
		/// <summary>
		/// True between a found state and the next lost state; the delayed coroutines check it
		/// again before acting.
		/// </summary>
		private bool isTracking = false;
		
		/// <summary>
		/// Pose of the model as loaded, restored on every StartAugmentation so that gesture moves
		/// do not carry over.
		/// </summary>
		private Vector3 initPosition;
		private Quaternion initRotation;
		private Vector3 initScale;
		
		//开启自动对焦
		bool startAutoFocus = true;
		
		//相机捕获图像
		bool isCanCapture = true;
		
		//标签在屏幕中
		bool isInScreen = false;

		bool successed = false;

		static uint steadycountRef = 30;
		uint steadycount;

		/// <summary>
		/// start stays 0 until the first found state, which OnTrackableStateChanged uses to skip
		/// reporting.
		/// </summary>
		float start, end;
		/// <summary>
		/// Margin outside the screen, as a fraction of screen size, that IsInScreen still accepts.
		/// </summary>
		static float ftorlance = 0.1f;
		
		private Texture2D mCameraTexture;
		/// <summary>
		/// Cleared by notifications and by pausing so that the next OnTrackablesUpdated registers
		/// the frame format again.
		/// </summary>
		private bool m_RegisteredFormat = false;
		private Image.PIXEL_FORMAT m_PixelFormat = Image.PIXEL_FORMAT.RGB888;
		
		uint moduleStat = 0;
		
		
		#endregion // PRIVATE_MEMBER_VARIABLES
		
		
		/// <summary>
		/// Only the NotifyColorTHHanlder argument has an effect; any other notification is ignored.
		/// </summary>
		public void UpdateObserver (MessageHandler sender, Assets.PriveDorLib.Tool.SubjectNotify.INotifyArg arg) {
			if (arg.IsNotify<MessageHandler.NotifyColorTHHanlder>()) {
                Debug.Log("rev message");
				m_RegisteredFormat = false;
			}
		}
		

        private void Awake()
        {
            Debug.Log("Notify is init");
            // Registers in Awake, before Start runs, so notifications sent during startup reach
            // this handler.
            Assets.PriveDorLib.Tool.Singletion<Assets.PriveDorLib.Tool.SubjectNotify>.Instance.AddObserver(this);
        }

		private void Start()
		{
			// The first child is taken as the model and hidden at once, so nothing shows before a
			// capture succeeds.
			prefab = transform.GetChild(0).gameObject;
			prefab.SetActive(false);
			if (prefab) {
				initPosition = prefab.transform.localPosition;
				initRotation = prefab.transform.localRotation;
                initScale = prefab.transform.localScale;

		        // Stops every audio source on the model, in case any is set to play on awake.
		        musics = prefab.GetComponents<AudioSource>();
                if (musics != null)
                {
                    for (int i = 0; i < musics.Length; i++)
                    {
                        musics[i].Stop();
                    }
                }

		        animation = prefab.GetComponent<Animation> ();
		        if(needGesture)
		        {
		        	ModelSingleTap mt = prefab.AddComponent<ModelSingleTap>();
                    mt.animationLoop = this.twoAnimationLoop;
                    mt.audioLoop = this.twoAudioLoop;
					
					FingerEvent fe = prefab.AddComponent<FingerEvent>();
					fe.needScale = needScale;
					fe.needTranslate = needTranslate;
					fe.needRotate = needRotate;
                    fe.allRotate = needUpdownRotate;
		        }
			}
			
			if(effect)
			{
				// Emission stays off until OnTrackingFound turns it on.
				effect.emit = false;
			}

            mImageTargetBehaviour = GetComponent<ImageTargetBehaviour>();
			mTrackableBehaviour = GetComponent<TrackableBehaviour>();
			if (mTrackableBehaviour) {
				mTrackableBehaviour.RegisterTrackableEventHandler(this);
			}
			
			VuforiaBehaviour vuforia  = (VuforiaBehaviour) FindObjectOfType(typeof(VuforiaBehaviour));
			if(vuforia) {
				// OnTrackablesUpdated drives the capture check each Vuforia update, and
				// OnQCARPause handles camera pause and resume.
				vuforia.RegisterTrackablesUpdatedCallback(OnTrackablesUpdated);
				vuforia.RegisterOnPauseCallback(OnQCARPause);
			}

			// Target texture for the camera copy, replaced with a new one after each resume.
			mCameraTexture = new Texture2D(1024 ,1024, TextureFormat.RGB24, false);

		}

		#region UPDATE_METHOD
		// Update is called once per frame
		private void Update () 
		{
			// While locked, target detection is switched off and the model stays as it is; once
			// unlocked, the model is reset before detection is switched back on.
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
                    StopAugmentation();
                    HideObject();
                    mImageTargetBehaviour.enabled = true;
                }
			}
		}

		#endregion // UPDATE_METHOD
		
		#region PUBLIC_METHODS
		
		public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
		{
			// A found state only enables renderers and colliders; the model itself starts later,
			// from StartAutoFocus, after the capture.
			if (newStatus == TrackableBehaviour.Status.DETECTED ||
			    newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED ||
			    newStatus == TrackableBehaviour.Status.TRACKED)
			{
				ShowObject();
                isTracking = true;
				start = Time.time;
			}
			else
			{
				isTracking = false;
				// Re-arms capture so the next time the target is found, a fresh camera snapshot is
				// taken.
				isCanCapture = true;
				OnTrackingLost();

				end = Time.time;

				float playTime = end - start;
				// Skips the report when the target was lost before any found state, because start
				// is still 0 then.
				if(start > 0.000001f)
				{
				//end: 结束方法     playTime: 识别已经经过的时间
	                StaticValue.sendMsg("{'what':100,'data':{'eventId':504,'imageTargetName':'" + mImageTargetBehaviour.ImageTarget.Name + "','playTime':'" + playTime + "'}}");
				}
			}
		}
		
		private IEnumerator showPrefab( float waitTime )
		{
			yield return new WaitForSeconds(waitTime);

			// The target may have been lost during the wait, so the model starts only if tracking
			// still holds.
			if (isTracking)
			{
				StartAugmentation();
			}
		}
		
		private IEnumerator closeEffect( float waitTime )
		{
			yield return new WaitForSeconds(waitTime);
			
			//粒子特效关闭
			effect.emit = false;
		}
		
		#endregion // PUBLIC_METHODS
		/// <summary>
		/// With an effect, the model appears after prefabShowTime and emission stops after
		/// effectDismissTime; the defaults 0.35 and 0.8 show the model 0.35 s into an effect that
		/// lasts 0.8 s.
		/// </summary>
		private void OnTrackingFound()
		{
			//是否播放特效
			if(effect)
			{
				//粒子特效
				effect.emit = true;
				
				//提前特定时间出现模型
				StartCoroutine(showPrefab(prefabShowTime));
				//提前特定时间关闭粒子特效
				StartCoroutine(closeEffect(effectDismissTime));
			}
			else
			{
				StartAugmentation();
			}

			Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found  trakingNumber:" + StaticValue.trakingNumber);

		}


		private void OnTrackingLost()
		{
			// While locked, a lost target keeps its model running and visible.
			if(!StaticValue.isLock)
			{
				StopAugmentation();
				HideObject();
			}

			Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
		}

		private void StartAugmentation()
		{
			if (prefab != null )
			{
				prefab.SetActive(true);
				// Restores the saved pose before playing, undoing any earlier pinch, drag or
				// rotate.
				prefab.transform.localPosition = initPosition;
				prefab.transform.localRotation = initRotation;
				prefab.transform.localScale = initScale;
				
				//播放动画
				if (animation != null)
				{
					animation.wrapMode = firstAnimationLoop;	
					animation.Play ();
				}
				
				//播放声音
				if (musics != null && musics.Length>0 && !musics[0].isPlaying)
				{
					// Only the first audio source plays here, and only if it is not already
					// playing, so a repeat call does not restart it.
					musics[0].loop = firstAudioLoop;
				    musics[0].Play();
                }
			}
		}
		
		private void StopAugmentation()
		{
			if (prefab != null)
			{
				//停止动画
				if (animation != null)
				{
					animation.Stop ();
				}
				
				//停止声音
				if (musics != null)
				{
					for (int i = 0; i < musics.Length; i++)
					{
                        musics[i].Stop();
                    }
                }
					
				// Deactivation comes last, after animation and audio are stopped.
				prefab.SetActive(false);
			}
		}
		
		private void ShowObject()
		{
			// Passing true includes inactive children, so the model's components are enabled even
			// while it is deactivated.
			Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
			Collider[] colliders = GetComponentsInChildren<Collider>(true);

			foreach (Renderer component in renderers)
			{
				component.enabled = true;
			}
			
			foreach (Collider component in colliders)
			{
				component.enabled = true;
			}
		}
		
		public void HideObject()
		{
			Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
			Collider[] colliders = GetComponentsInChildren<Collider>(true);
			
			foreach (Renderer component in renderers)
			{
				component.enabled = false;
			}
			
			foreach (Collider component in colliders)
			{
				component.enabled = false;
			}
		}


        private void EnableContinuousAutoFocus()
        {
            // Falls back to normal focus mode when the device refuses continuous autofocus.
            if (CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO))
            {
                Debug.Log("Set camera continuous successfully.");
            }
            else
            {
                CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
            }
        }
		private void OnQCARPause(bool bQarPause)
		{			
			if (bQarPause == true)
			{
				Debug.Log("``````````AR paused.`````````");
				// Clearing the flags makes the next update re-register the frame format and allows
				// a new autofocus pass.
				m_RegisteredFormat = false;
				
				startAutoFocus = true;
				
				CameraDevice.Instance.SetFrameFormat(m_PixelFormat, false);
				
			}
			else
			{
				Debug.Log("``````````AR restart``````````");
				EnableContinuousAutoFocus();
				
				// Frame format and focus mode are set again on resume, and a new texture replaces
				// the old one.
				CameraDevice.Instance.SetFrameFormat(m_PixelFormat, true);

				if (null != mCameraTexture) {
					mCameraTexture = null;
				}
				mCameraTexture = new Texture2D(1024 ,1024, TextureFormat.RGB24, false);
			}

		}
		
		public void OnTrackablesUpdated()
		{
			if (!m_RegisteredFormat)
			{
				// Switching the format off before on forces a fresh registration; the flag is set
				// even if the call fails.
				CameraDevice.Instance.SetFrameFormat(m_PixelFormat, false);
				bool result = CameraDevice.Instance.SetFrameFormat(m_PixelFormat, true);
				m_RegisteredFormat = true;
				Debug.Log("--------- setFrame Format: " + result);
			}
			
			Vector3 pos = transform.position;
			Vector3 scale = transform.localScale;
			Vector3 p1, p2, p3, p4;

			// Corners come from the target's world position and half its local scale, in the
			// target's own x-z plane. Example: position (0,0,0) and scale 2 give corners at plus or
			// minus 1.
			float x = scale.x / 2;
			float y = scale.y / 2;
			p1 = pos + transform.rotation * new Vector3(-x, 0, y);
			
			p2 = pos + transform.rotation * new Vector3(x, 0, y);
			
			p3 = pos + transform.rotation * new Vector3(-x, 0, -y);
			
			p4 = pos + transform.rotation * new Vector3(x, 0, -y);
			
			// The z depth is dropped, leaving pixel coordinates that IsInScreen can check.
			Vector2 point1 = (Vector2)Camera.main.WorldToScreenPoint(p1);
			Vector2 point2 = (Vector2)Camera.main.WorldToScreenPoint(p2);
			Vector2 point3 = (Vector2)Camera.main.WorldToScreenPoint(p3);
			Vector2 point4 = (Vector2)Camera.main.WorldToScreenPoint(p4);

			// No capture check runs once a capture has happened; isCanCapture returns to true only
			// on tracking loss.
			if (isTracking && isCanCapture && prefab)
			{
				//1 验证四个点测量
				if(IsInScreen(point1) && IsInScreen(point2) && IsInScreen(point3) && IsInScreen(point4))
				{
					isInScreen = true;
					
					//猜测是否是初始化阶段
					GameObject mTestPlane = mPlaneTest;
					mTestPlane.GetComponent<Renderer>().enabled = true;
					mTestPlane.GetComponent<Renderer>().material.color = new Color(0, 220, 0, 0.3f);
					
	                // Only one autofocus coroutine runs at a time; it sets the flag back when it
	                // ends.
	                if(startAutoFocus)
	                {
	                	startAutoFocus = false;
	                	StartCoroutine (StartAutoFocus());
					}
				}
				else
				{
					GameObject mTestPlane = mPlaneTest;
					mTestPlane.GetComponent<Renderer>().material.color = new Color(220, 0, 0, 0.3f);
					mTestPlane.GetComponent<Renderer>().enabled = true;

					isInScreen = false;
				}
			}
		}
		
		private IEnumerator StartAutoFocus ()
		{
			// Triggers one focus pass and waits 1.5 s for the lens before reading the frame.
			CameraDevice.Instance.SetFocusMode (CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
			
			//稍微做一个延迟补偿-硬件怎么算
			yield return new WaitForSeconds(1.5f);
			
			// Conditions are checked again after the wait, since the target may have moved off
			// screen or been lost.
			if (isCanCapture && isTracking && isInScreen)
			{
				CameraDevice cam = CameraDevice.Instance;
				Image image = cam.GetCameraImage(m_PixelFormat);  // 获取摄像图像
				if (image == null)
				{
					Debug.Log (m_PixelFormat + " image is not available yet");
				}
				else 
				{
					//把摄像头相机给捕获下来
					SetMaterialRender(image);
					// Blocks further captures until tracking is lost; if the image was null, the
					// coroutine ends with startAutoFocus back on, so the next update tries again.
					isCanCapture = false;
					steadycount = 0;
					
					GameObject mTestPlane = mPlaneTest;
					mTestPlane.GetComponent<Renderer>().enabled = false;
					OnTrackingFound();
				}
			}

			CameraDevice.Instance.SetFocusMode (CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
			// Continuous focus and the flag are restored whether or not a frame was captured.
			startAutoFocus = true;
		}
		
		//判断当前区域是否在屏幕内
		private bool IsInScreen(Vector2 pos)
		{
			// With ftorlance 0.1 on a 1920x1080 screen, x is accepted in (-192, 2112) and y in
			// (-108, 1188).
			float tansHeight = Screen.width * ftorlance;
			float tansWidth = Screen.height * ftorlance;
			
			if (pos.x > -tansHeight && 
			    pos.x < Screen.width + tansHeight && 
			    pos.y > -tansWidth && 
			    pos.y < Screen.height + tansWidth)
			{
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Bakes the current view of the test plane into the shader inputs, so the mRenders objects
		/// sample the frozen frame where the plane was on screen.
		/// </summary>
		void SetMaterialRender(Image image){
			//显示
			Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
			foreach (Renderer component in renderers)
			{
				component.enabled = true;
			}
			
			//在这里捕获
			Matrix4x4 projectionMatrix = GL.GetGPUProjectionMatrix(Camera.main.projectionMatrix , false);
			Matrix4x4 modelViewMatrix = Camera.main.worldToCameraMatrix;
			
			Matrix4x4 currentPose = mPlaneTest.GetComponent<Renderer>().localToWorldMatrix;
			// Projection times view times the plane's model matrix gives a full MVP for the
			// plane's pose at capture time.
			Matrix4x4 cameraProjectionMatrix = projectionMatrix  * modelViewMatrix * currentPose;
			
			//根据当前设备屏幕比例
			float cameraWindowHeight = image.Height *1.0f/image.Width;
			// Example: a 640x480 image gives 0.75 and a 1080x1920 screen gives 0.5625; since 0.75
			// is larger, xScale is 1 and yScale is 0.5625/0.75 = 0.75. Either scale is at most 1.
			float screenWindowHeight = Screen.width * 1.0f / Screen.height;
			float xScale,yScale;
			
			if(cameraWindowHeight  > screenWindowHeight)
			{
				//摄像头的窗口范围高偏大,横向延伸
				xScale = 1;//截图在x轴方向映射比例，我们只需要拿到摄像机x轴方向上1的区域即可 
				yScale = screenWindowHeight / cameraWindowHeight ;
			}
			else
			{
				//设置屏幕超宽，纵向延伸
				xScale = cameraWindowHeight / screenWindowHeight;//截图在x轴方向映射比例，我们只需要拿到摄像机x轴方向上的区域即可
				yScale = 1;
			}
			
			// Apply uploads the copied pixels to the GPU before the materials use the texture.
			image.CopyToTexture (mCameraTexture);//-GPU
			
			//把第一张图片拷贝到纹理上
			mCameraTexture.Apply();
			
			// Every listed object gets the same scales, matrix and texture from this single
			// capture.
			foreach (GameObject obj in mRenders) {
				obj.GetComponent<Renderer>().material.SetFloat("_xScale", xScale);
				obj.GetComponent<Renderer>().material.SetFloat("_yScale", yScale);
				obj.GetComponent<Renderer>().material.SetMatrix("_MATRIX_MVP", cameraProjectionMatrix);
				obj.GetComponent<Renderer>().material.mainTexture = mCameraTexture;
			}

			Debug.Log(" image not null and copy texture.");
		}
	}
}
