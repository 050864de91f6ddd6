/*
 * Drives an image target whose model is the first child already placed under it. Start hides that
 * child, saves its local transform, silences its audio and adds tap and gesture components. When
 * Vuforia reports the target found, an optional particle burst plays, and then the model is reset
 * and its first animation and first audio are started. Losing the target stops and hides the model
 * unless StaticValue.isLock is set, and the visible time is sent through StaticValue.sendMsg with
 * event 502. While locked, Update turns off the ImageTargetBehaviour, so the model stays until
 * unlock.
 */
namespace Vuforia
{
	using UnityEngine;
	using System.Collections;
	/// <summary>
	/// for 3D augmentation
	/// 支持多个3D动画
	/// </summary>
	public class LvCardTEHandler : MonoBehaviour,   ITrackableEventHandler
	{
		public bool firstAudioLoop = false;
		public bool twoAudioLoop = false;
		public WrapMode firstAnimationLoop = WrapMode.Loop;
		public WrapMode twoAnimationLoop = WrapMode.Once;
		public bool needGesture = true;
		public bool needScale = true;
		public bool needTranslate = true;
		public bool needRotate = true;
		public bool needUpdownRotate = false;
		
		public EllipsoidParticleEmitter effect;
		public float effectDismissTime = 0.8f;
		public float prefabShowTime = 0.35f;
		//自己的特效
		public GameObject TeXiao;
		//滚动运动平面  如果有的话
		public GameObject movePlane;
		public float scrollSpeedX = 0.5f;
		public float scrollSpeedY = 0.5f;
		private TrackableBehaviour mTrackableBehaviour;
		private ImageTargetBehaviour mImageTargetBehaviour;
		//实例化对象
		private GameObject prefab;
		//动画实例化对象
		private GameObject two;
		//音频
		private AudioSource[] musics;
		//动画
		private Animation animation;
		//保存初始位置，用于重新播放动画，置为初始状态
		private Vector3 initPosition;
		//初始旋转值，用于重新播放动画，置为初始状态
		private Quaternion initRotation;
		//初始Scale值，用于重新播放动画，置为初始状态
		private Vector3 initScale;
		private float start;
		private float end;
		
		// Use this for initialization
		void Start () {
			// The model must be the first child, and GetChild(0) throws when the target has no
			// children.
			prefab = this.transform.GetChild(0).gameObject;
			prefab.SetActive(false);
			
			if (prefab) {
				//保存初始状态值
				initPosition = prefab.transform.localPosition;
				initRotation = prefab.transform.localRotation;
				initScale = prefab.transform.localScale;
				//关闭音频
				musics = prefab.GetComponents<AudioSource>();
				if (musics != null ) {
					
					for (int i =0 ;i<musics.Length;i++) {
						musics[i].Stop();
					}
				}
				//获取动画组件
				animation = prefab.GetComponent<Animation>();
				//点击屏幕开启动画
				if (needGesture) {
					LvCardSingleTap singleTap = prefab.AddComponent<LvCardSingleTap>();
					singleTap.animationLoop = twoAnimationLoop;
					singleTap.audioLoop = twoAudioLoop;
					// The tap component gets the same plane, so StopAugmentation can remove what
					// taps add to it.
					singleTap.movePlane =movePlane;
					singleTap.scrollSpeedX = scrollSpeedX;
					singleTap.scrollSpeedY = scrollSpeedY;
					
					FingerEvent fingerEvent = prefab.AddComponent<FingerEvent>();
					fingerEvent.needScale = needScale;
					fingerEvent.needTranslate = needTranslate;
					fingerEvent.needRotate = needRotate;
					fingerEvent.allRotate = needUpdownRotate;
				}
				
			}
			
			if (effect) {
				effect.emit = false;
			}
			//获取模型追踪对象
			mImageTargetBehaviour = GetComponent<ImageTargetBehaviour> ();
			//获取可追踪物体
			mTrackableBehaviour = GetComponent<TrackableBehaviour>();
			//如果不为空则继续初始化
			if(mTrackableBehaviour) {
				mTrackableBehaviour.RegisterTrackableEventHandler(this);
			}
			
		}
		
		// Update is called once per frame
		void Update () {
			// Locking disables tracking, so no lost event hides the model. On unlock, the model is
			// stopped and hidden before tracking is re-enabled, so it reappears only after a new
			// found event.
			if (StaticValue.isLock) {
				if(mImageTargetBehaviour && mImageTargetBehaviour.enabled){
					mImageTargetBehaviour.enabled = false;
				}
			} else {
				if(mImageTargetBehaviour && !mImageTargetBehaviour.enabled){
					StopAugmentation();
					HideObject();
					mImageTargetBehaviour.enabled = true;
				}
			}
			
		}
		/// <summary>
		/// 物体状态改变回调函数
		/// </summary>
		/// <param name="previousStatus">之前的状态</param>
		/// <param name="newStatus">新的状态</param>
		public void OnTrackableStateChanged(
			TrackableBehaviour.Status previousStatus,
			TrackableBehaviour.Status newStatus)
		{
			if (newStatus == TrackableBehaviour.Status.DETECTED ||
			    newStatus == TrackableBehaviour.Status.TRACKED ||
			    newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
			{
				//如果当前状态为检测到追踪 ，则进行对象追踪
				//调用当前处理方法
				OnTrackingFound();
				start = Time.time;
				
			}
			else
			{
				//当前对象没有追踪
				OnTrackingLost();
				end = Time.time;
				float playTime = end - start;
				
				// start stays 0 until the first found event, so a lost event before any find sends
				// no report. For example, found at 3.0 and lost at 9.5 reports 6.5.
				if(start>0.000001f){
					
					StaticValue.sendMsg("{'what':100,'data':{'eventId':"+502+",'imageTargetName':'"+mImageTargetBehaviour.ImageTarget.Name+"','playTime':'"+playTime+"'}}");
					
				}
				
			}
		}
		
		/// <summary>
		/// 延时开启特效
		/// </summary>
		/// <param name="waitTime">等待特效开启时间</param>
		/// <returns>实体</returns>
		private IEnumerator showPrefab(float waitTime) {
			yield return new WaitForSeconds(waitTime);
			// There is no tracking check here, because OnTrackingLost stops this coroutine
			// instead.
			StartAugmentation();
		}
		/// <summary>
		/// 延时关闭特效
		/// </summary>
		/// <param name="waitTime">等待特效关闭时间</param>
		/// <returns>实体</returns>
		private IEnumerator closeEffect(float waitTime){
			yield return new WaitForSeconds(waitTime);
			effect.emit = false;
		}
		
		/// <summary>
		/// 对象出现延时开启特效
		/// </summary>
		private void OnTrackingFound()
		{
			//开启渲染
			ShowObject();
			
			if (effect) {
				// With the default values, the burst starts now, the model appears after 0.35 s
				// and emission stops at 0.8 s.
				effect.emit = true;
				
				StartCoroutine(showPrefab(prefabShowTime));
				
				StartCoroutine(closeEffect(effectDismissTime));
			} else {
				StartAugmentation();
			}
			Debug.Log("Trackable " +mTrackableBehaviour.TrackableName + " found  trakingNumber:"+StaticValue.trakingNumber);
			
		}
		
		private void OnTrackingLost()
		{
			if (!StaticValue.isLock) {
				// Cancels any pending showPrefab and closeEffect, so the model cannot appear after
				// loss. Emission is then turned off directly, because closeEffect will no longer
				// run.
				StopAllCoroutines();
				if (effect) {
					effect.emit = false;
				}
				StopAugmentation();
				
				HideObject();
				
				// Destroys the TeXiao copy made by StartAugmentation.
				if (two) {
					Destroy(two);
				}
			}
			
			
			Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
			
		}
		
		
		/// <summary>
		/// 对象出现后在改变coll的初始位置
		/// </summary>
		void StartAugmentation() {
			// Only one TeXiao copy exists at a time. The old one is destroyed before a new one is
			// parented here at unit local scale.
			if(TeXiao){
				
				if (two) {
					Destroy(two);
				}
				two = (GameObject)Instantiate(TeXiao, transform.position, transform.rotation);
				
				two.transform.parent = transform;
				two.transform.localScale = new Vector3 (1f, 1f, 1f);
				two.SetActive(true);
			}
			
			if (prefab !=null) {
				prefab.SetActive(true);
				// Restores the transform saved in Start, undoing changes made while the model was
				// shown.
				prefab.transform.localPosition = initPosition;
				prefab.transform.localRotation = initRotation;
				prefab.transform.localScale = initScale;
				
				
				if (animation != null ) {
					animation.wrapMode = firstAnimationLoop;
					animation.Play();
				}
				if (musics != null && musics.Length>0) {
					// A clip that is already playing keeps running instead of restarting.
					if (!musics[0].isPlaying) {
						musics[0].loop = firstAudioLoop;
						musics[0].Play();
					}
				}
			}
			
		}
		
		void StopAugmentation() {
			if (prefab !=null) {
				if (animation != null ) {
					animation.Stop();
				}
				if (musics != null ) {
					
					for (int i =0 ;i<musics.Length;i++) {
						musics[i].Stop();
					}
					
				}
				prefab.SetActive(false);
				//恢复平面缩放效果
				if(movePlane!=null){
					// Removes the TextureOffset a tap may have added to the plane. A later tap
					// adds a new one.
					Destroy(movePlane.GetComponent<TextureOffset>());
				}
				
			}
		}
		/// <summary>
		/// 开启渲染函数
		/// </summary>
		private void ShowObject() {
			//获取所有子物体的渲染组件
			Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
			//获取所有子物体的碰撞组件
			Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
			
			// 打开所有资源的渲染
			foreach (Renderer component in rendererComponents) {
				component.enabled = true;
			}
			
			// 打开所有的碰撞组件
			foreach (Collider component in colliderComponents) {
				component.enabled = true;
			}
		}
		
		/// <summary>
		/// 隐藏渲染函数 
		/// </summary>
		public void HideObject() {
			//获取所有子物体的渲染组件
			Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
			//获取所有子物体的碰撞组件
			Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
			
			// 关闭所有资源的渲染
			foreach (Renderer component in rendererComponents) {
				component.enabled = false;
			} 
			
			// 关闭所有的碰撞组件
			foreach (Collider component in colliderComponents) {
				component.enabled = false;
			}
		}
		
		
		
	}
	
	
}
