/*
 * Reacts to Vuforia image-target tracking changes by loading, showing and tearing down an
 * augmentation prefab from a locally stored asset bundle. Start gets a bundle path from the
 * object's name and registers with the TrackableBehaviour, and OnTrackableStateChanged then routes
 * found and lost events. On a found event, loadAugmentation gets the bundle from the manager or
 * downloads it and instantiates the prefab named after the last path segment. It caches the
 * prefab's transform, audio and animation, adds gesture components and starts it, optionally after
 * a particle effect delay. On loss, or when the static lock is released, StopAugmentation destroys
 * the prefab and unloads the bundle, so the next found event loads it again.
 */
using UnityEngine;
using System.Collections;
namespace Vuforia
{
    /// <summary>
    /// 
    /// A custom handler that implements the ITrackableEventHandler interface.
    /// </summary>
    public class ARSDTEHandler : MonoBehaviour,
                                ITrackableEventHandler
    {
        #region PUBLIC_MEMBER_VARIABLES
        /// <summary>
        /// Wrap mode and looping for the prefab's own animation and first audio source when it
        /// starts; the two* counterparts are handed to the SanSingleTap component instead.
        /// </summary>
        public WrapMode firstAnimationLoop = WrapMode.Loop;
        public bool firstAudioLoop = false;
        public WrapMode twoAnimationLoop = WrapMode.Once;
        public bool twoAudioLoop = false;
        /// <summary>
        /// When false, no SanSingleTap or FingerEvent is added, so the scale, translate and rotate
        /// flags below have no effect.
        /// </summary>
        public bool needGesture = true;
        public bool needScale = true;
        public bool needTranslate = true;
        public bool needRotate = true;
        public bool needUpdownRotate = false;
        public EllipsoidParticleEmitter effect = null;
        /// <summary>
        /// Seconds from the found event until the emitter is switched off; prefabShowTime is the
        /// delay before the prefab appears. Both apply only when effect is set.
        /// </summary>
        public float effectDismissTime = 0.8f;
        public float prefabShowTime = 0.35f;
        /// <summary>
        /// Optional prefab instantiated as the child two on each start; it is destroyed and
        /// replaced on every restart and on loss.
        /// </summary>
        public GameObject TeXiao = null;
        /// <summary>
        /// Path below the instantiated prefab used to find the child handed to SanSingleTap as
        /// movePlane; null skips the lookup.
        /// </summary>
        public string movePlanePath = null;
        public float scrollSpeedX = 0.5f;
        public float scrollSpeedY = 0.5f;
        #endregion // PUBLIC_MEMBER_VARIABLES

        #region PRIVATE_MEMBER_VARIABLES
        private TrackableBehaviour mTrackableBehaviour;
        private ImageTargetBehaviour mImageTargetBehaviour = null;
        /// <summary>
        /// Relative bundle path from StaticValue for this target's name; null means no augmentation
        /// is loaded and nothing is unloaded on destroy.
        /// </summary>
        private string augmentationPath = null;
        /// <summary>
        /// Live instance of the loaded prefab; null until loading finishes and again after
        /// StopAugmentation, which makes the next found event reload the bundle.
        /// </summary>
        private GameObject prefab = null;
        private GameObject two = null;
        private AudioSource[] musics = null;
        private Animation animation;
        private GameObject movePlane;
        /// <summary>
        /// Local transform captured right after instantiation; each StartAugmentation resets the
        /// prefab to these values.
        /// </summary>
        private Vector3 initPosition;
        private Quaternion initRotation;
        private Vector3 initScale;
        /// <summary>
        /// Written by OnTrackableStateChanged and read after waits and downloads, so a prefab is
        /// not started if the target was lost in the meantime.
        /// </summary>
        private bool isTracking = false;
        #endregion // PRIVATE_MEMBER_VARIABLES


        #region UNTIY_MONOBEHAVIOUR_METHODS

        void Start()
        {
            augmentationPath = StaticValue.getAugmentationPath(gameObject.name);
            if (effect)
            {
                // The emitter stays off until a found event with a loaded prefab switches it on.
                effect.emit = false;
            }
            mImageTargetBehaviour = (ImageTargetBehaviour)GetComponent<ImageTargetBehaviour>();
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();

            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }

        }

        // Update is called once per frame
        void Update()
        {
            // While StaticValue.isLock is set, the image target is disabled so tracking stops and
            // OnTrackingLost leaves the augmentation in place. When the lock clears, the
            // augmentation is torn down and tracking re-enabled, so a new found event reloads it.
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

        void OnDestroy()
        {
            if (augmentationPath != null)
            {
                // Passing true here, as in StopAugmentation, differs from the false used right
                // after instantiation in loadAugmentation; the URL is built the same way as in
                // OnTrackingFound.
                AssetBundleManager.Unload("file://" + Application.persistentDataPath + "/" + StaticValue.packagePath + "/" + augmentationPath, true);
                Debug.Log("unload...." + augmentationPath);
            }
        }
        #endregion // UNTIY_MONOBEHAVIOUR_METHODS

        #region PUBLIC_METHODS
        public void OnTrackableStateChanged(
                                        TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus)
        {
            // DETECTED, TRACKED and EXTENDED_TRACKED count as found; every other status counts as
            // lost.
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                // Play audio when target is found
                isTracking = true;
                OnTrackingFound();
            }
            else
            {
                // Stop audio when target is lost
                isTracking = false;
                OnTrackingLost();
            }
        }

        /// <summary>
        /// Delays the start so the particle effect plays first; isTracking is checked again because
        /// the target may be lost during the wait.
        /// </summary>
        private IEnumerator showPrefab(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            if (isTracking)
            {
                StartAugmentation();
            }
        }

        private IEnumerator closeEffect(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            // Only started when effect is set, so effect is not null here.
            effect.emit = false;
        }
        #endregion // PUBLIC_METHODS

        #region PRIVATE_METHODS
        /// <summary>
        /// Renderers are enabled before loading, and each found event starts a new load coroutine
        /// that reuses the prefab if it already exists.
        /// </summary>
        private void OnTrackingFound()
        {
            ShowObject();
            if (augmentationPath != null)
            {
                StartCoroutine(loadAugmentation("file://" + Application.persistentDataPath + "/" + StaticValue.packagePath + "/" + augmentationPath));
            }
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName +
                                " found  trakingNumber:" + StaticValue.trakingNumber);
        }


        private void OnTrackingLost()
        {
            // Under the lock nothing is torn down, so the augmentation stays as it is while
            // tracking is lost.
            if (!StaticValue.isLock)
            {
                StopAugmentation();
                HideObject();
                if (two)
                {
                    Destroy(two);
                }
            }
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }

        private IEnumerator loadAugmentation(string url)
        {
            // A prefab that already exists skips loading and goes straight to the start logic
            // below.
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
                    // The asset name is the last URL segment, so a URL ending in "/pkg/car" loads
                    // the asset "car" from the bundle.
                    string[] strs = url.Split('/');
                    if (strs.Length > 1)
                    {
                        Debug.Log("prefabs name:" + strs[strs.Length - 1]);
                        AssetBundleRequest request = bundle.LoadAssetAsync(strs[strs.Length - 1], typeof(GameObject));
                        yield return request;
                        prefab = Instantiate(request.asset) as GameObject;
                        AssetBundleManager.Unload(url, false);
                        if (prefab)
                        {
                            // Kept inactive until StartAugmentation, so it does not appear before
                            // the effect delay ends.
                            prefab.SetActive(false);
                            // The transform is read before parenting, so StartAugmentation later
                            // applies these instantiated values as local values relative to this
                            // target.
                            initPosition = prefab.transform.localPosition;
                            initRotation = prefab.transform.localRotation;
                            initScale = prefab.transform.localScale;
                            musics = prefab.GetComponents<AudioSource>();


                            animation = prefab.GetComponent<Animation>();
                            prefab.transform.parent = transform;

                            if (movePlanePath != null)
                            {
                                // FindChild searches from this target, so the path starts with the
                                // instance name, which includes the "(Clone)" suffix Unity adds on
                                // instantiation.
                                Transform movePlaneTrans = transform.FindChild(prefab.name + "/" + movePlanePath);
                                if (movePlaneTrans)
                                {
                                    movePlane = movePlaneTrans.gameObject;
                                }
                            }
                            if (needGesture)
                            {
                                // The two* settings, move plane and scroll speeds go to
                                // SanSingleTap; the scale, translate and rotate flags go to
                                // FingerEvent.
                                SanSingleTap tap = prefab.AddComponent<SanSingleTap>();
                                tap.animationLoop = twoAnimationLoop;
                                tap.audioLoop = twoAudioLoop;
                                tap.movePlane = movePlane;
                                tap.scrollSpeedX = scrollSpeedX;
                                tap.scrollSpeedY = scrollSpeedY;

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
            // Runs both after a new load and when the prefab already existed; if tracking was lost
            // during the download, nothing starts.
            if (isTracking && prefab != null)
            {
                if (effect)
                {
                    // With an effect, the emitter runs, the prefab appears after prefabShowTime
                    // and the emitter stops after effectDismissTime; with the defaults that is
                    // 0.35 s and 0.8 s.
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

        /// <summary>
        /// Recreates the TeXiao object each time, then activates the prefab, resets its transform
        /// and plays its animation. Only musics[0] is started, and only when it is not already
        /// playing, so repeated calls do not restart it.
        /// </summary>
        private void StartAugmentation()
        {
            if (TeXiao)
            {
                if (two)
                    Destroy(two);
                two = Instantiate(TeXiao, transform.position, transform.rotation) as GameObject;
                two.transform.parent = transform;
                two.transform.localScale = new Vector3(1, 1, 1);
                two.SetActive(true);
            }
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
                if (musics != null && musics.Length > 0)
                {
                    if (!musics[0].isPlaying)
                    {
                        musics[0].loop = firstAudioLoop;
                        musics[0].Play();
                    }
                }
            }
        }

        /// <summary>
        /// Undoes what loadAugmentation built: stops all audio and animation, removes the
        /// TextureOffset on the move plane, destroys the prefab and unloads the bundle with true,
        /// then asks Unity to free unused assets and collect garbage. Does nothing when no prefab
        /// exists.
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

                if (movePlane != null)
                {
                    Destroy(movePlane.GetComponent<TextureOffset>());
                }

                Destroy(prefab);
                prefab = null;

                AssetBundleManager.Unload("file://" + Application.persistentDataPath + "/" + StaticValue.packagePath + "/" + augmentationPath, true);
                Resources.UnloadUnusedAssets();
                System.GC.Collect();

            }
        }


        /// <summary>
        /// The true argument includes inactive children, so components under objects that are
        /// currently inactive are enabled as well.
        /// </summary>
        private void ShowObject()
        {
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
        /// Also called from Update when the lock clears; disables every renderer and collider below
        /// this target, inactive ones included.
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
        #endregion // PRIVATE_METHODS
    }

}
