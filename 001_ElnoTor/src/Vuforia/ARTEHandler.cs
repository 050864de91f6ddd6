/*
 * Shows, animates and hides the first child model of an image target as Vuforia reports the target
 * found or lost. Start caches that child, its starting local pose, its audio sources and its
 * animation, attaches gesture components when enabled, and registers this object as the target's
 * event handler. OnTrackableStateChanged routes to OnTrackingFound or OnTrackingLost, which pair
 * ShowObject with StartAugmentation and StopAugmentation with HideObject. Update follows the
 * shared StaticValue.isLock flag: while it is set, the target component is switched off and a lost
 * event leaves the model on screen; clearing it resets the model and switches the target back on.
 */
using UnityEngine;
using System.Collections;

namespace Vuforia
{
    public class ARTEHandler : MonoBehaviour,ITrackableEventHandler
    {
        #region PUBLIC_MEMBER_VARIABLES
        /// <summary>
        /// Loop settings for the first audio source and the animation when the model appears; the
        /// two* fields below are handed to ModelSingleTap instead.
        /// </summary>
        public bool firstAudioLoop = false;
        public WrapMode firstAnimationLoop = WrapMode.Loop;
        public bool twoAudioLoop = false;
        public WrapMode twoAnimationLoop = WrapMode.Once;

        /// <summary>
        /// Gesture options are copied by value onto the FingerEvent component in Start, so changing
        /// these fields later does not reach an already added component.
        /// </summary>
        public bool needUpdownRotate = false;
        public bool needGesture = true;
        public bool needScale = true;
        public bool needTranslate = true;
        public bool needRotate = true;
        #endregion

        #region PRIVATE_MEMBER_VARIABLES

        private TrackableBehaviour mTrackableBehaviour;

        private ImageTargetBehaviour mImageTargetBehaviour;

        private GameObject prefab;

        private AudioSource[] musics;

        private Animation animation;

        /// <summary>
        /// Local pose captured in Start and restored by every StartAugmentation, so any move, turn
        /// or scale made while the model was shown is undone on the next find.
        /// </summary>
        private Vector3 initPosition;

        private Quaternion initRotation;

        private Vector3 initScale;

        public EllipsoidParticleEmitter effect;

        /// <summary>
        /// With the defaults the model appears 0.35 s after a find and the effect stops emitting at
        /// 0.8 s, so the effect keeps running for about 0.45 s after the model shows.
        /// </summary>
        public float effectDismissTime = 0.8f;

        public float prefabShowTime = 0.35f;
        #endregion // PRIVATE_MEMBER_VARIABLES

        #region UNTIY_MONOBEHAVIOUR_METHODS

        void Start()
        {
            // The model must be the first child of this target; it starts inactive and is only
            // activated by StartAugmentation.
            prefab = transform.GetChild(0).gameObject;
            prefab.SetActive(false);
            if (prefab)
            {
                initPosition = prefab.transform.localPosition;
                initRotation = prefab.transform.localRotation;
                initScale = prefab.transform.localScale;

                // Every source is stopped so nothing plays before the target is found; only
                // musics[0] is started later.
                musics = prefab.GetComponents<AudioSource>();
                if (musics != null)
                {
                    for (int i = 0; i < musics.Length; i++)
                    {
                        musics[i].Stop();
                    }
                }

                animation = prefab.GetComponent<Animation>();

                if (needGesture)
                {
                    ModelSingleTap modelSingle = prefab.AddComponent<ModelSingleTap>();
                    modelSingle.animationLoop = twoAnimationLoop;
                    modelSingle.audioLoop = twoAudioLoop;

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
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }

        void Update()
        {
            // Checked every frame, so the handler follows the shared lock flag whenever any code
            // changes it.
            if (StaticValue.isLock)
            {
                if (mImageTargetBehaviour)
                {
                    if (mImageTargetBehaviour.enabled)
                        mImageTargetBehaviour.enabled = false;
                }
            }
            else
            {
                if (mImageTargetBehaviour)
                {
                    if (!mImageTargetBehaviour.enabled)
                    {
                        // Runs once per unlock because the target component is re-enabled right
                        // after: the model is reset and hidden until tracking finds the target
                        // again.
                        StopAugmentation();
                        HideObject();
                        mImageTargetBehaviour.enabled = true;
                    }
                }
            }
        }
        #endregion // UNTIY_MONOBEHAVIOUR_METHODS

        #region PUBLIC_METHODS
        public void OnTrackableStateChanged(
                                        TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus)
        {
            // Any other status counts as lost.
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                OnTrackingFound();
            }
            else
            {
                OnTrackingLost();
            }
        }
        #endregion // PUBLIC_METHODS

        #region fade 0.35s
        /// <summary>
        /// Started by name in OnTrackingFound so that StopAugmentation can cancel a show that is
        /// still waiting, using StopCoroutine("showPrefab").
        /// </summary>
        private IEnumerator showPrefab(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            StartAugmentation();
        }
        /// <summary>
        /// Started from an IEnumerator rather than by name, so StopAugmentation does not cancel it
        /// and the emitter is still switched off after the delay.
        /// </summary>
        private IEnumerator closeEffect(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            effect.emit = false;
        }
        #endregion
        #region PRIVATE_METHODS
        /// <summary>
        ///找到识别图
        /// </summary>
        private void OnTrackingFound()
        {
            // Renderers and colliders are enabled first; the model itself stays inactive until
            // StartAugmentation, which runs after prefabShowTime when an effect is set.
            ShowObject();
            if (effect)
            {
                effect.emit = true;
                StartCoroutine("showPrefab", prefabShowTime);
                StartCoroutine(closeEffect(effectDismissTime));
            }
            else
                StartAugmentation();
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found  trakingNumber:" + StaticValue.trakingNumber);
        }
        /// <summary>
        /// 找不到识别图
        /// </summary>
        private void OnTrackingLost()
        {
            // While locked, a lost event keeps the model visible where it is.
            if (!StaticValue.isLock)
            {
                StopAugmentation();
                HideObject();
            }
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }
        /// <summary>
        /// 找到图 激活
        /// </summary>
        private void StartAugmentation()
        {
            if (prefab != null)
            {
                prefab.SetActive(true);
                // Restores the pose captured in Start before animation and sound begin.
                prefab.transform.localPosition = initPosition;
                prefab.transform.localRotation = initRotation;
                prefab.transform.localScale = initScale;
                if (animation != null)
                {
                    animation.wrapMode = firstAnimationLoop;
                    animation.Play();
                }
                if (musics!=null&&musics.Length>0)
                {
                    // A first source that is still playing is left alone rather than restarted.
                    if (!musics[0].isPlaying)
                    {
                        musics[0].loop = firstAudioLoop;
                        musics[0].Play();
                    }
                }
            }
        }
        /// <summary>
        /// 丢失图片
        /// </summary>
        private void StopAugmentation()
        {
            // Cancels a show still waiting in showPrefab, so a quick loss right after a find does
            // not reactivate the model.
            StopCoroutine("showPrefab");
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
            }
        }
        /// <summary>
        /// Passing true includes components on inactive children, so the model's renderers are
        /// covered even while it is inactive.
        /// </summary>
        private void ShowObject()
        {
            // Gets the Renderer and Collider components
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Enables Renderer and Collider components
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = true;
            }
            foreach (Collider component in colliderComponents)
            {
                component.enabled = true;
            }
        }
        /// <summary>
        /// Public so other code can hide every renderer and collider under this target; it does not
        /// deactivate the model or stop its audio.
        /// </summary>
        public void HideObject()
        {
            // Gets the Renderer and Collider components
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Disables Renderer and Collider components
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = false;
            }
            foreach (Collider component in colliderComponents)
            {
                component.enabled = false;
            }
        }
        #endregion // PRIVATE_METHODS



    }
}
