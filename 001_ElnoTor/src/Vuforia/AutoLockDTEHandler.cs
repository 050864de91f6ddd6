/*
 * Loads and shows a model on an image target the same way as ARDTEHandler, but after the model has
 * been shown once, losing the target no longer hides it. Instead, Update glides the model toward
 * the OverlayPosition object's pose, and a later found event glides it back to its recorded local
 * pose. isFirst separates the first display from later ones: StartAugmentation clears it. Update
 * sets it again when StaticValue.trakingNumber is positive while this target is untracked and its
 * model is active, and hides the model at that point. Tracking events and lock changes set the two
 * mDoAnimation flags, and Update consumes them by interpolating each frame.
 */
using UnityEngine;
using System.Collections;

namespace Vuforia {
	
	public class AutoLockDTEHandler : MonoBehaviour, ITrackableEventHandler {


		/// <summary>
		/// Applied to OverlayPosition as its local pose in Start; the rotation is given as Euler
		/// angles in degrees.
		/// </summary>
		public Vector3 init2DPosition = new Vector3(0, 0, 800);
		public Vector3 init2DRotation = new Vector3(-30, 0, 0);
		public Vector3 init2DScale = new Vector3 (1, 1, 1);
		/// <summary>
		/// Must be assigned, because Start, Update and OnTrackingFound all use it without a null
		/// check.
		/// </summary>
		public GameObject OverlayPosition;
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
		
		private string augmentationPath;
		private GameObject prefab;
		private AudioSource[] musics;
		private Animation animation;
		
		private Vector3 initPosition;
		private Quaternion initRotation;
		private Vector3 initScale;

		private TrackableBehaviour mTrackableBehaviour;
		private ImageTargetBehaviour mImageTargetBehaviour;

		/// <summary>
		/// True until the model has been shown. It chooses between the load-and-hide path and the
		/// glide path in OnTrackingFound and OnTrackingLost.
		/// </summary>
		private bool isFirst = true;
		private bool isTracking = false;

		/// <summary>
		/// At most one glide flag is true at a time, since every assignment that sets one clears
		/// the other.
		/// </summary>
		private bool mDoAnimationTo2D = false;
		private bool mDoAnimationTo3D = false;
		private bool isTraking = false;
		
		private void Start () {
			//初始化加载资源文件
			augmentationPath = StaticValue.getAugmentationPath(gameObject.name);

			if (effect) effect.emit = false;

			#region
			OverlayPosition.transform.localPosition = init2DPosition;
			OverlayPosition.transform.localRotation = Quaternion.Euler (init2DRotation);
			OverlayPosition.transform.localScale = init2DScale;
			#endregion

			mImageTargetBehaviour = GetComponent<ImageTargetBehaviour> ();
			mTrackableBehaviour = GetComponent<TrackableBehaviour>();
			if (mTrackableBehaviour) {
				mTrackableBehaviour.RegisterTrackableEventHandler(this);
			}
		}
		
		private void Update(){
			if (StaticValue.isLock) {
				if (mImageTargetBehaviour && mImageTargetBehaviour.enabled) {
					// Locking freezes the model where it is by cancelling any glide in progress.
					mImageTargetBehaviour.enabled = false;
					mDoAnimationTo2D = false;
					mDoAnimationTo3D = false;
				}
			} else {
				// Unlocking starts a glide toward the overlay pose.
				if (mImageTargetBehaviour && !mImageTargetBehaviour.enabled) {
					mImageTargetBehaviour.enabled = true;

					mDoAnimationTo2D = true;
					mDoAnimationTo3D = false;
				}
			}
			// With no prefab yet there is nothing to move, so any requested glide is dropped
			// rather than run later.
			if (prefab == null) {
				mDoAnimationTo2D = false;
				mDoAnimationTo3D = false;
				return;
			}

			//检测跟踪数量是否变化
			if (prefab.activeInHierarchy && StaticValue.trakingNumber > 0 && !isTraking) {
				StopAugmentation ();
				HideObject ();
				isFirst = true;
			}

			//模拟位移动画
			if(mDoAnimationTo2D) {
				// Using deltaTime*3 as the factor covers a fixed share of the remaining gap each
				// frame; at 60 fps that is about 5 percent, so the motion slows near the end. The
				// glide stops once within 1 world unit.
				prefab.transform.position = Vector3.Lerp(prefab.transform.position, OverlayPosition.transform.position, Time.deltaTime*3f);
				prefab.transform.rotation = Quaternion.Slerp(prefab.transform.rotation, OverlayPosition.transform.rotation, Time.deltaTime*3f);
				if (Vector3.Distance(prefab.transform.position, OverlayPosition.transform.position) <1f) {
					mDoAnimationTo2D = false;

				}
			}else if(mDoAnimationTo3D) {
				// Position and rotation return to the recorded local pose; scale is not animated.
				// The glide stops within 0.01 local units.
				prefab.transform.localPosition = Vector3.Lerp(prefab.transform.localPosition, initPosition, Time.deltaTime*3f);
				prefab.transform.localRotation = Quaternion.Slerp(prefab.transform.localRotation, initRotation, Time.deltaTime*3f);
				if (Vector3.Distance(prefab.transform.localPosition, initPosition) < 0.01f) {
					mDoAnimationTo3D = false;
				}

				
			}
		}
		
		void OnDestroy() {
			if (augmentationPath != null) {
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
			if (newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED ||newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED) {
				// isTraking is the flag that Update, loadAugmentation and showPrefab read.
				isTraking = true;
				OnTrackingFound();
			} else {
				isTraking = false;
				OnTrackingLost();
			}
		}

		IEnumerator showPrefab(float waitTime) {
			yield return new WaitForSeconds (waitTime);
			if (isTraking) StartAugmentation ();
		}
		
		IEnumerator closeEffect(float waitTime) {
			yield return new WaitForSeconds (waitTime);
			effect.emit = false;
		}
		#endregion
		
		#region PRIVATE_METHODS
		private void OnTrackingFound() {
			// Reaching the else branch implies a prefab exists, because only StartAugmentation
			// clears isFirst and it requires a non-null prefab.
			if (isFirst) {
				ShowObject();
				if (augmentationPath != null) {
					StartCoroutine (loadAugmentation ("file://" + Application.persistentDataPath + "/" + StaticValue.packagePath + "/" + augmentationPath));
				}				
			} else {
				// Snapping to the overlay pose first makes the return glide start from the same
				// place every time, even if the outward glide had not finished.
				prefab.transform.position = OverlayPosition.transform.position;
				prefab.transform.rotation = OverlayPosition.transform.rotation;

				mDoAnimationTo2D = false;
				mDoAnimationTo3D = true;
			}
			Debug.Log ("Trackable " + mTrackableBehaviour.TrackableName + " found  trakingNumber:"+StaticValue.trakingNumber);
		}
		
		private void OnTrackingLost() {
			if (!StaticValue.isLock) {
				// Before the first display, a lost event stops and hides the model as in
				// ARDTEHandler; afterwards the model stays visible and glides to the overlay.
				if (isFirst) {
					StopAugmentation ();
					HideObject ();
				} else {
					mDoAnimationTo2D = true;
					mDoAnimationTo3D = false;
				}
			}
			Debug.Log ("Trackable " + mTrackableBehaviour.TrackableName + " lost");
		}
		
		IEnumerator loadAugmentation(string url) {
			if (prefab == null) {
				AssetBundle bundle = AssetBundleManager.getAssetBundle (url);
				if (bundle == null) {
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
							
							prefab.transform.parent = transform;
						}
					}
				}
			}
			
			// isTraking is rechecked because the download and the asset load yield.
			if (isTraking && prefab != null) {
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
				// Clearing isFirst here switches all later tracking events to the glide behaviour.
				isFirst = false;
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
