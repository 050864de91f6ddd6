/*
 * Shows one randomly chosen child model on the image target each time the target is found, and
 * hides it when tracking is lost. Start collects every child without an EllipsoidParticleEmitter
 * as a model and deactivates it. On detection, StartAugmentation picks a model, records its pose,
 * adds gesture components and plays its animation, either at once or after the effect delay.
 * StopAugmentation removes those components, restores the pose and deactivates the model.
 * mShowToken links showPrefab and StopAugmentation so that a delayed show started before a loss
 * never fires.
 */
using UnityEngine;
using System.Collections;

namespace Vuforia
{
    public class ZallariaTEHandler : MonoBehaviour, ITrackableEventHandler
    {
        /// <summary>
        /// Applied as the chosen model's animation wrap mode on each show.
        /// </summary>
        public WrapMode firstAnimationLoop = WrapMode.Loop;
        public WrapMode twoAnimationLoop = WrapMode.Once;
        public bool firstAudioLoop = false;
        public bool twoAudioLoop = false;

        /// <summary>
        /// When true, ZallariaFingerTap and FingerEvent are added to the chosen model on each show
        /// and removed again in StopAugmentation.
        /// </summary>
        public bool needGesture = true;
        public bool needUpdownRotate = false;
        public bool needScale = true;
        public bool needTranslate = true;
        public bool needRotate = true;
        
        /// <summary>
        /// Optional. When set, each show is delayed by prefabShowTime while the particles run for
        /// effectDismissTime.
        /// </summary>
        public EllipsoidParticleEmitter effect;
        public float effectDismissTime = 0.8f;

        public float prefabShowTime = 0.35f;

        private TrackableBehaviour mTrackableBehaviour;
        private ImageTargetBehaviour mImageTargetBehaviour;

        // ModelList
        private System.Collections.Generic.List<Transform> models;
        /// <summary>
        /// The model currently shown; replaced on every StartAugmentation.
        /// </summary>
        private GameObject prefab;
        private AudioSource[] musics;
        private Animation animation;
        private Vector3 initPosition;
        private Quaternion initRotation;
        private Vector3 initScale;
        /// <summary>
        /// Incremented by every StopAugmentation. showPrefab records it first and shows only if it
        /// is unchanged, e.g. it records 0, a loss makes it 1, and the delayed show is skipped.
        /// </summary>
        private int mShowToken = 0;

        void Start()
        {
            models = new System.Collections.Generic.List<Transform>();
            // Children carrying a particle emitter, such as the effect itself, are excluded and
            // left active.
            foreach (Transform child in transform)
            {
                EllipsoidParticleEmitter isEffect = child.gameObject.GetComponent<EllipsoidParticleEmitter>();
                if (isEffect == null) // Don't Add Particle Effect to Model List
                {
                    child.gameObject.SetActive(false);
                    // Add Model to Model List
                    models.Add(child);
                }
            }
            //Reset effect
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
            // While locked, the image target is disabled. After unlock the model is stopped and
            // hidden before tracking resumes, so a new random model is chosen on the next
            // detection.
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

        /// <summary>
        /// Implementation of the ITrackableEventHandler function called when the
        /// tracking state changes.
        /// </summary>
        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
        {
            // DETECTED, TRACKED and EXTENDED_TRACKED count as found; any other status counts as
            // lost.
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

        IEnumerator showPrefab(float waitTime)
        {
            int token = mShowToken;
            yield return new WaitForSeconds(waitTime);
            if (token == mShowToken)
                StartAugmentation();
        }

        IEnumerator closeEffect(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            effect.emit = false;
        }

        private void OnTrackingFound()
        {
            // Enables renderers and colliders under the target; the models stay inactive until one
            // is chosen.
            ShowObject();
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

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found  trakingNumber:" + StaticValue.trakingNumber);
        }

        private void OnTrackingLost()
        {
            // While locked, the current model stays visible after the target is lost.
            if (StaticValue.isLock == false)
            {
                StopAugmentation();
                HideObject();
            }

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }

        // Get Random Model
        private void StartAugmentation()
        {
            // The integer Random.Range excludes its upper bound, so with 3 models the index is 0,
            // 1 or 2; at least one model must exist.
            int index = Random.Range(0, models.Count);
            prefab = models[index].gameObject;
            if (prefab != null)
            {
                prefab.SetActive(true);
                // Remember the original status
                initPosition = prefab.transform.localPosition;
                initRotation = prefab.transform.localRotation;
                initScale = prefab.transform.localScale;

                musics = prefab.GetComponents<AudioSource>();
                animation = prefab.GetComponent<Animation>();

                if (needGesture)
                {
                    // Removed in StopAugmentation, so the components do not pile up when the same
                    // model is picked again.
                    ZallariaFingerTap fingerTap = prefab.AddComponent<ZallariaFingerTap>();
                    FingerEvent fingerEvent = prefab.AddComponent<FingerEvent>();
                    fingerEvent.needScale = needScale;
                    fingerEvent.needTranslate = needTranslate;
                    fingerEvent.needRotate = needRotate;
                    fingerEvent.allRotate = needUpdownRotate;
                }

                if (animation != null)
                {
                    //set animation
                    animation.wrapMode = firstAnimationLoop;
                    animation.Play();
                }
            }

        }

        private void StopAugmentation()
        {
            // Incremented even before any model has been shown, so any pending delayed show is
            // invalidated.
            mShowToken++;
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

                // Restore Script Component
                Destroy(prefab.GetComponent<ZallariaFingerTap>());
                Destroy(prefab.GetComponent<FingerEvent>());

                // Restore the position to the original status
                prefab.transform.localPosition = initPosition;
                prefab.transform.localRotation = initRotation;
                prefab.transform.localScale = initScale;

                prefab.SetActive(false);
            }
        }

        private void ShowObject()
        {
            // includeInactive is true, so inactive models' components are switched too.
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
