/*
 * Reacts to Vuforia tracking changes on an image target. On found, it adds the trackable name to a
 * static set shared by every instance. It then either forwards the event to an attached ScEngine
 * or, with no engine, starts one DefaultLoad at a time, which shows the wait overlay while
 * BinNodeManager loads the package for requestId. On lost, it forwards to the engine or runs
 * DefaultLost, which hides the content and hands the prefabs to PrefabCaches. Update disables the
 * target while StaticValue.isLock is set, and on unlock re-enables it and clears its content.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vuforia;
using CybeVan.BinNew;
using CybeVan.Core.Tool;
using Assets.script.ScEngine;
using Assets.Test;

namespace CybeVan.BinNew
{
    public class StandHandle : MonoBehaviour, ITrackableEventHandler
    {
        [SerializeField]
        ulong imageId;
        [SerializeField]
        ulong requestId;
        public ulong ImageId { get { return imageId; } set { imageId = value; } }
        public ulong RequestId { get { return requestId; } set { requestId = value; } }
        ScEngine engine;

        public void SetPrefabs(List<GameObject> obj)
        {
            prefabs = obj;
        }

        List<UnityEngine.GameObject> prefabs = null;
        TrackableBehaviour imageTarget;

        /// <summary>
        /// Names of targets currently counted as tracked, shared across all StandHandle instances;
        /// IsContain and TrackedNumber read it.
        /// </summary>
        static HashSet<string> imagesCaches = new HashSet<string>();
        public static bool IsContain(string name)
        {
            return imagesCaches.Contains(name);
        }
        public static int TrackedNumber()
        {
            return imagesCaches.Count;
        }

        void Awake()
        {
           // Looked up once here, so this choice between engine forwarding and default loading
           // holds for the whole lifetime.
           engine = GetComponent<ScEngine>();
            imageTarget = GetComponent<TrackableBehaviour>();
            if (imageTarget)
            {
                imageTarget.RegisterTrackableEventHandler(this);
            }
            // Starts loading the wait overlay early so it can be shown on the first detection.
            WaitUi.Init();
        }

        Coroutine runCoroutine;
        bool isFoundFirst = true;

        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
        {
            // These three statuses count as found; every other status is treated as lost.
            if (newStatus == TrackableBehaviour.Status.TRACKED ||
                    newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED ||
                    newStatus == TrackableBehaviour.Status.DETECTED)
            {

                CybeVanLogger.LogFormat("found tarcked ....");
                if(!imagesCaches.Contains(imageTarget.TrackableName))
                {
                    imagesCaches.Add(imageTarget.TrackableName);
                }
                if (engine != null)
                {
                    engine.OnTrackFound(imageTarget);
                }
                else if(runCoroutine == null)
                {
                    runCoroutine = StartCoroutine(DefaultLoad(requestId));
                }
                else
                {
                    // Found again while a load is still running: the overlay is shown again and no
                    // second load starts.
                    WaitUi.OpenUi();
                }
            }
            else
            {
                CybeVanLogger.LogFormat("found tarcked ....");
                if (engine != null)
                {
                    engine.OnTrackLost(imageTarget);
                }
                else
                {
                    DefaultLost();
                }
            }
        }

        public IEnumerator LoadModelNoTrack(ulong id)
        {
            // The result state is created marked successful and passed to the loader.
            BinNodeManager.ResultState state = new BinNodeManager.ResultState();
            state.IsSuccess = true;

            // The load runs on the persistent Task object, so stopping this component's coroutines
            // does not stop it.
            yield return SingletionUnity3d<Task>.Instance.StartCoroutine(Singletion<BinNodeManager>.Instance.GetBinPackage(id, Singletion<RemoteIdRequest>.Instance, ModelShow.NotTrackImageTargetLoadModel, gameObject, state, true));
        }
        public IEnumerator DefaultLoad(ulong id)
        {
            WaitUi.OpenUi();

            BinNodeManager.ResultState state = new BinNodeManager.ResultState();
            state.IsSuccess = true;

            yield return SingletionUnity3d<Task>.Instance.StartCoroutine(Singletion<BinNodeManager>.Instance.GetBinPackage(id, Singletion<RemoteIdRequest>.Instance, ModelShow.LoadModel, gameObject, state, true));

            WaitUi.CloseUi();
            // Clearing the handle lets the next detection start a new load.
            runCoroutine = null;
        }
        public void DefaultLost()
        {
            WaitUi.CloseUi();
            // While Update keeps the target disabled during a lock, this only closes the overlay;
            // Update re-enables the target before calling here, so the cleanup then runs.
            if (imageTarget != null && imageTarget.enabled)
            {
                imagesCaches.Remove(imageTarget.TrackableName);
                // Each child is detached before it is hidden, so the content survives after the
                // card loses tracking. Last first, as detaching moves the later ones down.
                for (int i = transform.childCount - 1; i >= 0; i--)
                {
                    Transform t = transform.GetChild(i);
                    t.SetParent(null);
                    t.gameObject.SetActive(false);
                }
                if (prefabs != null)
                {
                    // The prefabs are handed to PrefabCaches under requestId and dropped here.
                    PrefabCaches.SetCaches(requestId, prefabs);
                    prefabs = null;
                }
            }
        }

        void Update()
        {
            // Checked every frame, so a lock or unlock takes effect on the next Update.
            if (StaticValue.isLock)
            {
                if (imageTarget && imageTarget.enabled == true)
                {
                    imageTarget.enabled = false;
                }
            }
            else
            {
                if (imageTarget && imageTarget.enabled == false)
                {
                    imageTarget.enabled = true;
                    DefaultLost();
                }
            }
        }
    }
}
