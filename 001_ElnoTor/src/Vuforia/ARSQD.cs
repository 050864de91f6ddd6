/*
 * Shows a bundle-loaded 3D augmentation on a Vuforia image target while it is tracked, and hides
 * it when tracking is lost. Start looks up the bundle path for this target. Each found event makes
 * the children visible and runs loadAugmentation, which instantiates the prefab once and then
 * shows it, either at once or after a particle effect. Lost events stop and hide everything unless
 * the shared StaticValue.isLock flag is set. Update disables the target while that flag is set and
 * resets the content when it clears. Tap and gesture components are added to the prefab, with
 * settings copied from this component's fields.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LitJson;

namespace Vuforia
{
    public class ARSQD : MonoBehaviour, ITrackableEventHandler
    {
        /// <summary>
        /// The "first" settings apply to the default play in StartAugmentation, and the "two"
        /// settings go to SanSingleTap for tap-selected clips.
        /// </summary>
        public bool firstAudioLoop;
        public WrapMode firstAnimationLoop=WrapMode.Loop;
        public bool twoAudioLoop;
        public WrapMode twoAnimationLoop=WrapMode.Once;
        public bool needUpdownRotate;
        public EllipsoidParticleEmitter effect;
        public GameObject TeXiao;
        /// <summary>
        /// Searched as prefabName/movePlanePath below this target to find the plane whose texture
        /// scrolls on tap.
        /// </summary>
        public string movePlanePath;
        public bool needGesture=true;
        public bool needScale=true;
        public bool needTranslate=true;
        public bool needRotate=true;
        /// <summary>
        /// Both are seconds after tracking is found; with the defaults, the prefab appears at 0.35
        /// s while the effect keeps emitting until 0.8 s.
        /// </summary>
        public float effectDismissTime = 0.8f;
        public float prefabShowTime = 0.35f;
        public float scrollSpeedX = 0.5f;
        public float scrollSpeedY = 0.5f;
        private TrackableBehaviour mTrackableBehaviour;
        private ImageTargetBehaviour mImageTargetBehaviour;
        /// <summary>
        /// Stays null when StaticValue gives no path for this target's name, and then nothing is
        /// loaded or unloaded.
        /// </summary>
        private string augmentationPath = null;
        /// <summary>
        /// Loaded once and reused by later found events; it is hidden by deactivating, not
        /// destroyed.
        /// </summary>
        private GameObject prefab;
		/// <summary>
		/// The current instance of TeXiao, parented to this target.
		/// </summary>
		private GameObject two;
        private AudioSource[] musics;
        private Animation animation;
        private GameObject movePlane;
        /// <summary>
        /// The captured values are restored on each show.
        /// </summary>
        private Vector3 initPosition;
        private Quaternion initRotation;
        private Vector3 initScale;
        /// <summary>
        /// Set before the found and lost handlers run, and read by the coroutines after their
        /// waits.
        /// </summary>
        private bool isTracking = false;
        void Start()
        {
            augmentationPath = StaticValue.getAugmentationPath(gameObject.name);
            if (effect)
            {
                effect.emit = false;
            }
            mImageTargetBehaviour = GetComponent<ImageTargetBehaviour>();
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }

        void Update()
        {

            // While locked, the target is disabled, and OnTrackingLost leaves the shown content in
            // place.
            if (StaticValue.isLock)//锁屏
            {
                if (mImageTargetBehaviour != null && mImageTargetBehaviour.enabled)
                {
                    mImageTargetBehaviour.enabled = false;
                }
            }
            else//解锁
            {
                // On unlock, the content is stopped and hidden before the target is re-enabled, so
                // it reappears only on the next found event.
                if (mImageTargetBehaviour != null && !mImageTargetBehaviour.enabled)
                {
                    StopAugmentation();
                    HideObject();
                    mImageTargetBehaviour.enabled = true;
                }
            }
        }

        /// <summary>
        /// Unloads this card's bundle when the scene closes.
        /// </summary>
        void OnDestroy()
        {
            if(augmentationPath != null)
            {
                AssetBundleManager.Unload("file://" + Application.persistentDataPath + "/" + StaticValue.packagePath + "/" + augmentationPath, true);
                Debug.Log("unload...." + augmentationPath);
            }
        }

        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
        {
            // EXTENDED_TRACKED counts as found, so content stays while the target is only
            // extended-tracked; every other status counts as lost.
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
              newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus==TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                isTracking = true;
                OnTrackingFound();
            }
            else
            {
                isTracking = false;
                OnTrackingLost();
            }
        }

        IEnumerator showPrefab(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            // Checked after the wait, so a target lost in the meantime does not get its content
            // shown.
            if (isTracking)
                StartAugmentation();
        }

        IEnumerator closeEffect(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            // Only started when effect is set, so effect is non-null here.
            effect.emit = false;
        }

        private void OnTrackingFound()
        {
            // Renderers and colliders are enabled even before the prefab exists; the prefab itself
            // stays inactive until StartAugmentation.
            ShowObject();
            if (augmentationPath != null)
            {
                // The same URL form is used in OnDestroy to unload the bundle.
                StartCoroutine(loadAugmentation("file://" + Application.persistentDataPath + "/" + StaticValue.packagePath + "/" + augmentationPath));
            }

                Debug.Log("Trackable " + mTrackableBehaviour.TrackableName +
                              " found  trakingNumber:" + StaticValue.trakingNumber);

        }

        private void OnTrackingLost()
        {
            // While locked, content stays visible when tracking drops.
            if (!StaticValue.isLock)
            {
                StopAugmentation();
                HideObject();
				// two is destroyed rather than hidden; StartAugmentation makes a new one.
				if(two!=null)
				   Destroy(two);
            }
                Debug.Log("Trackable " + mTrackableBehaviour.TrackableName +
                              " lost");
        }

        /// <summary>
        /// Runs on every found event; loading is skipped once prefab exists, and only the show step
        /// at the end repeats.
        /// </summary>
        IEnumerator loadAugmentation(string url)
        {
            if (prefab == null)
            {

                // A cached bundle is used when present. Otherwise the download coroutine is
                // awaited and the cache queried again; if the bundle is still missing, prefab
                // stays null.
                AssetBundle bundle = AssetBundleManager.getAssetBundle(url);
                if (bundle == null)
                {
                    yield return StartCoroutine(AssetBundleManager.downloadAssetBundle(url));
                    bundle = AssetBundleManager.getAssetBundle(url);
                }

                if (bundle != null)
                {
                    // The asset name is the last URL segment; for example, an augmentationPath
                    // ending in "x/car" loads the asset "car".
                    string[] strs = url.Split(new char[1] { '/' });
                    if (strs.Length > 1)
                    {
                        Debug.Log("prefabs name:" + strs[strs.Length - 1]);
                        AssetBundleRequest request = bundle.LoadAssetAsync(strs[strs.Length - 1], typeof(GameObject));
                        yield return request;

                        prefab = Instantiate(request.asset) as GameObject;
						// Unloading with false drops the bundle but keeps the instantiated
						// objects.
						AssetBundleManager.Unload(url, false);
                        if (prefab)
                        {
                            prefab.SetActive(false);
                            // The transform is captured before parenting, so the prefab's own root
                            // values are later applied relative to this target.
                            initPosition = prefab.transform.localPosition;
                            initRotation = prefab.transform.localRotation;
                            initScale = prefab.transform.localScale;
                            musics = prefab.GetComponents<AudioSource>();
                            animation = prefab.GetComponent<Animation>();
                            prefab.transform.parent = transform;
                            if (movePlanePath != null)
                            {
                                // The prefab name is prefixed because the search starts at this
                                // transform; if nothing is found, movePlane stays null and no
                                // scrolling is set up.
                                Transform trans = transform.FindChild(prefab.name+"/"+movePlanePath);

                                if (trans)
                                {
                                    movePlane=trans.gameObject;
                                }
                            }

                            if (needGesture)
                            {
                                // The tap handler gets the "two" loop settings and the scroll
                                // speeds; FingerEvent gets the gesture switches.
                                SanSingleTap SanSingleTap=prefab.AddComponent<SanSingleTap>();
                                SanSingleTap.animationLoop = twoAnimationLoop;
                                SanSingleTap.audioLoop = twoAudioLoop;
                                SanSingleTap.movePlane=movePlane;
                                SanSingleTap.scrollSpeedX = scrollSpeedX;
                                SanSingleTap.scrollSpeedY = scrollSpeedY;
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

            // Tracking may have been lost during the download, so content is only shown if the
            // target is still tracked.
            if (isTracking&&prefab!=null)
            {
                if (effect)
                {
                    // With an effect, it emits first and the prefab follows after prefabShowTime.
                    effect.emit = true;
                    StartCoroutine(showPrefab(prefabShowTime));
                    StartCoroutine(closeEffect(effectDismissTime));
                }
                else {
                    StartAugmentation();
                }
            }
        }
		
			
        private void StartAugmentation()
        {
			// A new TeXiao instance is made on each show, replacing the one kept in two, which is
			// destroyed on loss.
			if(TeXiao)
			{
			if(two!=null)
			   Destroy(two);
			two=(GameObject)Instantiate(TeXiao,transform.position,transform.rotation);
			two.transform.parent=transform;
			two.transform.localScale=new Vector3(1f,1f,1f);
			two.SetActive(true);
			}
            if (prefab != null)
            {
                prefab.SetActive(true);
                // Restoring the captured transform discards any gesture move, rotation or scale
                // from the previous show.
                prefab.transform.localPosition = initPosition;
                prefab.transform.localRotation = initRotation;
                prefab.transform.localScale = initScale;
                if (animation != null)
                {
                    animation.wrapMode = firstAnimationLoop;
                    animation.Play();
                }
                // Only the first audio source plays on show, and only if it is not already
                // playing.
                if (musics != null && musics.Length > 0 && !musics[0].isPlaying)
                {
                    musics[0].loop = firstAudioLoop;
                    musics[0].Play();
                }
            }
        }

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
                if (movePlane != null)
                {
                    // Removing the TextureOffset stops the scroll; SanSingleTap adds it again on
                    // the next tap.
                    Destroy(movePlane.GetComponent<TextureOffset>());
                }
            }
        }

        private void ShowObject()
        {
            // Passing true includes inactive children, so the inactive prefab's renderers are
            // switched too.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Enable rendering:
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = true;
            }

            // Enable colliders:
            foreach (Collider component in colliderComponents)
            {
                component.enabled = true;
            }
        }

        
        /// <summary>
        /// Also called from Update on unlock.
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

    }

}
