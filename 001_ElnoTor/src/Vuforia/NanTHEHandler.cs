/*
 * Drives the image target whose model is nan, with the same life cycle as HeTHEHandler. Start
 * caches the model's pose, audio sources and Animation and registers for tracking callbacks. Found
 * events show the model with gestures, animation and sound, and lost events undo it. A lost event
 * always hides and stops, even while StaticValue.isLock is set. Starting is coordinated through
 * shared PanDuan flags: hunqinga is raised while this target is tracked, and together with
 * hunqingb and hunqingc, which HeTHEHandler raises while its model is shown, it decides whether
 * nan and nv are shown.
 */
using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A custom handler that implements the ITrackableEventHandler interface.
    /// </summary>
    public class NanTHEHandler : MonoBehaviour, ITrackableEventHandler
    {
        #region PRIVATE_MEMBER_VARIABLES

        /// <summary>
        /// Source of TrackableName for the found and lost log lines.
        /// </summary>
        private TrackableBehaviour mTrackableBehaviour;
        /// <summary>
        /// Toggled by Update when StaticValue.isLock changes.
        /// </summary>
        private ImageTargetBehaviour mImageTargetBehaviour;
        private AudioSource[] musics;
        private Animation animation;
        /// <summary>
        /// Pose recorded in Start; StartAugmentation and StopAugmentation both restore it.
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
        /// Applied to the Animation on a found event; the two* settings go to ModelSingleTap.
        /// </summary>
        public WrapMode firstAnimationLoop = WrapMode.Loop;
        public WrapMode twoAnimationLoop = WrapMode.Once;
        public bool needUpdownRotate;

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
            // Hidden at start; the found path decides whether it is shown.
            nan.SetActive(false);

            initPosition = nan.transform.localPosition;
            initRotation = nan.transform.localRotation;
            initScale = nan.transform.localScale;

            // Cached once; StopAugmentation stops all of them, while StartAugmentation plays only
            // the first.
            musics = nan.GetComponents<AudioSource>();

            if (musics != null)
            {
                for (int i = 0; i < musics.Length; i++)
                {
                    musics[i].Stop();
                }
            }

            animation = nan.GetComponent<Animation>();

            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            mImageTargetBehaviour = GetComponent<ImageTargetBehaviour>();
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }

        void Update()
        {
            // Same lock handling as HeTHEHandler: the target is disabled while locked, and on
            // unlock it is stopped, hidden and then re-enabled, so the model returns only on a
            // fresh found event.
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
            // There is no isLock check here, so losing tracking hides renderers and stops the
            // model even while locked.
            HideObject();
            StopAugmentation();

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }

        private void StartAugmentation()
        {

            if (nan != null)
            {

                // Set before the test below, so the outcome depends only on hunqingb and hunqingc.
                PanDuan.hunqinga = true;

                // Example: hunqingb true and hunqingc false shows nan and hides nv. With hunqingc
                // also true, both are hidden and the first audio source is stopped. With hunqingb
                // false, nan is shown and nv is left as it was.
                if (PanDuan.hunqinga && PanDuan.hunqingb)
                {
                    if (PanDuan.hunqingc)
                    {
                        nan.SetActive(false);
                        nv.SetActive(false);
                        if (musics != null && musics.Length > 0)
                        {
                            musics[0].Stop();
                        }
                    }
                    else
                    {
                        nan.SetActive(true);
                        nv.SetActive(false);
                    }

                }
                else
                {
                    nan.SetActive(true);
                }

                // Gesture components are added even when nan was just hidden in the branch above.
                if (needGesture)
                {
                    ModelSingleTap model = nan.AddComponent<ModelSingleTap>();
                    model.animationLoop = twoAnimationLoop;
                    model.audioLoop = twoAudioLoop;

                    FingerEvent ppp = nan.AddComponent<FingerEvent>();
                    ppp.needScale = needScale;
                    ppp.needTranslate = needTranslate;
                    ppp.needRotate = needRotate;
                    ppp.allRotate = needUpdownRotate;
                }

                // Uses Unity's bool conversion on a GameObject, which is true while nan exists.
                if (nan)
                {
                    nan.transform.localPosition = initPosition;
                    nan.transform.localRotation = initRotation;
                    nan.transform.localScale = initScale;

                    if (animation != null)
                    {
                        animation.wrapMode = firstAnimationLoop;
                        animation.Play();
                    }

                    // Only the first source is started, and only if it is not already playing; its
                    // loop flag comes from firstAudioLoop.
                    if (musics != null && musics.Length > 0 && !musics[0].isPlaying)
                    {
                        musics[0].loop = firstAudioLoop;
                        musics[0].Play();
                    }
                }

            }
        }

        private void StopAugmentation()
        {
            if (nan != null)
            {

                // Cleared first, so the shared flags show this target as untracked before media
                // and components are torn down.
                PanDuan.hunqinga = false;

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

                // Drops the components added on the last found event; Destroy completes at the end
                // of the frame.
                Destroy(nan.GetComponent<ModelSingleTap>());
                Destroy(nan.GetComponent<FingerEvent>());

                // The pose is restored before deactivation so the next found event starts from the
                // Start pose; nv is not touched here.
                nan.transform.localPosition = initPosition;
                nan.transform.localRotation = initRotation;
                nan.transform.localScale = initScale;
                nan.SetActive(false);
            }
        }

        /// <summary>
        /// Includes inactive children, as the true argument asks.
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
        /// Private here, unlike HeTHEHandler; only Update and OnTrackingLost call it.
        /// </summary>
        private void HideObject()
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
