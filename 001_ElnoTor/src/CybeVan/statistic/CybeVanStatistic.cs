/*
 * Collects per-image usage statistics. Each TrackImageFound creates an ImageTrackStatistic that
 * records its start time, subscribes to the singleton's lost and input events, and sits in a
 * linked list of live nodes. Input events passed to InputEventHappen raise counters on every live
 * node. When TrackImageLost raises the lost event, the node whose image matches unsubscribes. If
 * its measured duration reaches one second, it sends a JSON summary through SystemMessageHandle.
 * It then removes itself, and its list node is recycled through a static queue.
 */
using Assets.Script.CybeVan.Adapter;
using CybeVan.Core.Tool;
using ElnoTor.SArInput;
using System;
using System.Collections.Generic;
using UnityEngine;
using Vuforia;

namespace CybeVan.statistic
{
    public class CybeVanStatistic : SArStandInput.IInputStatistics
    {
        public interface IStatisticNode
        {
            void Init();
        }

        public delegate void OnTrackLostDelegate(TrackableBehaviour image);
        public event OnTrackLostDelegate OnTrackLost;

        public delegate void OnInputHappendDelegate(SArStandInput.InputEvent inputType);
        public event OnInputHappendDelegate OnInputHappend;

        /// <summary>
        /// Live statistic nodes, one per found image not yet reported. TrackImageLost treats an
        /// empty list as the signal to close input.
        /// </summary>
        LinkedList<IStatisticNode> nodes = new LinkedList<IStatisticNode>();

        private CybeVanStatistic()
        {
            
        }

        /// <summary>
        /// The private constructor makes Instance the only way to get an object, so this field is
        /// already set by the time TrackImageFound lets ImageTrackStatistic use it.
        /// </summary>
        private static CybeVanStatistic statistic = null;

        public static CybeVanStatistic Instance
        {
            get
            {
                if(statistic == null)
                {
                    statistic = new CybeVanStatistic();
                }

                return statistic;
            }
        }

        /// <summary>
        /// Pool of detached list nodes. RemoveNode returns nodes here, and Get reuses them,
        /// creating a new empty node only when the queue is empty.
        /// </summary>
        private static Queue<LinkedListNode<IStatisticNode>> cache = new Queue<LinkedListNode<IStatisticNode>>();

        private static LinkedListNode<IStatisticNode> Get()
        {
            return cache.Count == 0 ? new LinkedListNode<IStatisticNode>(null): cache.Dequeue();
        }

        private static void Set(LinkedListNode<IStatisticNode> node)
        {
            cache.Enqueue(node);
        }

        /// <summary>
        /// Each call adds a new node, even if the same image is already being counted. It then
        /// opens input and registers this object with SArStandInput.
        /// </summary>
        public void  TrackImageFound(TrackableBehaviour image,string id)
        {
            ImageTrackStatistic stat = new ImageTrackStatistic();
            stat.Init(image,id);
            LinkedListNode<IStatisticNode> node = Get();
            node.Value = stat;
            nodes.AddLast(node);
            IsOpenInput = true;
            SArStandInput.Instance.RegStatisticsDevice(this);
        }

        public void TrackImageLost(TrackableBehaviour image, string id)
        {
            if(OnTrackLost != null)
            {
                OnTrackLost(image);
            }

            // Handlers run synchronously, so matching nodes have already removed themselves by
            // this check. For example, with two images found and one lost, one node remains and
            // input stays open.
            if(nodes.Count == 0)
            {
                IsOpenInput = false;
            }
        }

        public void SenderMessage(String message)
        {
            SystemMessageHandle.SendMessage(message);
        }

        public void RemoveNode(IStatisticNode node)
        {
            // Linear search by reference. Only the first matching node is cleared, pooled and
            // unlinked.
            for(var item = nodes.First;item != null; item = item.Next)
            {
                if(item.Value == node)
                {
                    // Clearing the value stops the pooled node from keeping the statistic alive.
                    item.Value = null;
                    Set(item);
                    nodes.Remove(item);
                    break;
                }
            }
        }

        public bool IsOpenInput
        {
            get;

            private set;
        }

        public void InputEventHappen(SArStandInput.InputEvent inputType)
        {
            if(OnInputHappend != null)
            {
                OnInputHappend(inputType);
            }
        }



        private class ImageTrackStatistic : IStatisticNode
        {
            private String imageId;
            private TrackableBehaviour image;
            private int clickNumber;
            private int scaleNumber;
            private int dragNumber;
            private int longpressNumber;
            private int swipeNumber;
            private int continueTime;

            private DateTime start;
            private DateTime end;

            public ImageTrackStatistic()
            {

            }

            public void Init()
            {
                start = DateTime.Now;
                // Holds the whole-second start time until tracking is lost, when it is overwritten
                // with the elapsed seconds.
                continueTime = (int)Time.time;
                statistic.OnTrackLost += OnTrackLost;
                statistic.OnInputHappend += OnInputHappend;
            }

            public void Init(TrackableBehaviour image,String id)
            {
                this.image = image;
                imageId = id;
                this.Init();
                
            }

            /// <summary>
            /// Each gesture type raises its own counter. Event values not listed leave every
            /// counter unchanged.
            /// </summary>
            private void OnInputHappend(SArStandInput.InputEvent inputType)
            {
                switch (inputType)
                {
                    case SArStandInput.InputEvent.Click:
                        ++clickNumber;
                        break;
                    case SArStandInput.InputEvent.Drag:
                        ++dragNumber;
                        break;
                    case SArStandInput.InputEvent.LongPress:
                        ++longpressNumber;
                        break;
                    case SArStandInput.InputEvent.Swipe:
                        ++swipeNumber;
                        break;
                    case SArStandInput.InputEvent.Pinch:
                        ++scaleNumber;
                        break;
                }
            }

            private void OnTrackLost(TrackableBehaviour image)
            {
                // Every node receives every lost event, so this reference check keeps one image's
                // loss from ending another image's record.
                if (image == this.image)
                {
                    end = DateTime.Now;
                    // Example: found at Time.time 12.7 stores 12; lost at 15.2 gives (int)(15.2 -
                    // 12) = 3 seconds.
                    continueTime = (int)(Time.time - continueTime);
                    // Unsubscribing inside the event is allowed, because the running invocation
                    // uses the delegate list captured when it started.
                    statistic.OnTrackLost -= OnTrackLost;
                    statistic.OnInputHappend -= OnInputHappend;

                    // A zero result, such as found at 12.2 and lost at 12.9, is dropped without
                    // sending anything.
                    if(continueTime < 1)
                    {
                        statistic.RemoveNode(this);
                        return;
                    }

                    var msgJson = new LitJson.JsonData();
                    msgJson["what"] = "1020001";
                    var data = new LitJson.JsonData();
                    // A null or empty id is sent as "-1".
                    data["identifyCardID"] = String.IsNullOrEmpty(imageId) ?  "-1" : imageId;
                    data["modelStartTime"] = start.ToString("yyyy-MM-dd HH:mm:ss");
                    data["modelEndTime"] = end.ToString("yyyy-MM-dd HH:mm:ss");
                    data["modelPlayTime"] = continueTime.ToString();
                    // Swipes are reported as rotations, pinches as scales and drags as moves.
                    data["modelRotateCount"] = swipeNumber;
                    data["modelClickCount"] = clickNumber;
                    data["modelScaleCount"] = scaleNumber;
                    data["modelMoveCount"] = dragNumber;

                    msgJson["data"] = data;
                    CybeVanLogger.Log("sender message is "+msgJson.ToJson());
                    statistic.SenderMessage(msgJson.ToJson());
                    statistic.RemoveNode(this);
                }
            }

            

        }
        
    }
    
}
