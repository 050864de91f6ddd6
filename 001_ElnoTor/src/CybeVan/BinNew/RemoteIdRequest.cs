/*
 * Asks the host side for downloads and version checks by id, through text messages sent with
 * SystemMessageHandle. Replies arrive in revGetDataMessage, which Init subscribes, and that
 * handler changes the state of the matching entry in the static caches dictionary. Coroutines poll
 * that state once per frame. RequestId either owns the download for an id or joins one already
 * pending. RequestUpdate compares versions and replaces the node's file when the remote one is
 * newer. Downloads from both paths share one counter capped at MaxDownNumber.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using CybeVan.Core.Tool;
using Assets.Script.CybeVan.Adapter;
using LitJson;
using CybeVan.Core;

namespace CybeVan.BinNew
{
    public class RemoteIdRequest : Singletion<RemoteIdRequest>, IRemoteIdGet
    {
        public enum DownState
        {
            NoDown,
            WaitDowning,
            DownIng,
            DownFail,
            DownSuccess,
            VersionGet,
            VersionGetOver,
        }
        private class Request
        {
            public DownState state;
            public string downPath;

            public short mv;
            public short v;
        }
        /// <summary>
        /// Downloads currently sent and not yet answered, counted by both RequestId and
        /// RequestUpdate; it is raised after a slot is free and lowered once the reply settles.
        /// </summary>
        private int currectDown;
        /// <summary>
        /// With 4 downloads in flight, a fifth caller polls each frame until one finishes.
        /// </summary>
        public static readonly int MaxDownNumber = 4;
        public static readonly int BackDownNumber = 2;

        /// <summary>
        /// Static, keyed by id; an entry lives from the first request until a settled reply leads a
        /// coroutine to remove it.
        /// </summary>
        private static Dictionary<ulong, Request> caches = new Dictionary<ulong, Request>();
        private ulong sessionId;
        protected override void Init()
        {
            base.Init();
            SystemMessageHandle.OnRevMessage += revGetDataMessage;
        }

        public static void Clean()
        {
            caches.Clear();
        }

        public IEnumerator RequestId(ulong id, BinNode node)
        {
            Debug.LogFormat("send request message.................");
            Request rq = null;

            if (caches.TryGetValue(id, out rq))
            {
                // A joining caller waits while the entry is WaitDowning or DownIng.
                while (rq.state == DownState.DownIng || rq.state == DownState.WaitDowning)
                {
                    yield return 1;
                }
                Debug.LogFormat("get over.......to other coroute..........");
                if (rq.state == DownState.DownSuccess)
                {
                    Debug.Log("Down ok...");
                    node.Path = rq.downPath;
                    caches.Remove(id);
                    yield break;
                }
                else
                {
                    caches.Remove(id);
                    Debug.Log("Down fail...");
                    node.Path = null;
                    yield break;
                }
            }
            else
            {
                // The first caller for an id owns the entry and sends the request; any later
                // caller takes the branch above and only waits.
                rq = new Request()
                {
                    state = DownState.WaitDowning,
                    downPath = null,
                };
                caches.Add(id, rq);
            }

            // The entry stays WaitDowning during this wait, so joining callers keep waiting too.
            while (currectDown >= MaxDownNumber)
            {
                yield return 1;
            }
            rq.state = DownState.DownIng;
            currectDown++;
            // The id goes in as both sessionId and Id with versions 0; replies are matched back by
            // sessionId.
            SystemMessageHandle.SendMessage("{\'what\':1010010,\'data\':{\'sessionId\':\'" + id.ToString() + "\',\'Id\':\'" + id.ToString() + "\',\'mainVesion\':\'0\',\'version\':\'0\'}}");
            // Only a 1010011 reply or a 1010012 reply with state -1 ends this wait; other 1010012
            // replies keep DownIng.
            while (rq.state == DownState.DownIng)
            {
                yield return 1;
            }
            Debug.LogFormat("get over.......to self coroute..........");
            // The owner removes the entry; a joining caller may already have removed it, which
            // Dictionary.Remove ignores.
            caches.Remove(id);
            currectDown--;
            if (rq.state == DownState.DownFail)
            {
                node.Path = null;
                yield break;
            }
            else if (rq.state == DownState.DownSuccess)
            {
                node.Path = rq.downPath;
                yield break;
            }
        }

        void revGetDataMessage(int i, string s, object arg3)
        {
            Debug.LogFormat("get message.................");

            // Messages whose payload is not JsonData are ignored.
            LitJson.JsonData data = arg3 as LitJson.JsonData;
            if (data == null)
                return;
            if (i == 1010012) //Get state
            {
                ulong id = ulong.Parse((string)data["sessionId"]);
                int state = -1;
                try
                {
                    // The state may arrive as a JSON number or as a string; the cast throws on a
                    // string, and the fallback parses it, e.g. "-1" gives -1 and so DownFail.
                    state = (int)data["state"];
                }
                catch
                {
                    state = int.Parse((string)data["state"]);
                }
                if (state == -1)
                {
                    Debug.Log(state);
                    // The Dictionary indexer throws KeyNotFoundException when no entry exists for
                    // the id.
                    caches[id].state = DownState.DownFail;
                }
                else
                    caches[id].state = DownState.DownIng;
            }
            else if (i == 1010011) //ok
            {
                ulong id = ulong.Parse((string)data["sessionId"]);
                string path = (string)data["path"];
                // A missing or empty path counts as a failed download.
                if (string.IsNullOrEmpty(path))
                    caches[id].state = DownState.DownFail;
                else
                {
                    caches[id].downPath = path;
                    caches[id].state = DownState.DownSuccess;
                }
            }
            else if(i == 1010014) // version get ok
            {
                ulong id = ulong.Parse((string)data["sessionId"]);
                short mv = short.Parse((string)data["mainVersion"]);
                short v = short.Parse((string)data["version"]);
                CybeVanLogger.LogFormat("mv v is {0},{1}", mv, v);
                Request rq = caches[id];
                rq.mv = mv;
                rq.v = v;
                // Setting this state ends the VersionGet wait in RequestUpdate.
                rq.state = DownState.VersionGetOver;
            }
        }

        public IEnumerator RequestImageId(ulong id, BinNode node)
        {
            yield break;
        }

        public IEnumerator RequestUpdate(ulong id, BinNode node)
        {
            Request rs = null;
            // The flag is cleared at once, so a node is checked only once until it is flagged
            // again.
            if(!node.IsNeedTrackUpdate)
            {
                yield break;
            }
            node.IsNeedTrackUpdate = false;
            CybeVanLogger.LogFormat("Request Updata... seesionid is {0}",node.Id);
            rs = new Request()
            {
                state = DownState.VersionGet,
            };
            // Waits until a download for the same id is no longer cached.
            while (caches.ContainsKey(id))
            {
                yield return 1;
            }
            caches.Add(id, rs);
            // Message 1010013 asks for the remote versions; a 1010014 reply fills mv and v.
            SystemMessageHandle.SendMessage("{\'what\':1010013,\'data\':{\'sessionId\':\'" + id.ToString() + "\',\'Id\':\'" + id.ToString() + "\'}}");

            while (rs.state == DownState.VersionGet)
            {
                yield return 1;
            }
            if(rs.state == DownState.VersionGetOver)
            {
                CybeVanLogger.Log("Node mainV is" + node.Mainversion + " node version is " + node.Version);
                bool isNeedUpdate = false;
                // Main version first, then minor: node 1.5 against remote 1.7 updates, and node
                // 2.0 against remote 1.9 does not.
                if(node.Mainversion < rs.mv)
                {
                    isNeedUpdate = true;
                }
                else if(node.Mainversion == rs.mv && node.Version < rs.v)
                {
                    isNeedUpdate = true;
                }
                if(isNeedUpdate)
                {
                    CybeVanLogger.Log("Node level is down,need up");
                    // The same entry is reused to track the download, so the replies for this id
                    // drive it.
                    rs.state = DownState.DownIng;
                    while (currectDown >= MaxDownNumber)
                    {
                        yield return 1;
                    }
                    currectDown++;
                    SystemMessageHandle.SendMessage("{\'what\':1010010,\'data\':{\'sessionId\':\'" + id.ToString() + "\',\'Id\':\'" + id.ToString() + "\',\'mainVesion\':\'0\',\'version\':\'0\'}}");
                    while (rs.state == DownState.DownIng)
                    {
                        yield return 1;
                    }
                    Debug.LogFormat("get over...lv Up....to other coroute..........");
                    caches.Remove(id);
                    currectDown--;
                    if (rs.state == DownState.DownFail)
                    {
                        CybeVanLogger.Log("Update download fail, keep old file");
                        yield break;
                    }
                    else if (rs.state == DownState.DownSuccess)
                    {
                        // Waits until the node is no longer reading before its file is swapped.
                        while(node.IsReading)
                        {
                            yield return 1;
                        }
                        // The versions are recorded, then the old file is deleted and the
                        // downloaded file is moved to the node's path.
                        node.Mainversion = rs.mv;
                        node.Version = rs.v;
                        File.Delete(node.Path);
                        File.Move(rs.downPath, node.Path);
                        yield break;
                    }
                }
                else
                {
                    caches.Remove(id);
                    rs.state = DownState.DownSuccess;
                }

            }
            // Reached when no update was needed or the version reply did not end in
            // VersionGetOver.
            caches.Remove(id);
            yield break;
        }
    }
}
