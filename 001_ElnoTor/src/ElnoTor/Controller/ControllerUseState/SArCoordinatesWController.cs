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
    /// Same matching and tracking as SArCoordinatesController, but the update events run WaitTime
    /// seconds after found or lost through one coroutine per direction, while show and hide still
    /// fire at once.
    /// </summary>
    [Serializable]
    public class SArCoordinatesWController : SArControllerState, IDisposable, IDisposableEx, ISArEventArg
    {
        /// <summary>
        /// Application program host.
        /// </summary>
        protected SyroRen app;

        #region About the coordinate node parameters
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
                // Matches by reference equality on the resource; returns null when no node uses
                // it.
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
        #endregion
        /*public and protected variables*/
        private float WaitTime = 0.2f;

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
        /// Non-null while a delayed found dispatch is pending; further found calls in that window
        /// start no new one.
        /// </summary>
        private Coroutine FoundCoroutine;
        /// <summary>
        /// Non-null while a delayed lost dispatch is pending; it runs independently of the found
        /// one, so both may fire.
        /// </summary>
        private Coroutine LostCoroutine;
                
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
        /// Per-id entry built in Awake; either the resource or the events may stay unset.
        /// </summary>
        public class IDNode
        {
            private SArResource resImages;
            /// <summary>
            /// Starts empty so Caches is never null for ids configured only as resources.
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
        /// Per-id tracking entry; resource set on found, transform set by the sync, either possibly
        /// null.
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
            // Polls each frame until the host appears; the sensor extension is read only while
            // this loop runs.
            while (app == null)
            {
                // Gets the application.
                app = this.Appliction;

                #region Virtual distance sensor
                // Check virtual distance sensor parameters.
                if (app != null && app.Sensors != null)
                {
                    // A sensor extension registered after the host is set is never picked up.
                    graphicSensor = app.Sensors.GetExten<ISensorGraphicExten>();
                }
                #endregion
                // One frame per attempt, so a host that never appears keeps this loop alive for
                // the object's lifetime.
                yield return null;
            }
            // Assign the coroutine is empty.
            CoordinateCoroutine = null;
            // End of thread loading.
            yield break;
        }
                
        /// <summary>
        /// Builds the id lookup once; a duplicate id in the resource list throws on Add.
        /// </summary>
        protected override void Awake()
        {
            // Overloaded awake method.
            base.Awake();


            // Prevents a second polling loop while the first is still waiting.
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
            // Runs after the resource pass so shared ids keep their resource; a later duplicate id
            // replaces the earlier events.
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
            // Transforms are not synced until the init loop has found the sensor extension.
            if (graphicSensor != null)
            {
                #region Update the virtual trace image node
                // Upserts by the "Id" meta value and never removes, so stale images keep their
                // last transform.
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
        /// Unknown ids are ignored; for a known id the show event fires now and update events fire
        /// after WaitTime.
        /// </summary>
        internal override void onSensorFound(ISArSensor sArSensor, SArMetaInf sArMetaInf)
        {
            SArLog.Log("Found event action run...");
            IDNode triggerLevel = null;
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
                // Resync so the transform is current before the show event reads this controller.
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

                // Causes do not empty.
                if (FoundCoroutine == null)
                {
                    // Initialization for the controlled object.
                    FoundCoroutine = SArTaskManager.Run(FoundActive());
                }
                //Initialization data.
                var argument = SArEventCoordinateArg.Create(this.gameObject, this);

                // Causes do not empty.
                if (System.Object.ReferenceEquals(triggerLevel.Caches.ShowEvent, null) == false)
                {
                    // Trigger event.
                    triggerLevel.Caches.ShowEvent.Invoke(argument);
                }
            }
        }
        /// <summary>
        /// Update events are built after the delay, so they see tracking state as it stands then,
        /// not at the time of the found call.
        /// </summary>
        private IEnumerator FoundActive()
        {
            // With WaitTime 0.2 a found at 1.00 s dispatches at about 1.20 s; found calls in
            // between are merged into this one.
            yield return new WaitForSeconds(WaitTime);

            //Initialization data.
            var control = SArEventCoordinateArg.Create(this.gameObject, this);
            // Gets the object image range.
            foreach (var tr in Upevent)
            {
                // Causes do not empty.
                if (System.Object.ReferenceEquals(tr, null) == false)
                {
                    // Trigger event.
                    tr.Invoke(control);
                }
            }
            // Cleared last so another found call can schedule a new dispatch only after this one
            // has run.
            FoundCoroutine = null;
        }

        /// <summary>
        /// Drops the lost id's tracking entry, resyncs, fires the hide event now and update events
        /// after WaitTime.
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


                // Only one delayed lost dispatch at a time; losses within WaitTime share it.
                if (LostCoroutine == null)
                {
                    // Initialization for the controlled object.
                    LostCoroutine = SArTaskManager.Run(LostActive());
                }
                //Initialization data.
                var argument = SArEventCoordinateArg.Create(this.gameObject, this);


                // Causes do not empty.
                if (System.Object.ReferenceEquals(triggerLevel.Caches.HideEvent, null) == false)
                {
                    // Trigger event.
                    triggerLevel.Caches.HideEvent.Invoke(argument);
                }
            }
        }
        /// <summary>
        /// Shares Upevent with FoundActive, so a quick found then lost fires the same update events
        /// twice.
        /// </summary>
        private IEnumerator LostActive()
        {
            // Built after the delay, so the argument reflects tracking state at dispatch time.
            yield return new WaitForSeconds(WaitTime);

            //Initialization data.
            var control = SArEventCoordinateArg.Create(this.gameObject, this);
            // Throws if Upevent is null; null entries are skipped.
            foreach (var tr in Upevent)
            {
                // Causes do not empty.
                if (System.Object.ReferenceEquals(tr, null) == false)
                {
                    // Trigger event.
                    tr.Invoke(control);
                }
            }
            // Cleared after dispatch so the next lost call can schedule again.
            LostCoroutine = null;
        }
        /// <summary>
        /// No resources are held, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
