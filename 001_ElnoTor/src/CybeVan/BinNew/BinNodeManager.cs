/*
 * Keeps one BinNode per package id in caches and drives loading through coroutines. At startup a
 * thread-pool scan reads the header of every .bin file in the package folder into caches, while
 * LoadConfig waits on IsLoadConfig. GetBinPackage then resolves an id from the cache or from the
 * remote source, loads the bundle through BinNode.Read and runs the caller's callback. It then
 * starts either an update check or fetches of referenced packages, and raises the node's RefId for
 * the call and lowers it at the end so the bundle is released when no call holds it.
 * writeConfigLock guards the cache fills and the config file write.
 */
using CybeVan.Core.Tool;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;

namespace CybeVan.BinNew
{

    public class BinNodeManager : Singletion<BinNodeManager>
    {
        public static readonly string fileName = "cybeVanConfig.bin";
        /// <summary>
        /// Filled by the thread-pool loaders under writeConfigLock, then used by coroutines on the
        /// main thread.
        /// </summary>
        Dictionary<ulong, BinNode> caches = new Dictionary<ulong, BinNode>();

        private static object writeConfigLock = new object();

        /// <summary>
        /// Unload(true) also destroys objects already loaded from each bundle; the cache and
        /// PrefabCaches are emptied so later calls start over.
        /// </summary>
        public static void Clearn()
        {
            foreach (var item in Singletion<BinNodeManager>.Instance.caches.Values)
            {
                if (item.Bundle != null)
                {
                    item.Bundle.Unload(true);
                }
                item.Bundle = null;
            }
            Singletion<BinNodeManager>.Instance.caches.Clear();
            PrefabCaches.Clear();
        }


        public bool IsLoadConfig { get; set; }

        public IEnumerator LoadConfig()
        {

            // This config path is only logged; loading goes through the folder scan.
            var path = Application.persistentDataPath + "/" + Assets.Script.CybeVan.Adapter.SystemMessageHandle.PackagePath + "/" + fileName;
            CybeVanLogger.LogFormat("bin config file is {0}", path);
            // Set before queueing so the wait loop below can't see false before the worker has
            // started.
            Singletion<BinNodeManager>.Instance.IsLoadConfig = true;
            ThreadPool.QueueUserWorkItem(mLoadToFolder, Application.persistentDataPath + "/" + Assets.Script.CybeVan.Adapter.SystemMessageHandle.PackagePath);

            while (Singletion<BinNodeManager>.Instance.IsLoadConfig)
            {
                yield return 1;
            }
            Debug.Log("load over");
        }
        /// <summary>
        /// Expects an object array of the config file path, then the folder. The config holds an
        /// int count followed by that many id and file-name pairs, the layout UpConfigFile writes.
        /// Each name is appended to the folder as is, so the folder needs its trailing separator.
        /// </summary>
        private static void mLoadToConfig(object path)
        {
            Singletion<BinNodeManager>.Instance.IsLoadConfig = true;

            var lists = path as object[];
            var fse = (string)lists[0];
            Debug.Log(fse);
            var folder = (string)lists[1];
            Debug.Log(folder);
            Debug.Log(folder);
            Debug.Log(fse);
            if (File.Exists(fse))
            {
                using (var fs = File.OpenRead(fse))
                {
                    BinaryReader br = new BinaryReader(fs);
                    int count = br.ReadInt32();

                    lock (writeConfigLock)
                    {
                        for (int i = 0; i < count; i++)
                        {

                            ulong id = br.ReadUInt64();
                            string pi = br.ReadString();
                            BinNode bn = new BinNode();
                            bn.Path = folder + pi;
                            Debug.Log(folder + pi);
                            bn.ParseHeadMessage(folder + pi);

                            // Add throws on a repeated id.
                            Singletion<BinNodeManager>.Instance.caches.Add(id, bn);
                        }
                    }
                }

            }
            else
            {
                // Without a config file, falls back to scanning the folder that would hold it.
                mLoadToFolder(Path.GetDirectoryName(fse));
            }
            Singletion<BinNodeManager>.Instance.IsLoadConfig = false;
        }


        /// <summary>
        /// Registers every .bin file in the folder under the id read from its header. Any
        /// exception, including a repeated id from Add, is logged and ends the scan, keeping the
        /// files added before it.
        /// </summary>
        private static void mLoadToFolder(object path)
        {
            Singletion<BinNodeManager>.Instance.IsLoadConfig = true;
            var folder = (string)path;
            Debug.Log(folder);
            if (Directory.Exists(folder))
            {
                try
                {
                    var dirs = Directory.GetFiles(folder, "*.bin");
                    lock (writeConfigLock)
                    {
                        foreach (var item in dirs)
                        {
                            BinNode bn = new BinNode();
                            bn.Path = item;
                            bn.ParseHeadMessage(item);
                            Singletion<BinNodeManager>.Instance.caches.Add(bn.Id, bn);
                        }
                    }

                }
                catch (Exception e)
                {
                    Debug.Log("Scane folder is fail....." + e.ToString());
                }
            }

            // Cleared even after a failed scan, so LoadConfig stops waiting.
            Singletion<BinNodeManager>.Instance.IsLoadConfig = false;
        }

        public bool IsContaion(ulong id)
        {
            return caches.ContainsKey(id);
        }

        public List<GameObject> GetFromCaches(ulong id)
        {
            return PrefabCaches.GetCaches(id);
        }

        public GameObject FindFromCaches(ulong id, string name)
        {
            return PrefabCaches.FindInCaches(id, name);
        }

        /// <summary>
        /// Loads with ModelShow.LoadModel as callback, with no state and without fetching
        /// referenced packages.
        /// </summary>
        public IEnumerator GetBinPackageLostInCaches(ulong id, GameObject go, ResultState state)
        {
            yield return SingletionUnity3d<Task>.Instance.StartCoroutine(GetBinPackage(id, Singletion<RemoteIdRequest>.Instance, ModelShow.LoadModel, go, null, false));
        }
        public IEnumerator GetBinPackageNormal(ulong id, GameObject go, ResultState state)
        {

            Debug.Log("bundle");
            // Same as above but with ModelShow.DefaultLoadModelInCaches as callback.
            yield return SingletionUnity3d<Task>.Instance.StartCoroutine(GetBinPackage(id, Singletion<RemoteIdRequest>.Instance, ModelShow.DefaultLoadModelInCaches, go, null, false));
        }

        /// <summary>
        /// Resolves a package id to a loaded bundle and runs callBack with the result. The state
        /// reads not successful while the call works and after a failure; a call handed such a
        /// state returns immediately.
        /// </summary>
        public IEnumerator GetBinPackage(ulong id, IRemoteIdGet remote, Func<ResultMessage, GameObject, IEnumerator> callBack, GameObject go, ResultState state, bool downAllRefId = true)
        {
            Debug.LogFormat("get bin package.................");
            if (state != null && !state.IsSuccess)
            {
                CybeVanLogger.Log("state is normal,is proc...");
                yield break;
            }
            if (state != null)
            {
                state.IsSuccess = false;
            }
            BinNode node = null;
            ResultMessage result = new ResultMessage();
            // Cache hit: prefabs already cached for this id are reused as they are, with no file
            // read.
            if (caches.TryGetValue(id, out node))
            {
                var _prefabs = PrefabCaches.GetCaches(id);
                if (_prefabs != null)
                {
                    result.Prefabs = _prefabs;
                    result.Node = node;
                    node.RefId++;
                }
                else
                {
                    // Node known but no prefabs: wait while another call is loading it. Nodes from
                    // the folder scan hold Success, the zero value, so they pass at once.
                    CybeVanLogger.Log("caches have this id binnode,is proc...");
                    node.RefId++;
                    while (node.RunResult == BinNode.Result.Runing || node.RunResult == BinNode.Result.Proc)
                    {
                        yield return 1;
                    }
                    CybeVanLogger.Log("caches have this id binnode,is proc over");
                    if (node.RunResult == BinNode.Result.Fail)
                    {
                        yield break;
                    }
                    // Scanned nodes have no bundle yet, so the file is read here; a failed read
                    // drops the id from the cache.
                    if (node.Bundle == null)
                    {
                        yield return SingletionUnity3d<Task>.Instance.StartCoroutine(node.Read());
                        if (node.Bundle == null)
                        {
                            node.RunResult = BinNode.Result.Fail;
                            caches.Remove(id);
                            if (state != null)
                            {
                                state.IsSuccess = false;
                            }

                            CybeVanLogger.LogError("the bin package compare fail");
                            yield break;
                        }
                    }

                    node.RunResult = BinNode.Result.Success;
                    result.Prefabs = null;
                    result.Node = node;
                }
            }
            else
            {
                // Cache miss: the node is added before any waiting, so a second call for the same
                // id finds it in Proc and waits in the branch above instead of starting its own
                // download.
                result.Node = new BinNode();
                result.Node.RefId++;
                // New nodes skip the update check, so their references are fetched instead when
                // downAllRefId is true.
                result.Node.IsNeedTrackUpdate = false;
                result.Node.RunResult = BinNode.Result.Proc;
                caches.Add(id, result.Node);

                // RequestId is expected to set Path on success; a null Path afterwards is treated
                // as failure.
                yield return SingletionUnity3d<Task>.Instance.StartCoroutine(remote.RequestId(id, result.Node));

                if (result.Node.Path == null)
                {
                    CybeVanLogger.LogError("the bin package remote fail");
                    result.Prefabs = null;
                    result.Node.RunResult = BinNode.Result.Fail;
                    if (state != null)
                    {
                        state.IsSuccess = false;
                    }
                    caches.Remove(id);
                    yield break;
                }

                if (result.Node.Path != null)
                {
                    yield return SingletionUnity3d<Task>.Instance.StartCoroutine(result.Node.Read());
                    if (result.Node.Bundle == null)
                    {
                        if (state != null)
                        {
                            state.IsSuccess = false;
                        }
                        CybeVanLogger.LogError("the bin package compare fail");
                        // A file that does not load as a bundle is deleted and the id removed, so
                        // a later call goes through the cache-miss path again.
                        if (File.Exists(result.Node.Path))
                        {
                            File.Delete(result.Node.Path);
                        }
                        result.Node.Path = null;
                        result.Node.RunResult = BinNode.Result.Fail;
                        caches.Remove(id);

                        yield break;
                    }
                }
                result.Prefabs = null;
                node = result.Node;
            }

            // The state reads success before the callback runs, so anything checking it during the
            // callback sees the package as ready.
            if (state != null)
            {
                state.IsSuccess = true;
            }

            if (callBack != null)
            {
                CybeVanLogger.Log("call back result");
                yield return SingletionUnity3d<Task>.Instance.StartCoroutine(callBack(result, go));
            }
            if (node.IsNeedTrackUpdate)
            {

                // The update check starts without waiting; RunResult is Proc for the moment and
                // set to Success below.
                node.RunResult = BinNode.Result.Proc;
                //如果本地保存的文件版本比较旧,那就继续看是否有更新,如果有 那就会更新 如果返回none那就没事

                CybeVanLogger.Log("update package bin file");
                SingletionUnity3d<Task>.Instance.StartCoroutine(UpbindNodeTrack(id, remote));
            }
            else if (downAllRefId)
            {

                IEnumerable<ulong> innodes = node.ParseRefBins();
                if (innodes != null)
                {
                    foreach (var selfId in innodes)
                    {
                        // Referenced packages start without waiting, each with a state of its own
                        // (one in work reads as not successful), and keep downAllRefId on, so
                        // references are fetched recursively.
                        SingletionUnity3d<Task>.Instance.StartCoroutine(GetBinPackage(selfId, remote, null, go, new ResultState() { IsSuccess = true }));
                    }

                }
            }
            // Releases this call's hold. Example: a lone first call takes RefId from 0 to 1 and
            // back to 0, so ClearRes unloads the bundle; another call still in progress keeps it
            // loaded.
            result.Node.RunResult = BinNode.Result.Success;
            result.Node.RefId--;
            result.Node.ClearRes();
            CybeVanLogger.Log("clear res...");
            yield break;
        }

        /// <summary>
        /// Prefabs is set only when cached prefabs were reused; otherwise the callback works from
        /// Node.
        /// </summary>
        public struct ResultMessage
        {
            public List<GameObject> Prefabs;
            public BinNode Node;
        }

        /// <summary>
        /// A reference type, so one state object is shared by the caller and the coroutine that
        /// updates it.
        /// </summary>
        public class ResultState
        {
            //one of parent isSuccess 
            public bool IsSuccess;
        }

        /// <summary>
        /// Writes the count, then each cached id with just its file name, the layout mLoadToConfig
        /// reads back. The old file is deleted first since OpenWrite does not truncate.
        /// </summary>
        void UpConfigFile(object state)
        {
            lock (writeConfigLock)
            {
                string path1 = (string)state;
                if (File.Exists(path1))
                {
                    File.Delete(path1);
                }
                using (var fs1 = File.OpenWrite(path1))
                {
                    BinaryWriter bw = new BinaryWriter(fs1);

                    bw.Write(caches.Count);

                    foreach (var item in caches)
                    {
                        bw.Write(item.Key);
                        bw.Write(Path.GetFileName(item.Value.Path));
                    }
                }
            }
        }

        /// <summary>
        /// Asks the remote source for an update only for a cached node still marked for tracking;
        /// an unknown id does nothing.
        /// </summary>
        public IEnumerator UpbindNodeTrack(ulong id, IRemoteIdGet remote)
        {

            BinNode node = null;
            if (caches.TryGetValue(id, out node))
            {
                CybeVanLogger.LogFormat("Start up bindin tracked....");
                if (node.IsNeedTrackUpdate)
                {

                    int mainv = node.Mainversion;
                    int v = node.Version;
                    //根据存储文件名 和version判断

                    yield return SingletionUnity3d<Task>.Instance.StartCoroutine(remote.RequestUpdate(id, node));
                }
            }
        }

    }
}
