/*
 * Attaches to a Vuforia target and, on detection, picks one entry at random from a
 * semicolon-separated path list, loads that prefab from an asset bundle under the persistent data
 * path, and shows it as a child of the target with animation, audio and optional gesture
 * components. Instances are cached per URL, so later detections reuse them instead of loading
 * again. When tracking is lost, the model is stopped, restored to its captured local transform,
 * deactivated and the target's renderers and colliders hidden. While StaticValue.isLock is set,
 * the target behaviour is disabled and a lost target leaves the model in place. OnDestroy unloads
 * the bundle for each listed path.
 */
using System.Collections;
using System.Collections.Generic;

using LitJson;

using UnityEngine;

namespace Vuforia
{    
    /// <summary>
    /// A custom handler that implements the ITrackableEventHandler interface.
    /// </summary>
    public class RandDTEHandler : MonoBehaviour, ITrackableEventHandler {
	
			/// <summary>
			/// 第一个音频是否循环播放
			/// </summary>
			public bool firstAudioLoop = false;
			/// <summary>
			/// 第二个音频是否循环播放
			/// </summary>
			public bool twoAudioLoop = false;
			/// <summary>
			/// 第一次动画循环方式
			/// </summary>
			public WrapMode firstAnimationLoop = WrapMode.Loop;
			/// <summary>
			/// 第二次动画循环方式
			/// </summary>
			public WrapMode twoAnimationLoop = WrapMode.Once;
			/// <summary>
			/// 是否需要手势
			/// </summary>
			public bool needGesture = true;
			/// <summary>
			/// 是否需要缩放
			/// </summary>
			public bool needScale = true;
			/// <summary>
			/// 是否需要位移
			/// </summary>
			public bool needTranslate = true;
			/// <summary>
			/// 是否需要旋转
			/// </summary>
			public bool needRotate = true;
			/// <summary>
			/// 是否所有轴都旋转
			/// </summary>
			public bool needUpdownRotate = false;
			/// <summary>
			/// 爆炸效果关闭时间
			/// </summary>
			public float effectDismissTime = 0.8f;
			/// <summary>
			/// 粒子效果
			/// </summary>
			public EllipsoidParticleEmitter effect;
			/// <summary>
			/// 模型出现时间
			/// </summary>
			public float prefabShowTime = 0.35f;
			/// <summary>
			/// 用于保存模型预设
			/// </summary>
			private Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
	
	
        #region PRIVATE_MEMBER_VARIABLES
        
        private TrackableBehaviour mTrackableBehaviour;
		private ImageTargetBehaviour mImageTargetBehaviour;
		/// <summary>
		/// Semicolon-separated paths relative to the package folder; null means the target has no
		/// augmentation and nothing is loaded.
		/// </summary>
		private string augmentationPath;
		/// <summary>
		/// The instance currently in use, either just instantiated or taken from the prefabs cache.
		/// </summary>
		private GameObject prefab;
		private AudioSource[] musics;
		private Animation animation;
		/// <summary>
		/// Captured in StartAugmentation and written back in StopAugmentation so each showing
		/// starts from the same local pose.
		/// </summary>
		private Vector3 initPosition;
		private Quaternion initRotation;
		private Vector3 initScale;
		/// <summary>
		/// Re-checked after every asynchronous wait so a model is not shown for a target lost while
		/// loading.
		/// </summary>
		private bool isTracking = false;

        #endregion // PRIVATE_MEMBER_VARIABLES

        #region UNITY_MONOBEHAVIOUR_METHODS

        void Start() {
						// The path list is looked up by this object's name.
						augmentationPath = StaticValue.getAugmentationPath(this.gameObject.name);
						// Emission stays off until a load completes while tracked.
						if (effect)
							effect.emit = false;
						mImageTargetBehaviour = (ImageTargetBehaviour)GetComponent (typeof(ImageTargetBehaviour));
						mTrackableBehaviour = (TrackableBehaviour)GetComponent (typeof(TrackableBehaviour));
						if (mTrackableBehaviour) {
								// From here on Vuforia reports status changes through
								// OnTrackableStateChanged.
								mTrackableBehaviour.RegisterTrackableEventHandler (this);
						}
        }

        void Update(){            
            // Locking disables the target behaviour once; OnTrackingLost skips its reset while
            // locked, so the current model stays as it is.
            if(StaticValue.isLock){
                if(mImageTargetBehaviour && mImageTargetBehaviour.enabled == true){
                    mImageTargetBehaviour.enabled = false;
                }
            }else{
                // Only the disabled-to-enabled transition runs this, so on unlock the model is
                // reset and hidden first and reappears only on a new detection.
                if(mImageTargetBehaviour && mImageTargetBehaviour.enabled == false){
                    StopAugmentation();
		    		HideObject();
                    mImageTargetBehaviour.enabled = true;
                }
            }
        }
        
        void OnDestroy() {
		    	if (augmentationPath != null) {
		    			string[] path = augmentationPath.Split (';');
		    			for (int i = 0; i < path.Length; i++) {
		    					string prefabPath = path [i].Trim ();
		    					// The URL is built as in OnTrackingFound, so it names the same
		    					// bundles that were loaded.
		    					AssetBundleManager.Unload ("file://" + Application.persistentDataPath + "/" + StaticValue.packagePath + "/" + prefabPath,true);
		    			}
		    			Debug.Log ("unload...." + augmentationPath);
		    	}
        }
        
        #endregion // UNITY_MONOBEHAVIOUR_METHODS

        #region PUBLIC_METHODS

        
        /// <summary>
        ///     Implementation of the ITrackableEventHandler function called when the
        ///     tracking state changes.
        /// </summary>
        public void OnTrackableStateChanged(
                                        TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus){
             
             // These three statuses count as tracked; every other status is handled as lost.
             if (newStatus == TrackableBehaviour.Status.DETECTED ||
                     newStatus == TrackableBehaviour.Status.TRACKED ||
                     newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED){
                // Set before the handlers run because the coroutines they start read it.
                isTracking = true;
                OnTrackingFound();
            }
            else{
                isTracking = false;
                OnTrackingLost();
            }
		}
        
        #endregion // PUBLIC_METHODS

        #region PRIVATE_METHODS
		IEnumerator showPrefab(float waitTime){
				// The effect plays first; the model appears after prefabShowTime only if the
				// target is still tracked.
				yield return new WaitForSeconds(waitTime);
				if (isTracking)
					StartAugmentation();
		}
		IEnumerator closeEffect(float waitTime){
				yield return new WaitForSeconds(waitTime);
				// Started only when effect is set, so effect is not null here.
				effect.emit = false;
		}
        private void OnTrackingFound()
        {
						ShowObject();
						if (augmentationPath != null) {
								string[] path = augmentationPath.Split (';');
								// The integer Range excludes the upper bound: for "a;b;c" it
								// returns 0, 1 or 2, so each detection may show a different model.
								int randInt = Random.Range (0, path.Length);
								string prefabPath = path [randInt].Trim ();
								// The full URL also serves as the cache key in prefabs.
								StartCoroutine (loadAugmentation ("file://" + Application.persistentDataPath + "/" + StaticValue.packagePath + "/" + prefabPath));
						}
            
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found" +"  trakingNumber:"+StaticValue.trakingNumber);
        }

        private void OnTrackingLost()
        {            
            // While locked, a lost target keeps its model visible.
            if(!StaticValue.isLock){
                StopAugmentation();
		    	HideObject();
            }
            
            
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }


		/// <summary>
		/// 远程下载AR模型资源
		/// </summary>
		/// <returns>The augmentation.</returns>
		/// <param name="url">URL.</param>
		private IEnumerator loadAugmentation(string url){
			GameObject tmpGameObject;
			// A cached instance skips bundle loading entirely.
			if (!prefabs.TryGetValue(url,out tmpGameObject)) {
				AssetBundle bundle = AssetBundleManager.getAssetBundle (url);
				if(bundle==null){
					// Download only when the manager has no bundle, then ask again; if it is still
					// null nothing is shown.
					yield return StartCoroutine (AssetBundleManager.downloadAssetBundle (url));
					bundle=AssetBundleManager.getAssetBundle (url);
				}
				if(bundle!=null){ 				
					// The asset name is the last URL segment, e.g. ".../models/car" loads asset
					// "car".
					string[] strs = url.Split('/');
					if (strs.Length > 1) {
							Debug.Log ("prefabs name:" + strs [strs.Length - 1]);
							//非同步,优化
							AssetBundleRequest request = bundle.LoadAssetAsync (strs [strs.Length - 1], typeof(GameObject));
							yield return request;
							prefab = Instantiate (request.asset) as GameObject;
							// The bundle is released after instantiating; the instance lives on in
							// the cache.
							AssetBundleManager.Unload(url, false);
							if (prefab != null) {
								// Kept inactive until StartAugmentation; only a non-null instance
								// is cached, so a failed load is retried on the next detection.
								prefab.SetActive (false);
								prefabs.Add(url,prefab);
							}
					}
				}
			}else{
				prefab = tmpGameObject;
			}
			// Tracking may have been lost during the yields above.
			if (isTracking && prefab != null) {
				if(effect){
					effect.emit = true;
					StartCoroutine(showPrefab(prefabShowTime));
					StartCoroutine(closeEffect(effectDismissTime));
				}else{
					StartAugmentation();	
				}			
			}

		}
	 

		/// <summary>
		/// 开始添加模型资源
		/// </summary>
		private void StartAugmentation() {
				if (prefab != null) {
						prefab.SetActive (true);
						// The prefab's own local values are read before parenting and reapplied
						// after, so it keeps them relative to the target.
						initPosition = prefab.transform.localPosition;
						initRotation = prefab.transform.localRotation;
						initScale = prefab.transform.localScale;
						prefab.transform.parent = transform;
						prefab.transform.localPosition = initPosition;
						prefab.transform.localRotation = initRotation;
						prefab.transform.localScale = initScale;
						musics = prefab.GetComponents<AudioSource>();
						animation = prefab.GetComponent<Animation>();

						if (needGesture) {
								// These components are added on every start; StopAugmentation
								// destroys them so they do not pile up.
								ModelSingleTap singleTap = prefab.AddComponent<ModelSingleTap> ();
								singleTap.animationLoop = twoAnimationLoop;	
								singleTap.audioLoop  = twoAudioLoop;
								FingerEvent fingerEvent = prefab.AddComponent<FingerEvent> ();
								fingerEvent.needScale = needScale;
								fingerEvent.needTranslate = needTranslate;
								fingerEvent.needRotate = needRotate;
								fingerEvent.allRotate = needUpdownRotate;
						}

						if (animation != null) {
								animation.wrapMode = firstAnimationLoop;
								animation.Play();
						}

						// Only the first audio source plays on start; the two second-stage
						// settings are handed to ModelSingleTap instead.
						if (musics != null && musics.Length > 0 && !musics[0].isPlaying) {	//具备声音文件时播放
								musics[0].loop = firstAudioLoop;
								musics[0].Play();
						}
				}
		}


		/// <summary>
		/// 停止增强现实，模型变为初始化状态
		/// </summary>
		private void StopAugmentation(){
			if(prefab != null){
				if(animation != null){
						animation.Stop();
				}
                
		        if (musics != null) {
		                for (int i = 0; i < musics.Length; i++) {
		                        // Every source is stopped, including any that tap handling
		                        // started.
		                        musics[i].Stop();
		                }
		        }

				Destroy(prefab.GetComponent<ModelSingleTap>());
				Destroy(prefab.GetComponent<FingerEvent>());
				// Restores the pose captured at start, undoing gesture moves, rotations and
				// scaling.
				prefab.transform.localPosition = initPosition;
				prefab.transform.localRotation = initRotation;
				prefab.transform.localScale = initScale;
				// The instance stays cached and parented, ready for the next StartAugmentation.
				prefab.SetActive (false);
			}
		}

			private void ShowObject(){
				// Passing true includes inactive children, so parented prefab renderers are
				// re-enabled too.
				Renderer[] renderComponents = GetComponentsInChildren<Renderer>(true);
				Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
				foreach (Renderer component in renderComponents) {
					component.enabled = true;
				}
				foreach(Collider component in colliderComponents){
					component.enabled = true;
				}
			}
			
	        public void HideObject(){
				// Called from both Update and OnTrackingLost after StopAugmentation; disables
				// every child renderer and collider, active or not.
				Renderer[] renderComponents = GetComponentsInChildren<Renderer>(true);
	            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
				foreach (Renderer component in renderComponents) {
					component.enabled = false;
				}
	            foreach(Collider component in colliderComponents){
	                component.enabled = false;
	            }
			}
        
        #endregion // PRIVATE_METHODS
    }
}
