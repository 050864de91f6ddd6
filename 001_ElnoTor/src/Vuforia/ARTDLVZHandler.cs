/*
 * Shows 3D content on a Vuforia image target and hides it again as tracking comes and goes. Status
 * changes from the trackable go to OnTrackingFound or OnTrackingLost. A found target takes content
 * from GameObjectCachePool, keyed by the trackable name, or downloads an asset bundle for it in
 * the loadAugmentation coroutine. A lost target hands that content back to the pool and reports
 * how long it was shown through StaticValue.sendMsg. The prefab and waitForOver fields are shared
 * by every path: prefab is the content now attached, and waitForOver is the running load, which
 * holds off new loads and stops until it ends. Update switches the image target off while
 * StaticValue.isLock is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.ZalroVanLib.Controler;
using UnityEngine;
using AssetBundleDown = CybeVan.Core.AssetBundleDownNew;

namespace Vuforia
{
    public class ARTDLVZHandler : MonoBehaviour, ITrackableEventHandler, Assets.PriveDorLib.Tool.SubjectNotify.IObserver<ChEnUi>
    {
        [SerializeField]
        private bool isDebug = false;
        private TrackableBehaviour mTrackableBehaviour;
        private ImageTargetBehaviour mImageTargetBehaviour;

        /// <summary>
        /// Raised on each successful start and passed to the content, so the first show passes 1,
        /// the second 2, and so on.
        /// </summary>
        private int showCount = 0;

        /// <summary>
        /// start stays 0 until the first found event, which lets the lost branch skip the play-time
        /// message for a loss seen before any find.
        /// </summary>
        float start;
        float end;

        private string augmentationPath;
        /// <summary>
        /// Null means no content is attached. In debug mode it is the first child already under
        /// this object, and it is never pooled.
        /// </summary>
        private ModelCollectionControl prefab;
        /// <summary>
        /// Non-null while loadAugmentation runs. It keeps OnTrackingFound from starting a second
        /// load and makes StopAugmentation leave the content to the coroutine.
        /// </summary>
        private Coroutine waitForOver;
        private Coroutine stopCoroutine;

      
        void Start()
        {
            Debug.Log("Main Pian Start...");
            mImageTargetBehaviour = GetComponent<ImageTargetBehaviour>();
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
            if (isDebug)
            {
                if (prefab == null)
                {
                    prefab = gameObject.transform.GetChild(0).GetComponent<ModelCollectionControl>();
                }
                prefab.Init();
            }
        }

        void Update()
        {
          
            // The enabled check makes each switch happen once per change of the lock rather than
            // every frame. When the lock clears, the current content is stopped before the target
            // is switched back on.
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
                    mImageTargetBehaviour.enabled = true;
                }
            }
        }

        #region PUBLIC_MEMBER_FUNCTIONS

        public void OnTrackableStateChanged(
            TrackableBehaviour.Status previousStatus,
            TrackableBehaviour.Status newStatus)
        {
            // Only these three statuses count as found; every other status takes the lost branch.
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
               newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                Debug.Log("ZZZZZZZZZZZZZZZZZZ   Trackable " + mTrackableBehaviour.TrackableName + " found  trakingNumber:" + StaticValue.trakingNumber);
                OnTrackingFound();
                // Recorded after the content has been started, so playTime runs from the most
                // recent find. For example, found at 10.0 and lost at 14.5 sends playTime 4.5.
                start = Time.time;
            }
            else
            {
                Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost  trakingNumber:" + StaticValue.trakingNumber);
                OnTrackingLost();
                end = Time.time;

                var time = end - start;
                if (start > 0.000001f)
                {
                     // The message is built by string concatenation, with single-quoted keys, and
                     // the float time is written through its default ToString.
                     StaticValue.sendMsg("{'what':100,'data':{'eventId':503,'imageTargetName':'"+ ((Trackable)mImageTargetBehaviour.ImageTarget).Name+"','playTime':'"+time+"'}}");
                }
            }
        }

        #endregion // PUBLIC_METHODS

        #region PRIVATE_METHODS

        private void OnTrackingFound()
        {
            // UpdateObserver can only be reached by notifications after the target has been found
            // at least once.
            Assets.PriveDorLib.Tool.Singletion<Assets.PriveDorLib.Tool.SubjectNotify>.Instance.AddObserver(this);
            if (!isDebug)
            {
                Debug.Log("ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ ONTFound");
                // With no content and no load running, a load starts. If a load is already
                // running, the else branch calls StartAugmentation, which does nothing while
                // prefab is null; the load shows the content itself when it finishes.
                if (prefab == null && waitForOver==null)
                {
                    this.waitForOver = StartCoroutine(loadAugmentation(null));
                }
                else
                {
                    StartAugmentation();
                }
            }
            else
            {
                StartAugmentation();
            }
        }

        private void OnTrackingLost()
        {
            // While locked, losing the target leaves the content on screen.
            if (!StaticValue.isLock)
            {
                StopAugmentation();
            }
        }


        private void StartAugmentation()
        {
            if (prefab != null)
            {
                showCount++;
                prefab.OnTrackingFound(showCount);
                Assets.ZalroVanLib.Interface.IZyWJm iZyWJm = gameObject.GetComponent<UiDataControl>();
                if (iZyWJm != null)
                {
                    if (ChEnUi.Ui != null) ChEnUi.Ui.ShowUi(iZyWJm);
                }

            }
        }

        private void StopAugmentation()
        {
            // While a load is running, the stop is skipped, because the coroutine checks the
            // current status itself and either shows the content or parks it.
            if (prefab != null && waitForOver == null)
            {
                if (prefab != null)
                {
                    prefab.OnTrackingLost();
                }
                //资源缓存池
                if (prefab != null && !isDebug)
                {
                    // The content is returned to the pool under the trackable name and
                    // deactivated, and prefab is cleared so the next find fetches it through
                    // loadAugmentation again. Debug content stays attached.
                    GameObjectCachePool.Set(mImageTargetBehaviour.TrackableName, prefab.gameObject);
                    prefab.gameObject.SetActive(false);
                    prefab = null;
                }
            }
        }

        IEnumerator loadAugmentation(string url)
        {

            if (prefab == null)
            {
                // A download happens only when the pool has nothing for this trackable name.
                GameObject go = GameObjectCachePool.Get(mImageTargetBehaviour.TrackableName);
                if (go == null)
                {
                    Debug.LogFormat("load bundle is {0} 11", mImageTargetBehaviour.TrackableName);

                    yield return this.StartCoroutine(AssetBundleDown.Down(mImageTargetBehaviour.TrackableName,
                        delegate (AssetBundleDown.ICallBackBundleNode node)
                        {
                            // Checked again after the download, so an instance that reached the
                            // pool in the meantime is reused instead of instantiating a second
                            // one.
                            go = GameObjectCachePool.Get(mImageTargetBehaviour.TrackableName);
                            if (go == null)
                            {
                                GameObject preGo = null;
                                // Prefab choice: if the node lists no names, or its first name is
                                // empty, the first GameObject in the bundle is used; otherwise the
                                // asset with that first name is loaded.
                                if (!node.Prefabs.Any())
                                {
                                    Debug.Log("Load ther perfable is not name.....");
                                    preGo = node.Bundle.LoadAllAssets<GameObject>().First();
                                    Debug.LogFormat("load bundle is {0} 22", mImageTargetBehaviour.TrackableName);
                                }
                                else
                                {
                                    var name = node.Prefabs.First();
                                    if (string.IsNullOrEmpty(name))
                                    {
                                        preGo = node.Bundle.LoadAllAssets<GameObject>().First();
                                        Debug.LogFormat("load bundle is {0} 33", mImageTargetBehaviour.TrackableName);
                                    }
                                    else
                                    {
                                        Debug.Log("Load prefab  name is " + name);
                                        preGo = node.Bundle.LoadAsset<GameObject>(name);
                                        Debug.LogFormat("load bundle is {0} 44", mImageTargetBehaviour.TrackableName);
                                    }
                                }
                                Debug.LogFormat("load bundle is {0} 44", preGo);
                                go = GameObject.Instantiate(preGo) as GameObject;
                                GameObjectCachePool.Set(mImageTargetBehaviour.TrackableName, go);
                                // Assets no longer used are unloaded once the asset has been
                                // copied, and only the instance is kept.
                                Resources.UnloadUnusedAssets();
                            }
                        }));


                }
                if (go != null)
                {
                    // The status is read again because tracking may have changed while the bundle
                    // was downloading. A target that is no longer tracked gets its content pooled
                    // and deactivated instead of shown.
                    var status = mImageTargetBehaviour.CurrentStatus;
                    if (status == TrackableBehaviour.Status.DETECTED ||
                      status == TrackableBehaviour.Status.TRACKED ||
                       status == TrackableBehaviour.Status.EXTENDED_TRACKED)
                    {
                        go.SetActive(true);
                        // The content is placed at the target's origin with unit local scale, so
                        // any transform it had in the pool is reset.
                        go.transform.SetParent(transform);
                        go.transform.localPosition = Vector3.zero;
                        go.transform.localScale = new Vector3(1, 1, 1);
                        Debug.Log("ZZZZZZZZZZZZZZZZZZ   show Object");
                        // If the object has no ModelCollectionControl, prefab stays null and the
                        // StartAugmentation call below does nothing.
                        prefab = go.GetComponent<ModelCollectionControl>();

                        if (prefab != null)
                        {
                            prefab.Init();
                        }
                        StartAugmentation();
                    }
                    else
                    {
                        Debug.Log("ZZZZZZZZZZZZZZZZZZ   hide Object" + mImageTargetBehaviour.TrackableName);
                        GameObjectCachePool.Set(mImageTargetBehaviour.TrackableName, go);
                        go.SetActive(false);
                        prefab = null;
                    }
                }
            }

            // Cleared on every exit path, so a later found event can start a new load and a lost
            // event can cache the content; a frame passes first, so a load served from the cache
            // clears the handle that OnTrackingFound stores after it.
            yield return null;
            waitForOver = null;
            Debug.Log("load over...." + mTrackableBehaviour.TrackableName);
        }



        #endregion // PRIVATE_METHODS

        /// <summary>
        /// On any notification from ChEnUi, the audio of every model in the current content is
        /// stopped. Nothing happens if no content is attached or it has no models.
        /// </summary>
        public void UpdateObserver(ChEnUi sender, Assets.PriveDorLib.Tool.SubjectNotify.INotifyArg arg)
        {
            if (prefab != null && prefab.Models != null)
            {
                foreach (var model in prefab.Models)
                {
                    if (model.AnimAudioSource != null) model.AnimAudioSource.Stop();
                }
            }
        }
    }
}
