/*
 * Tracks bin download requests by id through a lazily created singleton that hooks the system
 * message channel. DownWork.RequesetBinById records the work in downCaches and sends a request
 * message; the other request, update and download entry points do nothing.
 */
using Assets.Script.CybeVan.Adapter;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ShowbBaby.v125_1
{
    public class DownManager
    {
        public enum DownState
        {
            Success,
            DownFail,
            Downing,
            UpdateFail,
            Updating,
        }
        private class DownWork
        {
            public DownState State;
            public string Path;
            /// <summary>
            /// Reaches the singleton through _manager, so Instance must have been read first; an id
            /// already in downCaches sends nothing. The id fills both sessionId and Id, and both
            /// version fields are 0.
            /// </summary>
            public virtual void RequesetBinById(ulong id)
            {
                if (!_manager.downCaches.ContainsKey(id))
                {
                    _manager.downCaches.Add(id,this);
                    SystemMessageHandle.SendMessage("{'what':1010010,'data':{'sessionId':'" + id.ToString() + "','Id':'" + id.ToString() + "','mainVesion':'0','version':'0'}}");
                }
            }

            public virtual void RequesetBinByImageId(ulong id)
            {

            }
            public virtual void RequestBinByUrl(string url)
            {

            }
            public virtual void UpdateBin(ulong id)
            { 

            }
        }
        SortedList<ulong, BinNode> binNodes;
        SortedList<ulong,DownWork> downCaches = new SortedList<ulong, DownWork>();
        public DownManager()
        {

        }

        static DownManager _manager = null;
        /// <summary>
        /// The receive handler is attached only when the instance is first created, so it is
        /// subscribed once.
        /// </summary>
        public static DownManager Instance
        {
            get
            {
                if (_manager == null)
                {
                    _manager = new DownManager();
                    SystemMessageHandle.OnRevMessage += onGetRevMessage;
                }
                return _manager;
            }
        }

        static void onGetRevMessage(int i, string s, object arg3)
        {
            
        }
        /// <summary>
        /// Ends on its first step, so a coroutine running it finishes at once without downloading.
        /// </summary>
        public static IEnumerator DownBinById(ulong id)
        {
            yield break;
        }
        public static IEnumerator DownBinByImageId(ulong id)
        {
            yield break;
        }
        public static IEnumerator DownBinByUrl(ulong id)
        {
            yield break;
        }
    }
}
