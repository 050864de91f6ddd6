using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElnoTor.Attribute.Extend;
using ElnoTor.Core;
using ElnoTor.Core.Reflection;
using ElnoTor.Event;
using ElnoTor.Event.EventArg;
using ElnoTor.Module;
using ElnoTor.Nodes.Param;
using ElnoTor.Output;
using ElnoTor.Resource;
using ElnoTor.SArDraw.Extend;
using ElnoTor.Sensor;
using ElnoTor.Sensor.ImageSensor;
using UnityEngine;

namespace ElnoTor.Controller.ControllerUseState
{
    /// <summary>
    /// Controller state that pairs each configured resource id with its show and hide events, keeps
    /// a map of tracked image transforms keyed by the sensor's "Id" meta value, and fires every
    /// update event on both found and lost.
    /// </summary>
    [Serializable]
    public class SArCoordinatesController : SArControllerState, IDisposable, IDisposableEx, ISArEventArg
    {
        /// <summary>
        /// Application program host.
        /// </summary>
        protected SyroRen app;

        /*generate object begin*/
        /// <summary>
        /// Resource configuration node.
        /// </summary>
        [Serializable]
        public class ResourceConfigNode
        {
            /// <summary>
            /// Resource node.
            /// </summary>
            [Serializable]
            public class ResourceNode
            {
                /// <summary>
                /// Resource id.
                /// </summary>
                [SerializeField]
                private string id;
                /// <summary>
                /// Control resource.
                /// </summary>
                [SerializeField]
                private SArResource res;
                /// <summary>
                /// Resource id.
                /// </summary>
                public string Id { get { return id; } }
                /// <summary>
                /// Control resource.
                /// </summary>
                public SArResource Res { get { return res; } }
            }

            /// <summary>
            /// Resource node list.
            /// </summary>
            [SerializeField]
            public List<ResourceNode> Resource = new List<ResourceNode>();

            /// <summary>
            /// Get resource node by resource profiles.
            /// </summary>
            /// <param name="res">Resource profiles.</param>
            /// <returns>Resource nodes.</returns>
            public ResourceNode Node(SArResource res)
            {
                // Matches by reference equality on the resource, so an equal but distinct resource
                // instance is not found; returns null when no node uses it.
                return Resource.FirstOrDefault(o => o.Res == res);
            }
        }

        /// <summary>
        /// About the node.
        /// </summary>
        [Serializable]
        public class BindEventNode
        {
            /// <summary>
            /// Operates the node ID.
            /// </summary>
            [SerializeField]
            private string id;
            /// <summary>
            /// The event executed when visible.
            /// </summary>
            [SerializeField, SArAutoExpand]
            private SArEvent showEvent;
            /// <summary>
            /// The event executed when invisible.
            /// </summary>
            [SerializeField, SArAutoExpand]
            private SArEvent hideEvent;
            /// <summary>
            /// Operates the node ID.
            /// </summary>
            public string Id { get { return id; } }
            /// <summary>
            /// The event executed when visible.
            /// </summary>
            public SArEvent ShowEvent { get { return showEvent; } }
            /// <summary>
            /// The event executed when invisible.
            /// </summary>
            public SArEvent HideEvent { get { return hideEvent; } }

        }
        /*generate object end*/

        /*public and protected variables*/

        /// <summary>
        /// Resource configuration nodes.
        /// </summary>
        [SerializeField]
        private List<ResourceConfigNode> ResNode;
        /// <summary>
        /// Attached event nodes.
        /// </summary>
        [SArArrayDraw(true, true), SerializeField]
        private BindEventNode[] showHideNodes;
        /// <summary>
        /// Attached event nodes.
        /// </summary>
        [SArArrayDraw(true, true), SerializeField]
        private SArEvent[] Upevent;

        /// <summary>
        /// Virtual coordinates.
        /// </summary>        
        [SerializeField]
        public GameObject UserCoordinate;

        /// <summary>
        /// Rendering camera.
        /// </summary>        
        [SerializeField]
        public Camera useCamera;
        /// <summary>
        /// Private variable controls coroutine object.
        /// </summary>
        private Coroutine CoordinateCoroutine;
        /// <summary>
        /// Visual sensors.
        /// </summary>
        private ISensorGraphicExten graphicSensor;


        /// <summary>
        /// Trigger event node images.
        /// </summary>
        public Dictionary<String, IDNode> ImageDis = new Dictionary<String, IDNode>();
        /// <summary>
        /// Tracker image node.
        /// </summary>
        public Dictionary<String, IDNode1> TrackImageDis = new Dictionary<String, IDNode1>();
        /// <summary>
        /// Per-id entry built in Awake; either part may stay unset when the id appears only in the
        /// resource list or only in the show/hide list.
        /// </summary>
        public class IDNode
        {
            private SArResource resImages;
            /// <summary>
            /// Starts as an empty event node so Caches is never null for ids that come only from
            /// the resource list; its show and hide events are then unset.
            /// </summary>
            private BindEventNode caches = new BindEventNode();
            public SArResource ResImages
            {
                get { return resImages; }
                set { resImages = value; }
            }
            public BindEventNode Caches
            {
                get { return caches; }
                set { caches = value; }
            }
        }
        /// <summary>
        /// Per-id tracking entry; the resource is filled on found, the transform by the per-frame
        /// sync, so either may be null for a while.
        /// </summary>
        public class IDNode1
        {
            private SArResource resTrackImages;
            private Transform trackImageTra;
            public SArResource ResTrackImages
            {
                get { return resTrackImages; }
                set { resTrackImages = value; }
            }
            public Transform TrackImageTra
            {
                get { return trackImageTra; }
                set { trackImageTra = value; }
            }
        }
        void IDisposableEx.ReSetDisposable()
        {
        }
        /// <summary>
        /// Rational Event Object Variables.
        /// </summary>
        public SArEvent[] UpEvent { get { return Upevent; } }

        /// <summary>
        /// Gets coordinate sender.
        /// </summary>
        public GameObject Sender { get; private set; }

        /// <summary>
        /// Trigger event node images.
        /// </summary> 
        public Dictionary<String, IDNode> ImageDIS { get { return ImageDis; } }
        /// <summary>
        /// Tracker image node.
        /// </summary>
        public Dictionary<String, IDNode1> TrackImageDIS { get { return TrackImageDis; } }

        /// <summary>
        /// Internal preloading.
        /// </summary>
        /// <returns>Initialization program.</returns>
        private IEnumerator Init()
        {
            // Polls once per frame until the host is available; the sensor extension is read in
            // the same pass, so it stays null if the host has no sensors when it first appears.
            while (app == null)
            {
                // Gets the application.
                app = this.Appliction;

                #region Virtual distance sensor
                // Check virtual distance sensor parameters.
                if (app != null && app.Sensors != null)
                {
                    // Read only while the loop runs; a sensor extension registered after the host
                    // is set is never picked up.
                    graphicSensor = app.Sensors.GetExten<ISensorGraphicExten>();
                }
                #endregion
                // Yielding here lets the host finish its own setup before the next check instead
                // of spinning in one frame.
                yield return null;
            }
            // Assign the coroutine is empty.
            CoordinateCoroutine = null;
            // End of thread loading.
            yield break;
        }


        /// <summary>
        /// Builds the id lookup once from configuration; calling it again would throw on the first
        /// duplicate id.
        /// </summary>
        protected override void Awake()
        {
            // Overloaded awake method.
            base.Awake();


            // Guards against starting a second polling loop while one is still running.
            if (CoordinateCoroutine == null)
            {
                // Initialization for the controlled object.
                CoordinateCoroutine = SArTaskManager.Run(Init());
            }

            // Initialization node coordinates.
            if (ResNode != null && ResNode.Count > 0)
            {
                // Search allocation coordinate nodes.
                foreach (ResourceConfigNode.ResourceNode Node in ResNode[0].Resource)
                {
                    // Pack it off.
                    var trigger = new IDNode();
                    // Initialize the callback event.
                    trigger.ResImages = Node.Res;
                    // Added to the executor.
                    ImageDis.Add(Node.Id, trigger);
                }
            }
            // Runs after the resource pass so a matching id reuses the existing entry and keeps
            // its resource; a later show/hide node with the same id replaces the earlier one's
            // events.
            if (showHideNodes != null)
            {
                // Traverse the trigger event node arrays.
                foreach (var i in showHideNodes)
                {
                    // To determine whether or not a node or equal to.
                    if (ImageDis.ContainsKey(i.Id))
                    {
                        // Obtains the coordinate node into the executor.
                        ImageDis[i.Id].Caches = i;
                    }
                    else
                    {
                        // Pack it off.
                        var tris = new IDNode();
                        // Initialize the callback event.
                        tris.Caches = i;
                        // Added to the executor.
                        ImageDis.Add(i.Id, tris);
                    }
                }
            }
        }

        /// <summary>
        /// Update virtual coordinates.
        /// </summary>
        private void Update()
        {
            // Until the init loop has found the sensor extension, tracked transforms are not
            // synced.
            if (graphicSensor != null)
            {
                #region Update the virtual trace image node
                // Upserts by the "Id" meta value; entries are only added or updated here, never
                // removed, so images the sensor stops listing keep their last transform.
                foreach (var trackImage in graphicSensor.TrackImageObject)
                {
                    // Determine the tracker already exists in the node.
                    if (TrackImageDis.ContainsKey(trackImage.Meta["Id"]))
                    {
                        // Updates coordinate position.
                        TrackImageDis[trackImage.Meta["Id"]].TrackImageTra = trackImage.Transform;
                    }
                    else
                    {
                        // Pack it off.
                        var trigger = new IDNode1();
                        // Initialize the tracker coordinates.
                        trigger.TrackImageTra = trackImage.Transform;
                        // Added to the executor.
                        TrackImageDis.Add(trackImage.Meta["Id"], trigger);
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Ids without a configured entry are ignored; for a known id the resource is attached,
        /// transforms are resynced, then update events fire before the show event.
        /// </summary>
        internal override void onSensorFound(ISArSensor sArSensor, SArMetaInf sArMetaInf)
        {
            SArLog.Log("Found event action run...");
            IDNode triggerLevel = null;
            // Throws if the meta has no "Id" entry, depending on the indexer; every later lookup
            // uses this key.
            var id = sArMetaInf["Id"];
            // Process the virtual target found.
            if (ImageDis.TryGetValue(id, out triggerLevel))
            {
                // Trace image.
                if (TrackImageDis.ContainsKey(id))
                {
                    // Assignment text resources.   
                    TrackImageDis[id].ResTrackImages = triggerLevel.ResImages;
                }
                else
                {
                    // Pack it off.
                    var trigger = new IDNode1();
                    // Assignment text resources.   
                    trigger.ResTrackImages = triggerLevel.ResImages;
                    // Added to the executor.
                    TrackImageDis.Add(id, trigger);
                }


                #region Update the virtual trace image node
                // Same sync as Update, repeated here so the transform is current when the events
                // below read this controller.
                if (graphicSensor != null)
                {
                    foreach (var trackImage in graphicSensor.TrackImageObject)
                    {
                        // Determine the tracker already exists in the node.
                        if (TrackImageDis.ContainsKey(trackImage.Meta["Id"]))
                        {
                            // Updates coordinate position.
                            TrackImageDis[trackImage.Meta["Id"]].TrackImageTra = trackImage.Transform;
                        }
                        else
                        {
                            // Pack it off.
                            var trigger = new IDNode1();
                            // Initialize the tracker coordinates.
                            trigger.TrackImageTra = trackImage.Transform;
                            // Added to the executor.
                            TrackImageDis.Add(trackImage.Meta["Id"], trigger);
                        }
                    }
                }
                #endregion

                //Initialization data.
                var argument = SArEventCoordinateArg.Create(this.gameObject, this);

                              
                // Gets the object image range.
                foreach (var ev in Upevent)
                {
                    // Causes do not empty.
                    if (System.Object.ReferenceEquals(ev, null) == false)
                    {
                        // Trigger event.
                        ev.Invoke(argument);
                    }
                }



                // Causes do not empty.
                if (System.Object.ReferenceEquals(triggerLevel.Caches.ShowEvent, null) == false)
                {
                    // Trigger event.
                    triggerLevel.Caches.ShowEvent.Invoke(argument);
                }
            }
        }

        /// <summary>
        /// Drops the tracking entry for the lost id, then resyncs, then fires update events before
        /// the hide event.
        /// </summary>
        internal override void onSensorLost(ISArSensor sArSensor, SArMetaInf sArMetaInf)
        {
            SArLog.Log("Lost event action run...");
            IDNode triggerLevel = null;
            var id = sArMetaInf["Id"];
            // Process the virtual target lost.
            if (ImageDis.TryGetValue(id, out triggerLevel))
            {
                // Trace image.
                if (TrackImageDis.ContainsKey(id))
                {
                    // Assignment text resources.
                    TrackImageDis.Remove(id);
                }

                #region Update the virtual trace image node
                // If the sensor still lists the lost image, this resync adds it back without a
                // resource.
                if (graphicSensor != null)
                {
                    foreach (var trackImage in graphicSensor.TrackImageObject)
                    {
                        // Determine the tracker already exists in the node.
                        if (TrackImageDis.ContainsKey(trackImage.Meta["Id"]))
                        {
                            // Updates coordinate position.
                            TrackImageDis[trackImage.Meta["Id"]].TrackImageTra = trackImage.Transform;
                        }
                        else
                        {
                            // Pack it off.
                            var trigger = new IDNode1();
                            // Initialize the tracker coordinates.
                            trigger.TrackImageTra = trackImage.Transform;
                            // Added to the executor.
                            TrackImageDis.Add(trackImage.Meta["Id"], trigger);
                        }
                    }
                }
                #endregion


                //Initialization data.
                var argument = SArEventCoordinateArg.Create(this.gameObject, this);


                // Gets the object image range.
                foreach (var ev in Upevent)
                {
                    // Causes do not empty.
                    if (System.Object.ReferenceEquals(ev, null) == false)
                    {
                        // Trigger event.
                        ev.Invoke(argument);
                    }
                }


                // Causes do not empty.
                if (System.Object.ReferenceEquals(triggerLevel.Caches.HideEvent, null) == false)
                {
                    // Trigger event.
                    triggerLevel.Caches.HideEvent.Invoke(argument);
                }
            }
        }

        /// <summary>
        /// No resources are held, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
