/*
 * Shows a 3D model loaded from an asset bundle on a Vuforia image target while the target is
 * tracked, and hides it when tracking is lost. Start registers the component as the trackable's
 * event handler. OnTrackableStateChanged sets isTracking and calls OnTrackingFound or
 * OnTrackingLost. A found event starts loadAugmentation, which instantiates the prefab once,
 * records its pose, adds gesture components, and then shows it either directly or after a particle
 * effect. Update polls StaticValue.isLock: locking disables the image target, and unlocking stops
 * and hides the model before tracking is re-enabled.
 */
using UnityEngine;
using System.Collections;

namespace Vuforia {
	
	public class ARDTEHandler : MonoBehaviour, ITrackableEventHandler {

		/// <summary>
		/// StartAugmentation uses the "first" loop settings when the model appears;
		/// loadAugmentation hands the "two" settings to ModelSingleTap.
		/// </summary>
		public bool firstAudioLoop = false;
		public bool twoAudioLoop = false;
		public WrapMode firstAnimationLoop = WrapMode.Loop;
		public WrapMode twoAnimationLoop = WrapMode.Once;

		/// <summary>
		/// needGesture decides whether ModelSingleTap and FingerEvent are added; the other flags
		/// are copied to FingerEvent only when it is true.
		/// </summary>
		public bool needGesture = true;
		public bool needScale = true;
		public bool needTranslate = true;
		public bool needRotate = true;
		public bool needUpdownRotate = false;
		public EllipsoidParticleEmitter effect;

		/// <summary>
		/// Both delays are counted from the moment emission starts, so with the defaults the model
		/// appears at 0.35 s and the effect stops at 0.8 s.
		/// </summary>
		public float effectDismissTime = 0.8f;
		public float prefabShowTime = 0.35f;

		private TrackableBehaviour mTrackableBehaviour;
		private ImageTargetBehaviour mImageTargetBehaviour;
		private string augmentationPath;
		private GameObject prefab;
		private AudioSource[] musics;
		private Animation animation;

		/// <summary>
		/// Recorded once right after instantiation and restored by StartAugmentation each time the
		/// model is shown, so gesture changes do not carry over.
		/// </summary>
		private Vector3 initPosition;
		private Quaternion initRotation;
		private Vector3 initScale;
		
		/// <summary>
		/// The coroutines read this after their waits, so a model is not shown if the target was
		/// lost in the meantime.
		/// </summary>
		private bool isTracking = false;
		
		private void Start () {
			//初始化加载资源文件
			augmentationPath = StaticValue.getAugmentationPath(gameObject.name);
			
			// Emission stays off until a loaded model is about to be shown.
			if (effect) effect.emit = false;
			
			mImageTargetBehaviour = GetComponent<ImageTargetBehaviour> ();
			mTrackableBehaviour = GetComponent<TrackableBehaviour>();
			if (mTrackableBehaviour) {
				mTrackableBehaviour.RegisterTrackableEventHandler(this);
			}
		}
		
		private void Update(){
			// Each branch acts only on the frame the lock state changes, because of the enabled
			// checks.
			if (StaticValue.isLock) {
				if (mImageTargetBehaviour && mImageTargetBehaviour.enabled) {
					mImageTargetBehaviour.enabled = false;
				}
			} else {
				// The model is stopped and hidden before tracking resumes, so it returns only on a
				// new found event.
				if (mImageTargetBehaviour && !mImageTargetBehaviour.enabled) {
					StopAugmentation();
					HideObject();
					mImageTargetBehaviour.enabled = true;
				}
			}
		}
		
		void OnDestroy() {
			if (augmentationPath != null) {
				// Builds the same URL as OnTrackingFound so that the same bundle key is unloaded.
				AssetBundleManager.Unload("file://" + Application.persistentDataPath + "/" + StaticValue.packagePath + "/" + augmentationPath, true);
				Debug.Log("unload...."+augmentationPath);
			}
		}
		
		#region PUBLIC_METHODS
		/// <summary>
		/// Implementation of the ITrackableEventHandler function called when the
		/// tracking state changes.
		/// </summary>	
		public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus,TrackableBehaviour.Status newStatus) {
			// DETECTED, TRACKED and EXTENDED_TRACKED count as found; any other status counts as
			// lost.
			if (newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED ||newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED) {
				isTracking = true;
				OnTrackingFound();
			} else {
				isTracking = false;
				OnTrackingLost();
			}
		}

		IEnumerator showPrefab(float waitTime) {
			yield return new WaitForSeconds (waitTime);
			if (isTracking) StartAugmentation ();
		}

		IEnumerator closeEffect(float waitTime) {
			yield return new WaitForSeconds (waitTime);
			effect.emit = false;
		}
		#endregion
		
		#region PRIVATE_METHODS
		private void OnTrackingFound() {
			ShowObject ();
			// A null path means StaticValue gave no augmentation for this object's name, so only
			// the child renderers and colliders are enabled.
			if (augmentationPath != null) {
				StartCoroutine (loadAugmentation ("file://" + Application.persistentDataPath + "/" + StaticValue.packagePath + "/" + augmentationPath));
			}
			Debug.Log ("Trackable " + mTrackableBehaviour.TrackableName + " found  trakingNumber:"+StaticValue.trakingNumber);
		}
	
		private void OnTrackingLost() {
			// While locked, a lost event leaves the model visible.
			if (!StaticValue.isLock) {
				StopAugmentation ();
				HideObject ();
			}
			Debug.Log ("Trackable " + mTrackableBehaviour.TrackableName + " lost");
		}
		
		IEnumerator loadAugmentation(string url) {
			// The prefab is built only once; later found events go straight to the show step at
			// the end.
			if (prefab == null) {
				AssetBundle bundle = AssetBundleManager.getAssetBundle (url);
				if (bundle == null) {
					// On a cache miss the bundle is downloaded and queried again; if it is still
					// null, nothing is shown.
					yield return StartCoroutine (AssetBundleManager.downloadAssetBundle (url));
					bundle = AssetBundleManager.getAssetBundle (url);
				}
				
				if (bundle != null) {
					// The asset name is the last URL segment, e.g. ".../pkg/car" loads the asset
					// "car".
					string[] strs = url.Split('/');
					if (strs.Length > 1) {
						Debug.Log("prefabs name:"+strs[strs.Length-1]);
						AssetBundleRequest request = bundle.LoadAssetAsync (strs[strs.Length-1],typeof(GameObject));
						yield return request;
						
						prefab = Instantiate (request.asset) as GameObject;
						AssetBundleManager.Unload (url, false);
						
						if (prefab) {
							// Kept inactive until StartAugmentation, so it cannot appear before
							// the tracking check and the effect delay.
							prefab.SetActive(false);
							initPosition = prefab.transform.localPosition;
							initRotation = prefab.transform.localRotation;
							initScale = prefab.transform.localScale;
							//含有音视频
							musics = prefab.GetComponents<AudioSource>();
							animation = prefab.GetComponent<Animation>();
							if (needGesture) {
								ModelSingleTap singleTap = prefab.AddComponent<ModelSingleTap>();
								singleTap.animationLoop = twoAnimationLoop;
								singleTap.audioLoop = twoAudioLoop;
								FingerEvent fingerEvent = prefab.AddComponent<FingerEvent>();
								fingerEvent.needScale = needScale;
								fingerEvent.needTranslate = needTranslate;
								fingerEvent.needRotate = needRotate;
								fingerEvent.allRotate = needUpdownRotate;
							}
						
							// The recorded pose is later applied as a local pose under this
							// target, so the model follows the target.
							prefab.transform.parent = transform;
						}
					}
				}
			}
			
			// isTracking is checked again because the download and the asset load both yield, and
			// tracking may have been lost during them.
			if (isTracking && prefab != null) {
				if (effect) {
					effect.emit = true;
					StartCoroutine(showPrefab(prefabShowTime));
					StartCoroutine(closeEffect(effectDismissTime));
				} else {
					StartAugmentation ();
				}
			}
		}
		//开始展示模型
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
				//用于视频视频文件
				if (musics != null && musics.Length > 0 && !musics[0].isPlaying) {
					musics[0].loop = firstAudioLoop;
					musics[0].Play();
				}
			}
		}
		
		private void StopAugmentation() {
			if (prefab != null) {
				if (animation != null) {
					animation.Stop();
				}
				if (musics != null) {
					for (int i=0;i<musics.Length ;i++ ) {
						musics[i].Stop();
					}
				}
				prefab.SetActive(false);
			}
		}
		
		private void ShowObject() {
			
			// Enable rendering:
			var rendererComponents = GetComponentsInChildren<Renderer>(true);
			var colliderComponents = GetComponentsInChildren<Collider>(true);
			foreach (Renderer component in rendererComponents) {
				component.enabled = true;
			}
			// Enable colliders:
			foreach (Collider component in colliderComponents) {
				component.enabled = true;
			}
		}
		
		public void HideObject() {
			// Disable rendering:
			var rendererComponents = GetComponentsInChildren<Renderer>(true);
			var colliderComponents = GetComponentsInChildren<Collider>(true);
			foreach (Renderer component in rendererComponents) {
				component.enabled = false;
			}
			
			// Disable colliders:
			foreach (Collider component in colliderComponents) {
				component.enabled = false;
			}
		}
		#endregion
	}
}
