/*
 * Shows a downloadable model on an image target. When Vuforia reports the target found, the model
 * is taken from GameObjectCachePool or loaded from an asset bundle. It is then parented under the
 * target, reset to its initial transform, given gesture components, and started with animation and
 * audio; the audio may be replaced by a .wav from the package folder. When tracking is lost, the
 * model goes back to the pool and the reference is dropped, so the next detection fetches it
 * again. StaticValue.isLock disables the trackable behaviour, and found, lost and play-time events
 * are reported through StaticValue.sendMsg.
 */
using CybeVan.Core.Tool;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using AssetBundleDown = CybeVan.Core.AssetBundleDownNew;
using Vuforia;


namespace Vuforia
{
    /// <summary>
    /// Must sit on the object carrying the TrackableBehaviour, since Start looks it up on the same
    /// GameObject and registers for its state changes.
    /// </summary>
    public class VoiceChangeTDHandler : MonoBehaviour, ITrackableEventHandler
    { 
        TrackableBehaviour mTrackableBehaviour;
        /// <summary>
        /// Current model instance under the target, or null when none is shown. A non-null value
        /// means the next found event reuses it instead of loading.
        /// </summary>
        GameObject prefab;
        AudioSource[] musics;
        Animation animation;
        /// <summary>
        /// The first* settings apply when the model starts. The two* settings are copied onto the
        /// ModelSingleTap component.
        /// </summary>
        public WrapMode firstAnimationLoop = WrapMode.Loop;
        public bool firstAudioLoop = false;
        public WrapMode twoAnimationLoop = WrapMode.Once;
        public bool twoAudioLoop = true;

        /// <summary>
        /// needGesture decides whether ModelSingleTap and FingerEvent are attached. The other flags
        /// are copied onto FingerEvent, with needUpdownRotate going to allRotate.
        /// </summary>
        public bool needGesture = true;
        public bool needScale = true;
        public bool needTranslate = true;
        public bool needRotate = true;
        public bool needUpdownRotate = false;
        /// <summary>
        /// When set, loading turns this emitter on, shows the model after prefabShowTime and stops
        /// emission after effectDismissTime. With the defaults, the model appears at 0.35 s and
        /// emission stops at 0.8 s.
        /// </summary>
        public EllipsoidParticleEmitter effect;
        public float effectDismissTime = 0.8f;
        public float prefabShowTime = 0.35f;

        /// <summary>
        /// Transform the model is reset to on every start. It is captured from the bundle asset
        /// when a new instance is made.
        /// </summary>
        Vector3 initPosition;
        Quaternion initRotation;
        Vector3 initScale;
        /// <summary>
        /// The first AudioSource's bundled clip, which changeAudio restores when no replacement
        /// .wav exists.
        /// </summary>
        AudioClip originalClip;

        /// <summary>
        /// Time.time in seconds at the last found and lost events. start stays 0 until the first
        /// detection.
        /// </summary>
        float start, end;
        /// <summary>
        /// Handle of the running loadAugmentation. While it is non-null, found events do not start
        /// another load.
        /// </summary>
        Coroutine waitForOver;
        #region UNTIY_MONOBEHAVIOUR_METHODS

        void Start()
        {
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();

            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }
        /// <summary>
        /// Uses the first child as the model, records its initial transform and clip, and attaches
        /// gesture components.
        /// </summary>
        private void init()
        {

            prefab = transform.GetChild(0).gameObject;
            prefab.SetActive(false);
            if (prefab)
            {
                musics = prefab.GetComponents<AudioSource>();
                if (musics != null && musics.Length > 0)
                {
                    originalClip = musics[0].clip;
                }
                StartCoroutine(changeAudio());
                initPosition = prefab.transform.localPosition;
                initRotation = prefab.transform.localRotation;
                initScale = prefab.transform.localScale;
                animation = prefab.GetComponent<Animation>();
                if (needGesture)
                {
                    ModelSingleTap singleTap = prefab.AddComponent<ModelSingleTap>();
                    singleTap.animationLoop = twoAnimationLoop;
                    singleTap.audioLoop = twoAudioLoop;
                    FingerEvent fingerEvent = prefab.AddComponent<FingerEvent>();
                    fingerEvent.needScale = needScale;
                    fingerEvent.needTranslate = needTranslate;
                    fingerEvent.needRotate = needRotate;
                    fingerEvent.allRotate = needUpdownRotate;
                }
            }
        }

        /// <summary>
        /// Polls the lock every frame. While locked, the behaviour is disabled so no state changes
        /// arrive. On unlock, the current model is pooled before tracking is re-enabled, so display
        /// restarts from a fresh found event.
        /// </summary>
        void Update()
        {
            //如果锁止了   不处理任何识别
            if (StaticValue.isLock)
            {
                if (mTrackableBehaviour && mTrackableBehaviour.enabled)
                {
                    mTrackableBehaviour.enabled = false;
                }
            }
            else{
                if (mTrackableBehaviour && !mTrackableBehaviour.enabled) {
                    StopAugmentation();
                    mTrackableBehaviour.enabled = true;
                }
            }
        }

       
        /// <summary>
        /// DETECTED, TRACKED and EXTENDED_TRACKED count as found. Any other status runs the lost
        /// path.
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
                start = Time.time;
            }
            else
            {
                OnTrackingLost();
                end = Time.time;
                float time = end - start;
                // A play-time message goes out only once a found event has set start. For example,
                // start 3.0 and end 7.5 report 4.5.
                if (start > 0.000001f)
                {
                    StaticValue.sendMsg("{'what':100,'data':{'eventId':501,'imageTargetName':'" + mTrackableBehaviour.TrackableName + "','playTime':'" + time + "'}}");
                }
            }
        }

        /// <summary>
        /// Delays StartAugmentation so the model appears partway through the effect.
        /// </summary>
        System.Collections.IEnumerator showPrefab(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            StartAugmentation();
        }
        System.Collections.IEnumerator closeEffect(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            effect.emit = false;
        }
        /// <summary>
        /// Reruns changeAudio as a coroutine on this object.
        /// </summary>
        void doneChangeAudio()
        {
            StartCoroutine(changeAudio());
        }
        /// <summary>
        /// Looks for persistentDataPath/packagePath/&lt;object name&gt;.wav; an object named Cat
        /// uses Cat.wav. If the file exists, its clip replaces the first AudioSource clip;
        /// otherwise originalClip is put back.
        /// </summary>
        System.Collections.IEnumerator changeAudio()
        {
            CybeVanLogger.Log("changeAudio");
            if (!(prefab == null))
            {
                if (!(musics == null || musics.Length < 1))
                {
                    string path = Application.persistentDataPath + "/" + StaticValue.packagePath + "/" + gameObject.name + ".wav";
                    if (File.Exists(path))
                    {
                       CybeVanLogger.Log("path:" + path);
                       WWW www = new WWW("file://" + path);
                       // Waits for the file read to finish before taking the clip.
                       yield return www;
                       musics[0].clip = www.audioClip;

                    }
                    else
                    {
                        CybeVanLogger.Log("file not exits");
                        musics[0].clip = originalClip;
                    }
                }
                // The model may have been pooled while the file was loading. Playback starts only
                // if the model is still active and the source is idle with a clip.
                if (prefab!=null && prefab.activeSelf && musics != null && musics.Length > 0 && !musics[0].isPlaying && musics[0].clip != null)
                {
                    musics[0].loop = firstAudioLoop;
                    musics[0].Play();
                }
            }
        }

        private void OnTrackingFound()
        {
            // With no model and no load running, a load starts. Otherwise StartAugmentation runs,
            // which does nothing while the model is still null, so a found event during a load is
            // left to the load.
            if (prefab == null && waitForOver ==null)
            {
                waitForOver = StartCoroutine(loadAugmentation());
            }
            else
            {
                StartAugmentation();
            }
            CybeVanLogger.Log("VoiceChangeTDHandler Trackable " + mTrackableBehaviour.TrackableName + " found  trakingNumber:" + StaticValue.trakingNumber);
        }
        /// <summary>
        /// Unity calls this on both pause and resume. The flag is not read, so a target in a found
        /// status goes through the lost path either time.
        /// </summary>
        public void OnApplicationPause(bool pause)
        {
            if (mTrackableBehaviour.CurrentStatus == TrackableBehaviour.Status.DETECTED || mTrackableBehaviour.CurrentStatus == TrackableBehaviour.Status.TRACKED || mTrackableBehaviour.CurrentStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                OnTrackingLost();
            }
        }
        private void OnTrackingLost()
        {
            // While locked, the model stays on screen and no lost message is sent.
            if (!StaticValue.isLock)
            {
                StopAugmentation();
                StaticValue.sendMsg("{'what':1011,'data':''}");
            }
            CybeVanLogger.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }
        /// <summary>
        /// Runs on every found event for an existing model, so components are looked up before
        /// being added, avoiding duplicates on a reused pooled object.
        /// </summary>
        private void StartAugmentation()
        {
            if (prefab != null)
            {
                prefab.SetActive(true);
                // Re-read because the model may be a different pooled instance than the one these
                // fields last described.
                musics = prefab.GetComponents<AudioSource>();
                StartCoroutine(changeAudio());
                animation = prefab.GetComponent<Animation>();
                if (needGesture)
                {
                    ModelSingleTap singleTap = prefab.GetComponent<ModelSingleTap>();
                    if (singleTap == null)
                    {
                        singleTap = prefab.AddComponent<ModelSingleTap>();
                    }
                    singleTap.animationLoop = twoAnimationLoop;
                    singleTap.audioLoop = twoAudioLoop;
                    FingerEvent fingerEvent = prefab.GetComponent<FingerEvent>();
                    if (fingerEvent == null)
                    {
                        fingerEvent = prefab.AddComponent<FingerEvent>();
                    }
                    fingerEvent.needScale = needScale;
                    fingerEvent.needTranslate = needTranslate;
                    fingerEvent.needRotate = needRotate;
                    fingerEvent.allRotate = needUpdownRotate;
                }
                // Resets any transform changes made while the model was last shown.
                prefab.transform.localPosition = initPosition;
                prefab.transform.localRotation = initRotation;
                prefab.transform.localScale = initScale;
                if (animation != null)
                {
                    animation.wrapMode = firstAnimationLoop;
                    animation.Play();
                }
                StaticValue.sendMsg("{'what':1010,'data':{'gameObjectName':'" + gameObject.name + "','path':'" + StaticValue.packagePath + "','audioName':'" + gameObject.name + "'}}");
            }
        }

        /// <summary>
        /// Hands the model back to the pool under the trackable name and forgets it. The next found
        /// event then goes through loadAugmentation, which checks the pool first.
        /// </summary>
        private void StopAugmentation()
        {
            if (prefab != null)
            {
                GameObjectCachePool.Set(mTrackableBehaviour.TrackableName,prefab.gameObject);
                prefab.gameObject.SetActive(false);
                prefab = null;
            }
        }

   
        #endregion // PUBLIC_METHODS

        /// <summary>
        /// Shows the renderer and collider components
        /// </summary>
        void ShowObject()
        {
            // The true argument includes inactive children, so hidden parts are switched as well.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Show renderer components
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = true;
            }

            // Show collider components
            foreach (Collider component in colliderComponents)
            {
                component.enabled = true;
            }
        }

        /// <summary>
        /// Hides the AR content, if the tracking is lost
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
        /// <summary>
        /// Looks in the pool first and downloads only on a miss. The download callback checks the
        /// pool again, so a model pooled meanwhile under the same name is used instead of a second
        /// instance.
        /// </summary>
        IEnumerator loadAugmentation(string url = null)
        {
            if (prefab == null)
            {
                GameObject go = GameObjectCachePool.Get(mTrackableBehaviour.TrackableName);
                if (go == null)
                {
                    CybeVanLogger.LogFormat("load bundle is {0} 11", mTrackableBehaviour.TrackableName);
                    // Waiting on the nested coroutine means the checks below run only after the
                    // download coroutine has ended.
                    yield return StartCoroutine(AssetBundleDown.Down(mTrackableBehaviour.TrackableName, (node) =>
                    {
                        go = GameObjectCachePool.Get(mTrackableBehaviour.TrackableName);
                        if (go==null) {
                            GameObject prefab = null;
                            // Both branches take the first GameObject asset in the bundle.
                            if (!node.Prefabs.Any())
                            {
                                CybeVanLogger.Log("Load ther perfable is not name.....");
                                prefab = node.Bundle.LoadAllAssets<GameObject>().First();
                                CybeVanLogger.LogFormat("load bundle is {0} 22", mTrackableBehaviour.TrackableName);
                            }
                            else
                            {
                                prefab = node.Bundle.LoadAllAssets<GameObject>().First();
                            }
                            CybeVanLogger.LogFormat("load bundle is {0} 44", prefab);

                            go = Instantiate<GameObject>(prefab);
                            go.name = prefab.name;
                            // The initial transform comes from the asset rather than the instance,
                            // so later resets use the values stored in the bundle.
                            initPosition = prefab.transform.localPosition;
                            initRotation = prefab.transform.localRotation;
                            initScale = prefab.transform.localScale;
                            CybeVanLogger.LogFormat("load bundle is {0} 54", prefab);
                            musics = go.GetComponents<AudioSource>();
                            if (musics != null && musics.Length > 0)
                            {
                                originalClip = musics[0].clip;
                            }
                            CybeVanLogger.LogFormat("load bundle is {0} 66", prefab);
                            // Pooling at once makes the fresh instance visible to other lookups by
                            // this name. It is still used below through go.
                            GameObjectCachePool.Set(mTrackableBehaviour.TrackableName, go);
                            Resources.UnloadUnusedAssets();
                        }
                    }));
                }

                if (go != null)
                {
                    CybeVanLogger.LogFormat("load bundle is {0} 76", go);
                    // The target may have been lost during the download, so its status is read
                    // again. If still found, the model is parented and shown; otherwise it goes
                    // back to the pool hidden.
                    TrackableBehaviour.Status currentStatus = mTrackableBehaviour.CurrentStatus;
                    if (currentStatus == TrackableBehaviour.Status.DETECTED ||
                        currentStatus == TrackableBehaviour.Status.TRACKED ||
                        currentStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
                    {
                        go.SetActive(true);
                        //使用了缓存之后  由于丢失之后gameobject会disable 所以设置parent时需要activie
                        go.transform.SetParent(transform);
                        go.transform.localPosition = initPosition;
                        go.transform.localScale = initScale;
                        go.transform.localRotation = initRotation;
                        CybeVanLogger.Log("ZZZZZZZZZZZZZZZZZZ   show Object");
                        prefab = go;
                        CybeVanLogger.LogFormat("load bundle is {0} 86", go);
                        // Without an effect emitter, the model starts at once.
                        if (effect)
                        {
                            effect.emit = true;
                            StartCoroutine(showPrefab(prefabShowTime));
                            StartCoroutine(closeEffect(effectDismissTime));
                        }else{
                            StartAugmentation();
                        }
                    }
                    else
                    {
                        CybeVanLogger.Log("ZZZZZZZZZZZZZZZZZZ   hide Object" + mTrackableBehaviour.TrackableName);
                        GameObjectCachePool.Set(mTrackableBehaviour.TrackableName, go);
                        go.SetActive(false);
                        prefab = null;
                    }

                }
            }
            // Cleared even when nothing was loaded, so the next detection can try again; a frame
            // passes first, so a load served from the pool clears the handle that
            // OnTrackingFound stores after it.
            yield return null;
            waitForOver = null;
            CybeVanLogger.Log("load over...."+mTrackableBehaviour.TrackableName);
        }
      
    }
}
