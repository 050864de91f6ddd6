/*
 * Shows a prefab from an asset bundle on an image target while the target is tracked, and hides it
 * when tracking is lost. Start builds the bundle path from the GameObject name and registers for
 * tracking events. OnTrackableStateChanged records isTracking and routes to OnTrackingFound or
 * OnTrackingLost. Found starts loadAugmentation, which loads and instantiates the prefab on first
 * use and caches it; then it either plays the particle effect with a delayed show or shows the
 * prefab at once. Update disables the image target while StaticValue.isLock is set, and OnDestroy
 * unloads the bundle by the same URL.
 */
using UnityEngine;
using System.Collections;

namespace Vuforia
{
    public class CybevanCardDTEHandler : MonoBehaviour, ITrackableEventHandler
    {
        /// <summary>
        /// Applied as the animation's wrapMode each time StartAugmentation shows the prefab.
        /// </summary>
        public WrapMode firstAnimationLoop = WrapMode.Loop;
        public WrapMode twoAnimationLoop = WrapMode.Once;
        public bool firstAudioLoop = false;
        public bool twoAudioLoop = false;

        /// <summary>
        /// When true, the loaded prefab gets ZallariaFingerTap and FingerEvent components, and the
        /// four flags below are copied into FingerEvent; needUpdownRotate goes to allRotate.
        /// </summary>
        public bool needGesture = true;
        public bool needUpdownRotate = false;
        public bool needScale = true;
        public bool needTranslate = true;
        public bool needRotate = true;
        
        /// <summary>
        /// Optional. When set, emission starts on each show, the prefab appears after
        /// prefabShowTime seconds and emission stops after effectDismissTime; with the defaults the
        /// prefab appears at 0.35 s while particles run on to 0.8 s.
        /// </summary>
        public EllipsoidParticleEmitter effect;
        public float effectDismissTime = 0.8f;

        public float prefabShowTime = 0.35f;

        private TrackableBehaviour mTrackableBehaviour;
        private ImageTargetBehaviour mImageTargetBehaviour;

        /// <summary>
        /// Null means no bundle is loaded on detection and nothing is unloaded on destroy.
        /// </summary>
        private string augmentationPath;
        /// <summary>
        /// Instantiated once and reused across tracking cycles; loadAugmentation skips loading
        /// while this is non-null.
        /// </summary>
        private GameObject prefab;
        private AudioSource[] musics;
        private Animation animation;
        /// <summary>
        /// Read before the prefab is parented, so these are its root-level values, later written
        /// back as local values under this object.
        /// </summary>
        private Vector3 initPosition;
        private Quaternion initRotation;
        private Vector3 initScale;

        /// <summary>
        /// Read after the asynchronous load and after the show delay, so a prefab that becomes
        /// ready after tracking was lost stays hidden.
        /// </summary>
        private bool isTracking;

        void Start()
        {
            augmentationPath = StaticValue.getAugmentationPath(this.gameObject.name);
            if (effect)
                effect.emit = false;

            mImageTargetBehaviour = GetComponent<ImageTargetBehaviour>();
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // While locked, the image target is switched off, and OnTrackingLost leaves the prefab
            // showing. After unlock the prefab is stopped and hidden before tracking is
            // re-enabled, so it reappears only on a fresh detection.
            if (StaticValue.isLock)
            {
                if (mImageTargetBehaviour && mImageTargetBehaviour.enabled)
                {
                    mImageTargetBehaviour.enabled = false;
                }
            }
            else
            {
                if (mImageTargetBehaviour && mImageTargetBehaviour.enabled == false)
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
                // This URL must be built exactly as in OnTrackingFound to unload the same bundle.
                AssetBundleManager.Unload("file://" +
                                               Application.persistentDataPath + "/" + 
                                               StaticValue.packagePath + "/" +
                                               augmentationPath, true);
                Debug.Log("unload...." + augmentationPath);
            }
        }

        /// <summary>
        /// Implementation of the ITrackableEventHandler function called when the
        /// tracking state changes.
        /// </summary>
        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
        {
            // DETECTED, TRACKED and EXTENDED_TRACKED count as found; every other status counts as
            // lost.
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                // Set before OnTrackingFound so that coroutines it starts see the current state.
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
            // Tracking may have been lost during the wait.
            if (isTracking) StartAugmentation();
        }

        IEnumerator closeEffect(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            effect.emit = false;
        }

        private void OnTrackingFound()
        {
            // Enables renderers and colliders under the target; the prefab itself stays inactive
            // until StartAugmentation.
            ShowObject();
            // Each detection starts a new load; once the prefab is cached it goes straight to the
            // show step.
            if (augmentationPath != null)
                StartCoroutine(loadAugmentation("file://" +
                                               Application.persistentDataPath + "/" + 
                                               StaticValue.packagePath + "/" +
                                               augmentationPath));
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found  trakingNumber:" + StaticValue.trakingNumber);
        }

        private void OnTrackingLost()
        {
            if (StaticValue.isLock == false)
            {
                StopAugmentation();
                HideObject();
            }

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }

        private IEnumerator loadAugmentation(string url)
        {
            if (prefab == null)
            {
                AssetBundle bundle = AssetBundleManager.getAssetBundle(url);
                if (bundle == null)
                {//Load Asset Through Assetbundlemanager
                    // Downloads only when the manager holds no bundle for this URL, then queries
                    // again; if it is still null nothing is shown.
                    yield return StartCoroutine(AssetBundleManager.downloadAssetBundle(url));
                    bundle = AssetBundleManager.getAssetBundle(url);
                }
                
                if (bundle != null)
                {
                    // The asset name is the last URL segment, e.g. an augmentationPath of "a/b"
                    // loads asset "b".
                    string[] strs = url.Split('/');
                    if (strs.Length > 1)
                    {
                        Debug.Log("prefabs name:" + strs[strs.Length - 1]);
                        AssetBundleRequest request = bundle.LoadAssetAsync(strs[strs.Length - 1], typeof(GameObject));
                        yield return request;

                        // The instance is kept after the bundle is unloaded with false.
                        prefab = Instantiate(request.asset) as GameObject;
                        AssetBundleManager.Unload(url, false);
                        if (prefab)
                        {
                            // Kept inactive until StartAugmentation, which also resets its
                            // transform.
                            prefab.SetActive(false);
                            
                            initPosition = prefab.transform.localPosition;
                            initRotation = prefab.transform.localRotation;
                            initScale = prefab.transform.localScale;

                            musics = prefab.GetComponents<AudioSource>();
                            animation = prefab.GetComponent<Animation>();

                            if (needGesture)
                            {
                                ZallariaFingerTap modelSingleTap = prefab.AddComponent<ZallariaFingerTap>();
                                FingerEvent fingerEvent = prefab.AddComponent<FingerEvent>();
                                fingerEvent.needScale = needScale;
                                fingerEvent.needTranslate = needTranslate;
                                fingerEvent.needRotate = needRotate;
                                fingerEvent.allRotate = needUpdownRotate;
                            }

                            // Parented to the target so it follows it and falls under ShowObject
                            // and HideObject.
                            prefab.transform.parent = this.transform;
                        }

                        
                       
                    }
                }
            }

            // Rechecked after the awaits, since tracking may have ended while loading.
            if (isTracking && prefab != null)
            {
                if (effect)
                {
                    // Trigger Particle effect
                    effect.emit = true;
                    // Delay to show prefab
                    StartCoroutine(showPrefab(prefabShowTime));
                    // Delay to close effect
                    StartCoroutine(closeEffect(effectDismissTime));
                }
                else { StartAugmentation(); }
                
            }
        }

        /// <summary>
        /// Activates the prefab, resets it to its captured pose, undoing gesture moves from the
        /// previous show, and restarts its animation.
        /// </summary>
        private void StartAugmentation()
        {
            if (prefab != null)
            {
                prefab.SetActive(true);

                // Restore the position to the original status
                prefab.transform.localPosition = initPosition;
                prefab.transform.localRotation = initRotation;
                prefab.transform.localScale = initScale;

                if (animation != null)
                {
                    //set animation
                    animation.wrapMode = firstAnimationLoop;
                    animation.Play();
                }
            }

        }

        /// <summary>
        /// Does nothing before the prefab is loaded; otherwise stops the animation and every
        /// AudioSource on the prefab root, then deactivates it.
        /// </summary>
        private void StopAugmentation()
        {
            if (prefab != null)
            {
                // Stop animation & sound
                if (animation != null) animation.Stop();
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
            // includeInactive is true so components on inactive children are switched too.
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
        /// Public, and also called from Update when the lock is released.
        /// </summary>
        public void HideObject()
        {
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Disable rendering:
            foreach (Renderer component in rendererComponents)
            {
                    component.enabled = false;
            }

            // Disable colliders:
            foreach (Collider component in colliderComponents)
            {
                    component.enabled = false;
            }
        }

    }
}
