/*
 * Shows this image target's first child as a model with its own animation, sound and touch
 * handling, and reports tracking events through StaticValue.sendMsg. On detection it starts the
 * model at once, or, if an effect emitter is set, it emits the effect and starts the model after
 * prefabShowTime. The effect stops after effectDismissTime. On loss, unless StaticValue.isLock is
 * set, it stops and hides the model and reports how long the target was tracked. The first
 * AudioSource's clip is replaced by a .wav named after this GameObject when that file exists, and
 * reverts to the scene clip otherwise.
 */
using UnityEngine;
using System.Collections;

namespace Vuforia {


    public class VoiceChangeTEHandler : MonoBehaviour, ITrackableEventHandler
    {
        public bool firstAudioLoop;
        public bool twoAudioLoop;
        public bool needUpdownRotate;
        public bool needGesture = true;
        public bool needScale = true;
        public bool needTranslate = true;
        public bool needRotate = true;
        public float effectDismissTime = 0.8f;
        public float prefabShowTime = 0.35f;
        public WrapMode firstAnimationLoop = WrapMode.Loop;
        public WrapMode twoAnimationLoop = WrapMode.Once;
        public EllipsoidParticleEmitter effect;

        private TrackableBehaviour mTrackableBehaviour;
        private GameObject prefab;
        private AudioSource[] musics;
        private Animation animation;
        Vector3 initPosition;
        Quaternion initRotation;
        Vector3 initScale;

        private AudioClip originalClip;
        /// <summary>
        /// Every StopAugmentation increments this, so a delayed showPrefab started before a loss
        /// sees a different value and does nothing.
        /// </summary>
        private int showToken;

        void Start ()
        {
            // The model must be the first child; it stays inactive until a detection starts it.
            prefab = this.transform.GetChild(0).gameObject;
            prefab.SetActive(false);
            if (prefab) {
                musics = prefab.GetComponents<AudioSource>();
                if (musics != null && musics.Length > 0) {
                    // Scene clip kept so changeAudio can restore it when no .wav exists.
                    originalClip = musics[0].clip;
                }
                StartCoroutine(changeAudio());
                initPosition = prefab.transform.localPosition;
                initRotation = prefab.transform.localRotation;
                initScale = prefab.transform.localScale;
                animation = prefab.GetComponent<Animation>();
                // The two* fields configure the added tap and gesture components, while the first*
                // fields drive playback on detection.
                if(needGesture) { 
                    ModelSingleTap modelClick =  prefab.AddComponent<ModelSingleTap>();
                    modelClick.animationLoop = twoAnimationLoop;
                    modelClick.audioLoop = twoAudioLoop;
                    FingerEvent fingerEvent = prefab.AddComponent<FingerEvent> ();
                    fingerEvent.needScale = needScale;
                    fingerEvent.needTranslate = needTranslate;
                    fingerEvent.needRotate = needRotate;
                    fingerEvent.allRotate = needUpdownRotate;
                }
            }
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }
        /// <summary>
        /// Time.time of the last detection and loss; start stays 0 until the first detection, and
        /// the report check relies on that.
        /// </summary>
        private float start;
        private float end;

        void Update()
        {
            // This follows the same lock rule as CFTEHandler but switches the TrackableBehaviour
            // itself. On release, the model is stopped and hidden before tracking is enabled
            // again.
            if (StaticValue.isLock)
            {

                if (mTrackableBehaviour && mTrackableBehaviour.enabled)
                {
                    mTrackableBehaviour.enabled = false;
                }
            }
            else
            {
                if (mTrackableBehaviour && !mTrackableBehaviour.enabled)
                {
                    StopAugmentation();
                    HideObject();
                    mTrackableBehaviour.enabled = true;
                }
            }
        }

        public void OnTrackableStateChanged(
                                        TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus)
        {
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                OnTrackingFound();
                start = Time.time;
            }
            else
            {
                OnTrackingLost();
                end = Time.time;
              float time=  end - start;
                // A loss before any detection leaves start at 0 and sends nothing. For example,
                // found at 12.0 s and lost at 15.5 s reports playTime 3.5.
                if ( (start)>1e-6) {
                    StaticValue.sendMsg("{'what':100,'data':{'eventId':501,'imageTargetName':'" + mTrackableBehaviour.TrackableName + "','playTime':'" + time + "'}}");
                }    
            }
        }

        IEnumerator showPrefab(float waitTime)
        {
            // The token is captured before waiting. If the target is lost 0.2 s after detection
            // with prefabShowTime 0.35, StopAugmentation has changed showToken and the model is
            // not shown.
            int token = showToken;
            yield return new WaitForSeconds(waitTime);
            if (token == showToken)
            {
                StartAugmentation();
            }
        }
        IEnumerator closeEffect(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            effect.emit = false;
        }

        void doneChangeAudio()
        {
            StartCoroutine(changeAudio());
        }
        IEnumerator changeAudio()
        {
            Debug.Log("changeAudio");
            if (musics != null && musics.Length > 0)
            {
                string path = "" + Application.persistentDataPath + "/" + StaticValue.packagePath + "/" + this.gameObject.name + ".wav";
                if (System.IO.File.Exists(path))
                {
                    Debug.Log("path:" + path);
                    WWW www = new WWW("file://" + path);
                    yield return www;
                    musics[0].clip = www.audioClip;
                }
                else
                {
                    Debug.Log("file not exits");
                    musics[0].clip = originalClip;
                }
            }
        }

        private void OnTrackingFound()
        {
            ShowObject();
            if (effect)
            {
                effect.emit = true;
                StartCoroutine(showPrefab(prefabShowTime));
                StartCoroutine(closeEffect(effectDismissTime));
            }
            else
            {
                StartAugmentation();
            }
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found " + " trakingNumber:" + StaticValue.trakingNumber);
        }

        private void OnTrackingLost()
        {
            if (!StaticValue.isLock)
            {
                StopAugmentation();
                HideObject();
            }
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }
        void StartAugmentation()
        {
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
                // Audio is not restarted while already playing, and is skipped when the clip is
                // null.
                if (musics != null && musics.Length > 0 && !musics[0].isPlaying && musics[0].clip != null)
                {
                    musics[0].loop = firstAudioLoop;
                    musics[0].Play();
                }
                StaticValue.sendMsg("{'what':1010,'data':{'gameObjectName':'" + this.gameObject.name + "','path':'" + StaticValue.packagePath + "','audioName':'" + this.gameObject.name + "'}}");
            }
        }
        /// <summary>
        /// Sends the 1011 message whenever prefab exists, even if the model was not showing, e.g.
        /// when called from Update on lock release.
        /// </summary>
        void StopAugmentation()
        {
            showToken++;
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
                StaticValue.sendMsg("{'what':1011,'data':''}");
            }
        }

        private void ShowObject()
        {
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = true;
            }
            foreach (Collider component in colliderComponents)
            {
                component.enabled = true;
            }
        }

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
