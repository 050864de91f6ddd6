/*
 * Turns image found and lost notifications into repeated events keyed by image Id. Awake builds
 * ImageDis, one IDNode per Id, from the first resource list, the show/hide nodes and the
 * perform-once nodes. It also caches group nodes whose event needs several Ids tracked together.
 * onSensorFound and onSensorLost mark an Id as tracked or untracked and move its show event, its
 * group's event and its hide event between IfBindEvent, IfBindComponentEvent and IfBindLostEvent.
 * Update invokes every bound group and single show event each frame and, after a loss, runs the
 * queued hide events once. Init polls each frame for the application and its graphics sensor,
 * without which Update does nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ElnoTor.Attribute.Extend;
using ElnoTor.Core;
using ElnoTor.Resource;
using ElnoTor.Sensor;
using ElnoTor.Sensor.ImageSensor;
using ElnoTor.SArDraw.Extend;
using ElnoTor.Event;
using ElnoTor.Event.EventArg;

namespace ElnoTor.Controller.ControllerUseState
{
    [Serializable]
    public class SArCoordinatesComponentController : SArControllerState, IDisposable, IDisposableEx, ISArEventArg
    {
        protected SyroRen app;

        /// <summary>
        /// Id to show event, invoked every frame while that image is tracked and is not part of a
        /// fully tracked group.
        /// </summary>
        Dictionary<String, SArEvent> IfBindEvent = new Dictionary<string, SArEvent>();

        /// <summary>
        /// Id to hide event, invoked by the next Update after a loss and then cleared.
        /// </summary>
        Dictionary<String, SArEvent> IfBindLostEvent = new Dictionary<string, SArEvent>();

        [SerializeField]
        private List<ResourceConfigNode> ResNode;

        [SArArrayDraw(true, true)]
        [SerializeField]
        private BindEventNode[] showHideNodes;

        [SArArrayDraw(true, true)]
        [SerializeField]
        private BindEventNode[] PerformOnceNodes;

        /// <summary>
        /// Keyed by each group's own Id array. Lookups therefore compare array references, not
        /// contents, and the keys are the same arrays held in Componentshowcaches.
        /// </summary>
        private Dictionary<String[], SArEvent> IfBindComponentEvent = new Dictionary<string[], SArEvent>();

        public Dictionary<String, IDNode> ImageDis = new Dictionary<string, IDNode>();

        [SerializeField]
        [SArArrayDraw(true, true)]
        private ComponentShowNode[] ComponentshowNodes;

        /// <summary>
        /// Two nodes with equal but distinct Id arrays become separate entries here.
        /// </summary>
        private Dictionary<String[], ComponentShowNode> Componentshowcaches = new Dictionary<string[], ComponentShowNode>();

        [SerializeField]
        public GameObject UserCoordinate;

        [SerializeField]
        public Camera useCamera;

        private Coroutine CoordinateCoroutine;

        private ISensorGraphicExten graphicSensor;

        /// <summary>
        /// While true, Update invokes no events. Found and lost handling set it for their duration;
        /// if either throws before its end, it stays true until a later call completes.
        /// </summary>
        private bool IfStop = true;

        /// <summary>
        /// Set by onSensorLost and reset by Update once the queued hide events have run.
        /// </summary>
        private bool IfLost = false;

        #region UnitySDK

        public GameObject Sender { get; private set; }

        void IDisposableEx.ReSetDisposable()
        {
        }

        #endregion UnitySDK

        [Serializable]
        public class ResourceConfigNode
        {
            [SerializeField]
            public List<ResourceNode> Resource = new List<ResourceNode>();

            [Serializable]
            public class ResourceNode
            {
                [SerializeField]
                private String id;

                [SerializeField]
                private SArResource res;

                public String Id { get { return this.id; } }

                public SArResource Res { get { return this.res; } }
            }

            public ResourceNode Node(SArResource res)
            {
                // Returns null when no entry holds this resource.
                return this.Resource.FirstOrDefault(o => o.Res == res);
            }
        }

        [Serializable]
        public class BindEventNode
        {
            [SerializeField]
            private String id;

            [SerializeField]
            [SArAutoExpand]
            private SArEvent showEvent;

            [SerializeField]
            [SArAutoExpand]
            private SArEvent hideEvent;

            public string Id { get { return this.id; } }

            public SArEvent ShowEvent { get { return this.showEvent; } }

            public SArEvent HideEvent { get { return this.hideEvent; } }
        }

        [Serializable]
        public class ComponentShowNode
        {
            [SerializeField]
            private String[] Ids;

            [SerializeField]
            [SArAutoExpand]
            public SArEvent Componentshowevent;

            public string[] IDs { get { return this.Ids; } }

            public SArEvent ComponentShowEvent { get { return this.Componentshowevent; } }
        }

        protected override void Awake()
        {
            base.Awake();

            // Init clears the handle when it finishes.
            if (CoordinateCoroutine == null)
            {
                CoordinateCoroutine = SArTaskManager.Run(Init());
            }

            if (ResNode != null && ResNode.Count > 0)
            {
                // Only the first resource list is read. A repeated resource Id makes Add throw.
                foreach (var res in ResNode[0].Resource)
                {
                    IDNode idNode = new IDNode();
                    idNode.ResImages = res.Res;
                    ImageDis.Add(res.Id, idNode);
                }
            }

            if (showHideNodes != null)
            {
                foreach (var caches in showHideNodes)
                {
                    // A node whose Id already has an entry is attached to it, so of two nodes with
                    // the same Id, the later one wins.
                    if (ImageDis.ContainsKey(caches.Id))
                    {
                        ImageDis[caches.Id].Caches = caches;
                    }
                    else
                    {
                        IDNode idNode = new IDNode();
                        idNode.Caches = caches;
                        ImageDis.Add(caches.Id, idNode);
                    }
                }
            }

            if (PerformOnceNodes != null)
            {
                foreach (var caches in PerformOnceNodes)
                {
                    if (ImageDis.ContainsKey(caches.Id))
                    {
                        ImageDis[caches.Id].Oncecaches = caches;
                    }
                    else
                    {
                        IDNode idNode = new IDNode();
                        idNode.Oncecaches = caches;
                        ImageDis.Add(caches.Id, idNode);
                    }
                }
            }

            if (ComponentshowNodes != null)
            {
                for (int i = 0; i < ComponentshowNodes.Length; i++)
                {
                    // Add throws only if the same array instance appears twice.
                    Componentshowcaches.Add(ComponentshowNodes[i].IDs, ComponentshowNodes[i]);
                }
            }
        }

        IEnumerator Init()
        {
            // The loop ends as soon as an application is returned. If that application has no
            // Sensors, graphicSensor stays null and Update never acts.
            while (this.app == null)
            {
                this.app = this.Appliction;

                if (this.app != null && this.app.Sensors != null)
                {
                    this.graphicSensor = this.app.Sensors.GetExten<ISensorGraphicExten>();
                }

                yield return 0;
            }

            CoordinateCoroutine = null;
        }
        private void Update()
        {
            if (graphicSensor != null)
            {
                // Records the latest transform of each tracked image whose metadata "Id" entry is
                // a key of ImageDis.
                foreach (var sensorObject in graphicSensor.TrackImageObject)
                {
                    if (ImageDis.ContainsKey(sensorObject.Meta["Id"]))
                    {
                        ImageDis[sensorObject.Meta["Id"]].TrackImageTra = sensorObject.Transform;
                    }
                }

                if (!IfStop)
                {
                    // Group events run before single ones, and each invocation gets a fresh
                    // coordinate argument.
                    foreach (KeyValuePair<String[], SArEvent> keyValuePair in IfBindComponentEvent)
                    {
                        SArEventCoordinateArg evt = SArEventCoordinateArg.Create(this.gameObject, this);
                        if (keyValuePair.Value != null)
                        {
                            keyValuePair.Value.Invoke(evt);
                        }
                    }

                    foreach (KeyValuePair<String, SArEvent> keyValuePair in IfBindEvent)
                    {
                        SArEventCoordinateArg evt = SArEventCoordinateArg.Create(this.gameObject, this);
                        if (keyValuePair.Value != null)
                        {
                            keyValuePair.Value.Invoke(evt);
                        }
                    }

                    // Hide events run in the same frame as the show events, and only once, because
                    // the queue and flag are cleared right after.
                    if (IfLost)
                    {
                        foreach (KeyValuePair<String, SArEvent> keyValuePair in IfBindLostEvent)
                        {
                            SArEventCoordinateArg evt = SArEventCoordinateArg.Create(this.gameObject, this);
                            if (keyValuePair.Value != null)
                            {
                                keyValuePair.Value.Invoke(evt);
                            }
                        }

                        IfBindLostEvent.Clear();
                        IfLost = false;
                    }
                }
            }
        }

        public class IDNode
        {
            private SArResource resImages;
            private SArResource resTrackImages;
            private Transform trackImageTra;
            /// <summary>
            /// The default nodes keep Caches and Oncecaches non-null for an Id known only from
            /// resources; their events are then null and are skipped.
            /// </summary>
            private BindEventNode caches = new BindEventNode();
            private BindEventNode oncecaches = new BindEventNode();
            public SArResource ResImages { get { return resImages; } set { resImages = value; } }

            public SArResource ResTrackImages { get { return resTrackImages; } set { resTrackImages = value; } }

            public Transform TrackImageTra { get { return trackImageTra; } set { trackImageTra = value; } }

            public BindEventNode Caches { get { return this.caches; } set { this.caches = value; } }

            public BindEventNode Oncecaches { get { return this.oncecaches; } set { this.oncecaches = value; } }
        }

        internal override void onSensorFound(ISArSensor sArSensor, SArMetaInf sArMetaInf)
        {
            IfStop = true;
            SArLog.Log("Found event action run...");
            IDNode idNode = null;
            string id = sArMetaInf["Id"];
            if (ImageDis.TryGetValue(id, out idNode))
            {
                // An Id with no resource leaves ResTrackImages null, so that image never counts as
                // tracked when groups are checked.
                ImageDis[id].ResTrackImages = idNode.ResImages;

                if (IfBindEvent.ContainsKey(id))
                {
                    IfBindEvent[id] = idNode.Caches.ShowEvent;
                }
                else
                {
                    IfBindEvent.Add(id, idNode.Caches.ShowEvent);
                }
            }

            foreach (KeyValuePair<String[], ComponentShowNode> keyValuePair in Componentshowcaches)
            {
                bool Judge = true;
                foreach (var cache in keyValuePair.Key)
                {
                    // Every group Id must be a key of ImageDis, or the indexer throws. A group is
                    // complete only when all its members hold a tracked resource.
                    if (ImageDis[cache].ResTrackImages == null)
                    {
                        Judge = false;
                        break;
                    }
                }

                if (Judge)
                {
                    // Example: group {A, B}. Finding A binds A's show event alone. When B is
                    // found, both are tracked, so A and B leave IfBindEvent and the group event is
                    // bound instead.
                    foreach (var cache in keyValuePair.Key)
                    {
                        if (IfBindEvent.ContainsKey(cache))
                        {
                            IfBindEvent.Remove(cache);
                        }
                    }

                    if (IfBindComponentEvent.ContainsKey(keyValuePair.Key))
                    {
                        IfBindComponentEvent[keyValuePair.Key] = keyValuePair.Value.ComponentShowEvent;
                    }
                    else
                    {
                        IfBindComponentEvent.Add(keyValuePair.Key, keyValuePair.Value.ComponentShowEvent);
                    }
                }
            }

            // The once show event fires only for an Id still bound on its own, so an image whose
            // find completes a group skips it. It fires immediately, not from Update.
            if (IfBindEvent.ContainsKey(id))
            {
                SArEventCoordinateArg evt = SArEventCoordinateArg.Create(this.gameObject, this);
                /// Performs an event unique callback after identification;
                if (ImageDis[id].Oncecaches.ShowEvent != null)
                {
                    ImageDis[id].Oncecaches.ShowEvent.Invoke(evt);
                }
            }

            IfStop = false;
        }

        internal override void onSensorLost(ISArSensor sArSensor, SArMetaInf sArMetaInf)
        {
            IfStop = true;
            SArLog.Log("Lost event action run...");
            IDNode idNode = null;
            string id = sArMetaInf["Id"];
            if (ImageDis.TryGetValue(id, out idNode))
            {
                ImageDis[id].ResTrackImages = null;

                // Only an image bound on its own unbinds, queues its hide event and fires its once
                // hide event here. A member of a complete group gets its hide event queued by the
                // group loop below, and its once hide event does not fire.
                if (IfBindEvent.ContainsKey(id))
                {
                    IfBindEvent.Remove(id);
                    if (IfBindLostEvent.ContainsKey(id))
                    {
                        IfBindLostEvent[id] = idNode.Caches.HideEvent;
                    }
                    else
                    {
                        IfBindLostEvent.Add(id, idNode.Caches.HideEvent);
                    }

                    SArEventCoordinateArg evt = SArEventCoordinateArg.Create(this.gameObject, this);
                    if (ImageDis[id].Oncecaches.HideEvent != null)
                    {
                        ImageDis[id].Oncecaches.HideEvent.Invoke(evt);
                    }
                }
            }

            // This runs for every group that is not fully tracked, including groups that do not
            // contain the lost Id.
            foreach (KeyValuePair<String[], ComponentShowNode> keyValuePair in Componentshowcaches)
            {
                bool Judge = true;
                foreach (var cache in keyValuePair.Key)
                {
                    if (ImageDis[cache].ResTrackImages == null)
                    {
                        Judge = false;
                        break;
                    }
                }

                if (!Judge)
                {
                    foreach (var cache in keyValuePair.Key)
                    {
                        // Example: group {A, B} fully tracked and B lost. A's show event is
                        // rebound, B's hide event is queued, and the group event is removed below.
                        if (ImageDis[cache].ResTrackImages != null)
                        {
                            if (IfBindEvent.ContainsKey(cache))
                            {
                                IfBindEvent[cache] = ImageDis[cache].Caches.ShowEvent;
                            }
                            else
                            {
                                IfBindEvent.Add(cache, ImageDis[cache].Caches.ShowEvent);
                            }
                        }
                        else if (idNode != null)
                        {
                            // Uses the hide event of the image that was just lost, keyed by its
                            // Id, for every untracked member; a lost image without a node has none.
                            if (IfBindLostEvent.ContainsKey(id))
                            {
                                IfBindLostEvent[id] = idNode.Caches.HideEvent;
                            }
                            else
                            {
                                IfBindLostEvent.Add(id, idNode.Caches.HideEvent);
                            }
                        }
                    }

                    if (IfBindComponentEvent.ContainsKey(keyValuePair.Key))
                    {
                        IfBindComponentEvent.Remove(keyValuePair.Key);
                    }
                }
            }

            IfStop = false;

            // The next Update runs the queued hide events and then clears them.
            IfLost = true;
        }

        public void Dispose()
        {
        }
    }
}
