/*
 * Drives an image target whose model is loaded from an asset bundle on disk. On the first found
 * event, the bundle at persistentDataPath/packagePath/augmentationPath is loaded and its prefab is
 * instantiated under this target. The prefab is hidden and given tap and gesture components. An
 * optional particle burst then plays, and the model is shown with its first animation and first
 * audio. Losing the target stops and hides everything unless StaticValue.isLock is set, and the
 * time the target was visible is sent through StaticValue.sendMsg.
 */
namespace Vuforia
{
	using UnityEngine;
	using System.Collections;
	/// <summary>
	/// for 2D-inside-3d augmentation
	/// </summary>
	public class LvCardDTEHandler : MonoBehaviour, 	ITrackableEventHandler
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
		//自己的特效
		public GameObject TeXiao;
		public float effectDismissTime = 0.8f;
		public float prefabShowTime = 0.35f;
		 
		public string movePlanePath ;
		public float scrollSpeedX = 0.5f;
		public float scrollSpeedY = 0.5f;
		
		private TrackableBehaviour mTrackableBehaviour;
		private ImageTargetBehaviour mImageTargetBehaviour;
		/// <summary>
		/// Bundle file name for this target, looked up by GameObject name in Start. When it is
		/// null, nothing is loaded or unloaded.
		/// </summary>
		private string augmentationPath ;
		private GameObject movePlane;
		
		private GameObject prefab;
		/// <summary>
		/// Set during loadAugmentation so that a found event arriving mid-download does not start a
		/// second load.
		/// </summary>
		private bool isLoading;
		private GameObject two;
		
		private AudioSource[] musics;
		
		private Animation animation;
		
		/// <summary>
		/// Local transform of the prefab just after loading. StartAugmentation restores it every
		/// time the model is shown.
		/// </summary>
		private Vector3 initPosition;
		private Quaternion initRotation;
		private Vector3 initScale;
		
		private bool isTracking;
		/// <summary>
		/// Time.time of the last found event. It stays 0 until the first one, and the lost branch
		/// uses that to skip the report.
		/// </summary>
		private float start;
		private float end;
		
		void Start() {
			augmentationPath = StaticValue.getAugmentationPath (gameObject.name);
			if (effect) {
				effect.emit = false;
			}
			mImageTargetBehaviour = GetComponent<ImageTargetBehaviour> ();
			
			mTrackableBehaviour = GetComponent<TrackableBehaviour> ();
			if (mTrackableBehaviour) {
				mTrackableBehaviour.RegisterTrackableEventHandler (this);
			}
		}
		
		void Update () {
			// Locking freezes the current state: disabling the ImageTargetBehaviour stops
			// tracking, and OnTrackingLost keeps the model while locked. On unlock, the model is
			// stopped and hidden before tracking is re-enabled, so it shows again only after a new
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
		
		void OnDestroy(){
			if (augmentationPath != null) {
				// Passing true also frees objects loaded from the bundle. The URL must match the
				// one built in OnTrackingFound.
				AssetBundleManager.Unload("file://"+Application.persistentDataPath+"/"+StaticValue.packagePath+"/"+augmentationPath,true);
				Debug.Log("unload...."+augmentationPath);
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
				
				isTracking = true;
				OnTrackingFound();
				start = Time.time;
				
			}
			else
			{
				isTracking = false;
				OnTrackingLost();
				end = Time.time;
				// Seconds the target stayed found. For example, found at 12.5 and lost at 20.0
				// gives 7.5.
				float playTime = end - start;
				
				if(start>0.000001f){
					
					StaticValue.sendMsg("{'what':100,'data':{'eventId':501,'imageTargetName':'"+mImageTargetBehaviour.ImageTarget.Name+"','playTime':'"+playTime+"'}}");
					
				}
				
			}
		}
		
		private IEnumerator showPrefab(float waitTime) {
			yield return new WaitForSeconds(waitTime);
			// Tracking may have been lost during the delay, and this check keeps the model hidden
			// in that case.
			if (isTracking) {
				StartAugmentation();
			}
		}
		
		private IEnumerator closeEffect(float waitTime){
			yield return new WaitForSeconds(waitTime);
			effect.emit = false;
		}
		
		private void OnTrackingFound()
		{
			ShowObject();
			
			if (augmentationPath != null) {
				StartCoroutine(loadAugmentation("file://"+Application.persistentDataPath+"/"+StaticValue.packagePath+"/"+augmentationPath));
			} 
			Debug.Log("Trackable " +mTrackableBehaviour.TrackableName + " found  trakingNumber:"+StaticValue.trakingNumber);
			
		}
		
		private void OnTrackingLost()
		{
			if (!StaticValue.isLock) {
				StopAugmentation();
				
				HideObject();
				
				if (two) {
					Destroy(two);
				}
			}
			
			Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
			
			
			
		}
		
		private IEnumerator loadAugmentation(string url) {
			
			// Only the first found event loads. Later events skip to the start step below, with
			// the prefab already in place.
			if (prefab == null && !isLoading) {
				isLoading = true;
				AssetBundle bundle = AssetBundleManager.getAssetBundle(url);
				if(bundle == null){
					// Downloads into the manager's cache and reads the bundle again. If it is
					// still null, nothing is instantiated.
					yield return StartCoroutine( AssetBundleManager.downloadAssetBundle (url));
					bundle = AssetBundleManager.getAssetBundle(url);
				}
				if(bundle != null){
					string[] strs = url.Split('/');
					
					if (strs.Length > 1) {
						// The asset name is the last URL segment. For example, a URL ending in
						// "/cards/lion" loads the GameObject "lion".
						AssetBundleRequest request = (bundle.LoadAssetAsync(strs[strs.Length - 1],typeof(GameObject)));
						yield return request;
						
						prefab = Instantiate(request.asset) as GameObject;
						
						//Clear the cache
						AssetBundleManager.Unload(url, false);
						if(prefab){
							// Kept inactive until StartAugmentation, which may run only after the
							// effect delay.
							prefab.SetActive(false);
							
							initPosition = prefab.transform.localPosition;
							initRotation = prefab.transform.localRotation;
							initScale = prefab.transform.localScale;
							
							musics = prefab.GetComponents<AudioSource>();
							animation = prefab.GetComponent<Animation>();
							prefab.transform.parent = transform;
							//找到需要偏移的平面
							if(!string.IsNullOrEmpty(movePlanePath)){
								//找到实例化过的对象的路径
								Transform trans = gameObject.transform.FindChild(prefab.name+"/"+movePlanePath);
								if(trans)
									movePlane = trans.gameObject;
							}
							
							if (needGesture) {
								LvCardSingleTap singleTap = prefab.AddComponent<LvCardSingleTap>();
								singleTap.animationLoop = twoAnimationLoop;
								singleTap.audioLoop = twoAudioLoop;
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
					}
				}
				isLoading = false;
			}
			
			// Runs on every found event. If a load is still in progress, prefab is null here. The
			// running load then starts the model when it ends, provided the target is still
			// tracked.
			if (isTracking && prefab != null) {
				if (effect) {
					effect.emit = true;
					
					StartCoroutine(showPrefab(prefabShowTime));
					
					StartCoroutine(closeEffect(effectDismissTime));
				} else {
					StartAugmentation();
				}
				
			}
		}
		//对象出现后在改变coll的初始位置
		void StartAugmentation() {
			if(TeXiao){
				// Destroying the previous instance keeps only one TeXiao copy under the target.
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
				// Undoes any change made to the model's transform since loading.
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
		private void ShowObject() {
			
			// The true argument includes inactive children, so the hidden prefab and the TeXiao
			// copy are covered too. The prefab itself stays inactive until StartAugmentation.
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
		
		
		
	}
	
	
}
