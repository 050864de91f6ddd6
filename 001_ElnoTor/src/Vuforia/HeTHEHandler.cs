/*
 * Drives the model held in he for one image target. When Vuforia reports the target found, the
 * model is shown, reset to the local pose captured in Start, given tap and finger-gesture
 * components, and its animation and first audio source are started. When tracking is lost, all of
 * that is undone. Start must run first, since it caches the pose, audio sources and Animation the
 * other methods reuse, and registers this object for tracking callbacks. The shared
 * StaticValue.isLock flag freezes the result, and PanDuan.hunqingc stays raised while the model is
 * shown.
 */
using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A custom handler that implements the ITrackableEventHandler interface.
    /// </summary>
    public class HeTHEHandler : MonoBehaviour, ITrackableEventHandler
    {
        #region PRIVATE_MEMBER_VARIABLES

        /// <summary>
        /// Set in Start from this GameObject; its TrackableName is used only in the found and lost
        /// log lines.
        /// </summary>
        private TrackableBehaviour mTrackableBehaviour;
        /// <summary>
        /// Disabled and re-enabled by Update to follow StaticValue.isLock.
        /// </summary>
        private ImageTargetBehaviour mImageTargetBehaviour;
        private AudioSource[] musics;
        private Animation animation;
        /// <summary>
        /// Local pose of he as it was in Start; restored on every start and stop so gesture moves
        /// from an earlier session do not carry over.
        /// </summary>
        private Vector3 initPosition;
        private Quaternion initRotation;
        private Vector3 initScale;
        #endregion // PRIVATE_MEMBER_VARIABLES

        #region PUBLIC_MEMBER_VARIABLES
        
        public GameObject nan;
        public GameObject nv;
        public GameObject he;

        public bool firstAudioLoop;
        public bool twoAudioLoop;


        /// <summary>
        /// Wrap mode for the Animation played on a found event; twoAnimationLoop and twoAudioLoop
        /// go to the ModelSingleTap component instead.
        /// </summary>
        public WrapMode firstAnimationLoop = WrapMode.Loop;
        public WrapMode twoAnimationLoop = WrapMode.Once;
        public bool needUpdownRotate;

        /// <summary>
        /// When false, no tap or gesture components are added, and the need* flags below have no
        /// effect.
        /// </summary>
        public bool needGesture = true;


        public bool needScale = true;

 
        public bool needTranslate = true;

 
        public bool needRotate = true;


        #endregion // PUBLIC_MEMBER_VARIABLES

        #region MONOBEHAVIOUR_METHODS

      

        /// <summary>
        /// This method is called when starting
        /// </summary>
        void Start()
        {
            // Hidden until the first found event; GetComponents below still finds components on
            // the inactive object.
            he.SetActive(false);

            initPosition = he.transform.localPosition;
            initRotation = he.transform.localRotation;
            initScale = he.transform.localScale;

            // Cached once; later starts and stops act on these same sources, and only index 0 is
            // ever played here.
            musics = he.GetComponents<AudioSource>();

            if (musics != null)
            {
                for (int i = 0; i < musics.Length; i++)
                {
                    musics[i].Stop();
                }
            }

            animation = he.GetComponent<Animation>();

            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            mImageTargetBehaviour = GetComponent<ImageTargetBehaviour>();
            // Callbacks are registered only when a TrackableBehaviour sits on this GameObject.
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }

        void Update()
        {
            // While locked, the image target is disabled. On the first frame after unlocking, the
            // model is stopped and hidden before the target is re-enabled, so it comes back only
            // on a new found event.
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

        #endregion // MONOBEHAVIOUR_METHODS



        #region PUBLIC_METHODS

        /// <summary>
        /// Implementation of the ITrackableEventHandler function called when the
        /// tracking state changes.
        /// </summary>
        public void OnTrackableStateChanged(
                                        TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus)
        {
            // Only these three states count as found; every other status, including not found,
            // takes the lost path.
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



        #region PRIVATE_METHODS


        private void OnTrackingFound()
        {

            ShowObject();
            StartAugmentation();


            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
        }


        private void OnTrackingLost()
        {
            // While locked, a lost event leaves the model active and its media playing.
            if (!StaticValue.isLock)
            {
                StopAugmentation();
                HideObject();
            }

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }

        private void StartAugmentation()
        {
            if (he != null)
            {
                he.SetActive(true);
                // Showing he hides nan and nv, whichever handler activated them.
                nv.SetActive(false);
                nan.SetActive(false);
                // Stays true until StopAugmentation; NanTHEHandler reads it when deciding whether
                // to show its own model.
                PanDuan.hunqingc = true;
                Debug.Log("ehheheheheheheheheheheheehehehehheheheheheehheeheh");
                he.transform.localPosition = initPosition;
                he.transform.localRotation = initRotation;
                he.transform.localScale = initScale;

                // The gesture components are added on each found event and removed in
                // StopAugmentation, so they exist only while the model is shown.
                if (needGesture)
                {
                    ModelSingleTap model = he.AddComponent<ModelSingleTap>();
                    model.animationLoop = twoAnimationLoop;
                    model.audioLoop = twoAudioLoop;

                    FingerEvent ppp = he.AddComponent<FingerEvent>();
                    ppp.needScale = needScale;
                    ppp.needTranslate = needTranslate;
                    ppp.needRotate = needRotate;
                    ppp.allRotate = needUpdownRotate;
                }

                if (animation != null)
                {
                    animation.wrapMode = firstAnimationLoop;
                    animation.Play();
                }

                // Skipped if the first source is already playing, so a repeated found event does
                // not restart the sound.
                if (musics != null && musics.Length > 0 && !musics[0].isPlaying)
                {
                    musics[0].loop = firstAudioLoop;
                    musics[0].Play();
                }
            }
        }

        private void StopAugmentation()
        {
            if (he != null)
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

                // Removes the components added in StartAugmentation; Destroy completes at the end
                // of the frame.
                Destroy(he.GetComponent<ModelSingleTap>());
                Destroy(he.GetComponent<FingerEvent>());

                // The pose is reset before deactivation so the next start begins from the Start
                // pose, even if gestures moved the model.
                he.transform.localPosition = initPosition;
                he.transform.localRotation = initRotation;
                he.transform.localScale = initScale;
                he.SetActive(false);

                PanDuan.hunqingc = false;
            }
        }

        /// <summary>
        /// The true argument includes inactive children, so their renderers and colliders are
        /// enabled too.
        /// </summary>
        private void ShowObject()
        {
            // Enable rendering:
            foreach (Renderer component in GetComponentsInChildren<Renderer>(true))
            {
                component.enabled = true;
            }

            // Enable colliders:
            foreach (Collider component in GetComponentsInChildren<Collider>(true))
            {
                component.enabled = true;
            }
        }

        /// <summary>
        /// Public, unlike ShowObject; it leaves the active state of he to StopAugmentation.
        /// </summary>
        public void HideObject()
        {
            // Disable rendering:
            foreach (Renderer component in GetComponentsInChildren<Renderer>(true))
            {
                component.enabled = false;
            }

            // Disable colliders:
            foreach (Collider component in GetComponentsInChildren<Collider>(true))
            {
                component.enabled = false;
            }
        }
        #endregion // PRIVATE_METHODS
    }
}
