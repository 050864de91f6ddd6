/*
 * Drives the augmented content for one image target. When the tracker reports the target found, it
 * picks one entry at random from a semicolon-separated list of bundle paths tied to this object's
 * name, then loads that AssetBundle's prefab or reuses a cached one. It shows the prefab as a
 * child of the target, optionally after a short particle effect. When tracking is lost it stops
 * the prefab's animation and audio, removes the gesture components, restores its pose and hides
 * it, unless StaticValue.isLock is set. Update keeps the tracker disabled while locked and resets
 * the content when the lock lifts; delayed coroutines re-check isTracking so late loads or timers
 * do nothing once the target is gone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// A custom handler that implements the ITrackableEventHandler interface.
/// </summary>
using System;
namespace Vuforia
{
    public class ZallariaDTEHandler : MonoBehaviour, ITrackableEventHandler
    {
        #region PUBLIC_MEMBER_VARIABLES

        public bool firstAudioLoop;
        public bool twoAudioLoop;
        /// <summary>
        /// Passed to the added FingerEvent as allRotate when gestures are enabled.
        /// </summary>
        public bool needUpdownRotate;
        /// <summary>
        /// Optional; when unset, loaded content is shown at once instead of after the effect delay.
        /// </summary>
        public EllipsoidParticleEmitter effect;

        #endregion // PUBLIC_MEMBER_VARIABLES

        #region PRIVATE_MEMBER_VARIABLES
        /// <summary>
        /// Wrap mode given to the prefab's Animation each time the content starts.
        /// </summary>
        public WrapMode firstAnimationLoop = WrapMode.Loop;
        public WrapMode twoAnimationLoop = WrapMode.Once;
        /// <summary>
        /// When true, tap and gesture components are added to the prefab on start and destroyed
        /// again on stop.
        /// </summary>
        public bool needGesture  = true;
        public bool needScale = true;
        public bool needTranslate = true;
        public bool needRotate = true;
        private TrackableBehaviour mTrackableBehaviour;
        private ImageTargetBehaviour mImageTargetBehaviour;
        // 加载的AssetBundle路径列表
        private string augmentationPath;
        // 加载的AssetBundle URL与Prefab 对应Dictionary
        private Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        // AssetBundle Prefab
        private GameObject  prefab = null;
        // AssetBundle Prefab 中的音频
        private AudioSource[] musics;
        // AssetBundle Prefab 中的动画
        private Animation animation;
        /// <summary>
        /// With an effect set, the prefab appears after prefabShowTime and emission stops after
        /// effectDismissTime; both delays are measured from the same moment, so with the defaults
        /// the effect overlaps the shown prefab for 0.45 seconds.
        /// </summary>
        public  float effectDismissTime = 0.8f;
        public float prefabShowTime = 0.35f;
        /// <summary>
        /// Local pose recorded when the content starts; StopAugmentation writes it back so gesture
        /// moves and scaling are undone.
        /// </summary>
        private Vector3 initPosition;
        private Quaternion initRotation;
        private Vector3 initScale;
        /// <summary>
        /// Read by the delayed coroutines after they wait, so a target lost in the meantime
        /// suppresses showing.
        /// </summary>
        private bool isTracking;
        private void Start()
        {
            // May hold several paths separated by ';'; tracking picks one, while OnDestroy unloads
            // them all.
            augmentationPath = StaticValue.getAugmentationPath(gameObject.name);
            if(effect){
                // Emission stays off until a prefab has loaded while the target is tracked.
                effect.emit = false;
            }
            mImageTargetBehaviour =  GetComponent<ImageTargetBehaviour>();
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }

        void Update(){
            // 检查mImageTargetBehaviour 状态，如果锁定则关闭
            if(StaticValue.isLock){
                 // While locked, the image target is switched off, so tracking events stop and the
                 // current content stays as it is.
                 if (mImageTargetBehaviour && mImageTargetBehaviour.enabled)
                {
                    mImageTargetBehaviour.enabled = false;
                }
            }else{
                // The behaviour being disabled here means a lock has just lifted; the content is
                // reset and hidden before tracking resumes.
                if (mImageTargetBehaviour && !mImageTargetBehaviour.enabled)
                {
                    StopAugmentation();
                    HideObject();
                    mImageTargetBehaviour.enabled = true;
                }
            }
        }
        void OnDestroy(){
            // 卸载 AssetBundle 路径
            if(augmentationPath != null){
                    // Every path in the list is unloaded with true, not just the ones that were
                    // loaded, building the same file URL form used when loading.
                    string[] augmentationUrl =  augmentationPath.Split(';');
                    for(int i=0;i<augmentationUrl.Length;i++){
                        string url = augmentationUrl[i].Trim();
                        AssetBundleManager.Unload("file://" + Application.persistentDataPath + "/" + StaticValue.packagePath + "/"+url,true);
                        Debug.Log("unload...."+url);
                    }
                }
        }
        #endregion // MONOBEHAVIOUR_METHODS
        #region PUBLIC_METHODS
        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus,TrackableBehaviour.Status newStatus)
        {
            // Extended tracking counts as found, so content stays up while the target is out of
            // view but still extended-tracked.
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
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
        #endregion // PUBLIC_METHODS
        #region PRIVATE_COROUTINE
        private IEnumerator showPrefab(float waitTime){
           
            yield return new WaitForSeconds(waitTime);
            // Tracking may have been lost during the wait; in that case nothing is shown.
            if(isTracking){
                StartAugmentation();
            }
        }
        private IEnumerator closeEffect(float waitTime){
            yield return new WaitForSeconds(waitTime);
            // Only started alongside a non-null effect in loadAugmentation.
            effect.emit = false;
        }
        #endregion // PRIVATE_COROUTINE

        #region PRIVATE_METHODS
        private void OnTrackingFound()
        {
            ShowObject();
            if(augmentationPath != null){
                    string[] augmentationUrl =  augmentationPath.Split(';');
                    // The upper bound of the integer Range is exclusive, so for "a; b" the index
                    // is 0 or 1, and Trim turns " b" into "b".
                    int random = UnityEngine.Random.Range(0, augmentationUrl.Length);
                    string url = augmentationUrl[random].Trim();
                    StartCoroutine(loadAugmentation("file://" + Application.persistentDataPath + "/" + StaticValue.packagePath + "/"+url));
                }
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found  trakingNumber:" + StaticValue.trakingNumber);
        }


        private void OnTrackingLost()
        {
            // While locked, a lost target keeps its content running and visible.
            if(!StaticValue.isLock)
            {
                StopAugmentation();
                HideObject();
            }
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }
    
        // 远程加载
        private IEnumerator loadAugmentation(string url)
        {
            GameObject tmpGameObject;
            // The cache is keyed by full URL, so each bundle's prefab is instantiated only once
            // and is reused on later finds.
            if(!prefabs.TryGetValue(url,out tmpGameObject)){
                AssetBundle bundle = AssetBundleManager.getAssetBundle(url);
                if (bundle == null)
                {
                    // Waits for the download coroutine to finish, then asks the manager again; if
                    // the bundle is still missing, nothing is loaded and the prefab field is left
                    // as it was.
                    yield return StartCoroutine(AssetBundleManager.downloadAssetBundle(url));
                    bundle = AssetBundleManager.getAssetBundle(url);
                }

                if (bundle != null)
                {
                    // The asset name is the last path segment, so a URL ending in "/dir/model"
                    // loads the asset named "model" from its bundle.
                    string[] strs = url.Split('/');
                    if (strs.Length > 1)
                    {
                        Debug.Log("prefabs name:" + strs[strs.Length - 1]);
                        AssetBundleRequest request = bundle.LoadAssetAsync(strs[strs.Length - 1], typeof(GameObject));
                        yield return request;
                        prefab = UnityEngine.Object.Instantiate(request.asset) as GameObject;
                        // Unloading with false frees the bundle but keeps the instance just
                        // created.
                        AssetBundleManager.Unload(url, false);
                        // 将得到的prefab加到Dictionary中
                        if(prefab != null){
                            // Cached prefabs stay inactive until StartAugmentation turns them on.
                            prefab.SetActive(false);
                            prefabs.Add(url, prefab);
                        }
                    }
                }
             }else
            {
                prefab = tmpGameObject;
            }
            // The target may have been lost while the bundle downloaded.
            if(isTracking  && prefab != null)
                {
                    if(effect){
                        effect.emit = true;
                        // Both timers start together; showPrefab re-checks tracking when it fires.
                        StartCoroutine(showPrefab(prefabShowTime));
                        StartCoroutine(closeEffect(effectDismissTime));
                    }else{
                        StartAugmentation();
                    }
                    
                }
        }

    
        //当tracking getfocus 时开始播放。
        private void StartAugmentation(){
             if(prefab != null)
                {
                    // 防止比较慢的prefab读取情况
                    prefab.SetActive(true);
                    // 重设prefab 位置信息
                    initPosition = prefab.transform.localPosition;
                    initRotation = prefab.transform.localRotation;
                    initScale = prefab.transform.localScale;
                    
                    // Setting parent keeps the world pose and changes the local values, so the
                    // values saved just above are written back to place the prefab relative to the
                    // target as authored.
                    prefab.transform.parent = transform;
                    prefab.transform.localPosition = initPosition;
                    prefab.transform.localRotation = initRotation;
                    prefab.transform.localScale = initScale;
                    musics = prefab.GetComponents<AudioSource>();
                    animation = prefab.GetComponent<Animation>();
                    // StopAugmentation destroys these components, so a find/lose cycle does not
                    // stack duplicates.
                    if(needGesture){
                        ZallariaFingerTap tap = prefab.AddComponent<ZallariaFingerTap>();
                        FingerEvent soft = prefab.AddComponent<FingerEvent>();
                        soft.needScale = needScale;
                        soft.needTranslate = needTranslate;
                        soft.needRotate = needRotate;
                        soft.allRotate = needUpdownRotate;
                    }
                    // The animation is restarted from the start on every find because
                    // StopAugmentation stops it.
                    if(animation != null){
                                animation.wrapMode = firstAnimationLoop;
                                animation.Play();
                            }
                }
        }
        // 	当tracking getlost 时停止播放，清零动画。
        private void StopAugmentation(){
             if(prefab != null)
                {
                    if(animation != null)
                    {
                        animation.Stop();
                    }
                    // Audio sources are collected only from the prefab root in StartAugmentation.
                    if(musics != null)
                    {
                        for(int i = 0;i<musics.Length;i++){
                            musics[i].Stop();
                        }
                    }
                    // Removes the components added in StartAugmentation so the next start adds
                    // fresh ones.
                    Destroy(prefab.GetComponent<ZallariaFingerTap>());
                    Destroy(prefab.GetComponent<FingerEvent>());
                    prefab.transform.localPosition = initPosition;
                    prefab.transform.localRotation = initRotation;
                    prefab.transform.localScale = initScale;
                    prefab.SetActive(false);  
                }
        }

        private void ShowObject()
        {
            // Includes inactive children, so a prefab parented under the target is affected as
            // well.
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


        public void HideObject()
        {
            // Public, unlike ShowObject, and also called from Update when a lock lifts; it also
            // includes inactive children.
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
