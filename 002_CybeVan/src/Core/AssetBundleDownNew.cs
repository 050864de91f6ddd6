/*
 * Keeps a name-keyed table of asset bundle records, filled from configs.xml on a thread-pool
 * thread once the package path is known, and loads bundles on demand from local persistent storage
 * with one coroutine per bundle. Down looks up a record, counts a reference, loads each listed
 * dependency and then the main bundle, and reuses an in-flight load coroutine so overlapping calls
 * wait on the same download. After invoking the caller's callback it drops the counts and unloads
 * the main bundle once nothing references it. Downloaded bytes are summed in cacheMemorySize, and
 * when the sum passes maxCacheSize megabytes, removeCaches unloads unreferenced bundles smallest
 * first. InitComponent has to run before Down can find any name: it empties the table and starts
 * the XML load.
 */
using Assets.Script.CybeVan.Adapter;
using CybeVan.Core.Tool;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using UnityEngine;


namespace CybeVan.Core {

    /// <summary>
    /// 不仅仅下载ab包，还要进行对象缓存，
    /// 内存缓存超出上限时，未被引用的ab包按照大小顺序排序后卸载
    /// </summary>
    public class AssetBundleDownNew : SingletionUnity3d<AssetBundleDownNew> {
        /// <summary>
        /// Read-only view of a record passed to Down's callback; Depends is null when the target
        /// had no depends element.
        /// </summary>
        public interface ICallBackBundleNode {
            AssetBundle Bundle { get; }
            IEnumerable<string> Prefabs { get; }
            IEnumerable<string> Depends { get; }
        }

        /// <summary>
        /// 记录缓存信息类
        /// </summary>
        private class BundleNode : ICallBackBundleNode {
            public AssetBundle bundle;//ab包
            public readonly List<string> prefabs = new List<string>();//要加载的prefab名称
            public List<string> dependNode;
            public Coroutine loadCoroutine;
            public string path;
            /// <summary>
            /// Number of Down calls running for this target; a finishing Down unloads the bundle
            /// only when this and dependRefNumber both reach zero.
            /// </summary>
            public int refNumber;    //记录此缓存的引用关系的数目
            /// <summary>
            /// Raised for each listed dependency while a Down of a dependent target runs, so
            /// neither Down nor removeCaches unloads it during that time.
            /// </summary>
            public int dependRefNumber; //记录有多少个depend依赖我
            /// <summary>
            /// Bytes reported by WWW for this bundle; stays 0 if the download failed.
            /// </summary>
            public int size;          //记录ab包size大小

            AssetBundle ICallBackBundleNode.Bundle {
                get {
                    return bundle;
                }
            }

            IEnumerable<string> ICallBackBundleNode.Prefabs {
                get {
                    return prefabs;
                }
            }

            IEnumerable<string> ICallBackBundleNode.Depends {
                get {
                    return dependNode;
                }
            }
        }
        /// <summary>
        /// Megabytes; memOryCovSize turns the default 20 into 20 * 1024 * 1024 = 20971520 bytes.
        /// </summary>
        [SerializeField]
        readonly int maxCacheSize = 20;//max memory cache size unit mb
        /// <summary>
        /// Raised in downAssetBundle by each download's byte count and lowered by that node's size
        /// whenever Down or removeCaches unloads a bundle.
        /// </summary>
        private int cacheMemorySize;//count memory cache size
        private int cacheNumber;//count of loaded bundles
        /// <summary>
        /// Holds both targets and dependency entries under one key space, so a dependency name that
        /// equals a target name shares that target's record.
        /// </summary>
        private readonly Dictionary<string, BundleNode> caches = new Dictionary<string, BundleNode>();//缓存字典


        /// <summary>
        /// 对要下载的ab包，区分是否是依赖资源或者是主资源，
        /// 如果有依赖资源，那么先执行装入依赖资源，
        /// 然后下载并装入主资源的ab包
        /// </summary>
        /// <param name="name"></param>
        /// <param name="overCallBackAction"></param>
        /// <returns></returns>
        public static IEnumerator Down(string name, Action<ICallBackBundleNode> overCallBackAction) {  //异步下载ab包操作

            //1.开始找资源的对应的路径,能获取不则说明没有初始化他的ab包路径 
            BundleNode bundleNode;
            // The lock covers only this lookup; the counters and load state below are changed on
            // the main thread without it.
            lock (Instance.caches)
            Instance.caches.TryGetValue(name, out bundleNode); //读取此次识别图的ab包路径名 

            // Null when the name is not in the table, e.g. before the worker thread has added it
            // or after clearCaches emptied it.
            if (bundleNode == null) {
                //如果不存在配置的路径，则直接执行结束
                CybeVanLogger.LogFormat("-------------------------------------------------\nthe read assetbundle message is null,can't load ,the trackImageName is {0}\n-------------------------------------------------\n", name);
                yield break;
            }

            CybeVanLogger.LogFormat("-------------------------------------------------\nload asset bundle trackName is {0} ,the trackImageName is {1}\n-------------------------------------------------\n", name, bundleNode.path);

            // Base URL ending in a slash; a node path such as "bundles/cube.ab" is appended
            // directly.
            string url = "file://" + Application.persistentDataPath + "/" + SystemMessageHandle.PackagePath + "/"; //获取asset包资源的初始化url

            CybeVanLogger.LogFormat("-------------------------------------------------\nthe load assetbundler init url is {0} \n-------------------------------------------------\n", url);

            Action<AssetBundle, int> saveBundle;//n执行下载操作之后的回调函数，用来保证下载的ab包信息记录到缓存

            //2.记录当前的使用中的缓存的ref+1
            bundleNode.refNumber++;


            // When another Down has already started this bundle's load, this call just waits on
            // that coroutine and skips the dependency step below.
            if (bundleNode.loadCoroutine != null) yield return bundleNode.loadCoroutine;
            else {
                //3.如果没有被加载
                if (bundleNode.bundle == null) {
                    //4.如果此ab包的依赖关系有其他的依赖关系，那么要依赖于他的东西也要加入
                    if (bundleNode.dependNode != null) {
                        // Dependencies load one after another, each finishing before the next
                        // starts and before the main bundle starts.
                        foreach (var dependName in bundleNode.dependNode) {
                            // The count goes up before any wait, so the dependency is already
                            // protected while this coroutine is suspended.
                            SingletionUnity3d<AssetBundleDownNew>.Instance.caches[dependName].dependRefNumber++;

                            var dependBundle = SingletionUnity3d<AssetBundleDownNew>.Instance.caches[dependName];

                            if (dependBundle.loadCoroutine != null) yield return dependBundle.loadCoroutine;
                            else {
                                if (dependBundle.bundle == null) {
                                    // The delegate captures this iteration's dependBundle;
                                    // clearing loadCoroutine lets later calls see the load as
                                    // finished, and a failed download leaves bundle null.
                                    saveBundle = delegate (AssetBundle bundler, int size) {
                                        dependBundle.bundle = bundler;
                                        dependBundle.size = size;
                                        dependBundle.loadCoroutine = null;
                                    };
                                    //开启下载的依赖资源的协程
                                    dependBundle.loadCoroutine =
                                        Instance.StartCoroutine(Instance.downAssetBundle(url + dependBundle.path, saveBundle));
                                    yield return dependBundle.loadCoroutine;
                                }
                            }
                        }
                    }

                    saveBundle = delegate (AssetBundle bundler, int size) {
                        bundleNode.bundle = bundler;
                        bundleNode.size = size;
                        bundleNode.loadCoroutine = null;
                    };

                    //开启下载的主资源的协程
                    if (bundleNode.loadCoroutine == null && bundleNode.bundle == null)
                        bundleNode.loadCoroutine = Instance.StartCoroutine(Instance.downAssetBundle(url + bundleNode.path, saveBundle));
                    // If no load was started, loadCoroutine is null here and yield return null
                    // just waits one frame.
                    yield return bundleNode.loadCoroutine; //等待ab包读取结束
                }
            }

            CybeVanLogger.LogFormat("-------------------------------------------------\nload assetBundle success,start call back overCallBackAction function \n-------------------------------------------------\n");
            //做出回调
            if (bundleNode.bundle != null) overCallBackAction?.Invoke(bundleNode);
            // Dependency counts drop after the callback; dependencies are not unloaded here, only
            // left for removeCaches.
            if (bundleNode.dependNode != null) {
                foreach (var dependName in bundleNode.dependNode) {
                    Instance.caches[dependName].dependRefNumber--;
                }
            }
            bundleNode.refNumber--;
            // Example: two overlapping Downs raise refNumber to 2; the first to finish brings it
            // to 1 and keeps the bundle, the second brings it to 0 and unloads it. Unload(false)
            // keeps objects already loaded from the bundle.
            if (bundleNode != null && bundleNode.bundle != null && bundleNode.refNumber == 0 && bundleNode.dependRefNumber == 0) {
                bundleNode.bundle.Unload(false);
                bundleNode.bundle = null;

                Instance.cacheMemorySize -= bundleNode.size;
            }
            // The cache is trimmed at the end of every Down, not on a timer.
            if (Instance.cacheMemorySize > memOryCovSize(Instance.maxCacheSize)) {
                //开启删除缓存里面的协程
                Instance.removeCaches();
            }
        }


        /// <summary>
        /// 初始化一些类，比如他的根节点配置路径存放在一个xml文件中
        /// </summary>
        public static void InitComponent() {
            //第一个是清除过去的缓存信息
            Instance.clearCaches();
            //第二个是读取xml信息
            Instance.StartCoroutine(Instance.loadXml());
        }


        protected override void Awake() {
            base.Awake();
            // Keeps the loader object alive across scene loads.
            DontDestroyOnLoad(gameObject);
        }

        protected override void OnDestroy() {
            // Base OnDestroy is not called here, so the singleton's instance field is not cleared
            // by this override.
            CybeVanLogger.Log("Not Call this Function");
        }


        protected override void OnApplicationQuit() {
            base.OnApplicationQuit();
        }

        IEnumerator loadXml() {
            // Polls once per frame until the package path has been set.
            while (string.IsNullOrEmpty(SystemMessageHandle.PackagePath)) {
                yield return null;
            }
            CybeVanLogger.LogFormat("packagePath name is {0} ", SystemMessageHandle.PackagePath);
            CybeVanLogger.Log("-------------------------------------------------\npackagePath load Over,Start Thread read configs.xml\n-------------------------------------------------\n");

            var xmlPath = Application.persistentDataPath + "/" + SystemMessageHandle.PackagePath + "/configs.xml";
            if (!File.Exists(xmlPath)) {
                CybeVanLogger.LogFormat("-------------------------------------------------\nconfig.xml file not exits,the path is {0}\n-------------------------------------------------\n", xmlPath);
            }
            else {
                CybeVanLogger.Log("-------------------------------------------------\npackagePath load Over,Start Thread read configs.xml\n-------------------------------------------------\n");
                // The XML is parsed on a thread-pool thread and fills caches from there; Down
                // calls made before it starts find no entry, calls made while it runs wait for it.
                ThreadPool.QueueUserWorkItem(loadXml, xmlPath);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, so only the caches table is touched here; logging is the
        /// only other output.
        /// </summary>
        private void loadXml(object state) {
            var xmlPath = state as string;

            var root = XElement.Load(xmlPath);
            var targets = root.Element("targets");

            if (targets == null)
                return;

            // The lock is held for the whole parse, so a Down lookup made meanwhile blocks until
            // every target is added.
            lock (Instance.caches)
            foreach (var target in targets.Elements("target")) {
                var bundleNode = new BundleNode();
                //记录资源的名称-->对应具体的配置信息
                var targetName = (string)target.Element("targetName");
                if (string.IsNullOrEmpty(targetName)) {
                    CybeVanLogger.Log("targetName is error");
                }
                // A targetName read again (a second InitComponent while this thread still runs)
                // replaces its entry. An empty name is logged but still added.
                Instance.caches[targetName] = bundleNode;


                // Only the file name is lowercased: "Bundles/Cube.AB" becomes "Bundles/cube.ab",
                // and "Cube.AB" becomes "cube.ab".
                bundleNode.path = (string)target.Element("augmentationPath");
                var path = Path.GetFileName(bundleNode.path); //改成小写
                path = path.ToLower();
                if (bundleNode.path.IndexOf( '/' ) >= 0 ) {
                    path = Path.GetDirectoryName( bundleNode.path ) + "/" + path;
                }
                bundleNode.path = path;

                foreach (var item in target.Elements("prefab")) {
                    bundleNode.prefabs.Add((string)item);
                }
                //如果包含依赖关系的检测
                var dependsNode = target.Element("depends");
                if (dependsNode != null) {
                    bundleNode.dependNode = new List<string>();
                    foreach (var item in dependsNode.Elements("depend")) {
                        // The key joins only the depend element's own text nodes, so
                        // <depend>shared/mat<prefab>x</prefab></depend> gives "shared/mat"; this
                        // key is also used as the path, without lowercasing.
                        var key = string.Concat(item.Nodes().OfType<XText>().Select(o => o.Value));
                        // An existing entry, whether a target or an earlier dependency, is reused;
                        // a target read later under the same name replaces it through the indexer
                        // above.
                        if (!Instance.caches.ContainsKey(key)) {
                            var infoNode = new BundleNode();
                            Instance.caches.Add(key, infoNode);
                            infoNode.path = key;
                            infoNode.prefabs.Add((string)item.Element("prefab"));
                        }
                        bundleNode.dependNode.Add(key);
                    }
                }
            }

            // Dumps every record to the log for diagnosis.
            lock (Instance.caches)
            foreach (var item in Instance.caches) {
                CybeVanLogger.LogFormat("___________________________________________________________");

                CybeVanLogger.LogFormat("bundlerNode name is {0} ", item.Key);

                CybeVanLogger.LogFormat("bundlerNode path is {0} ", item.Value.path);

                foreach (var prefab in item.Value.prefabs) {
                    CybeVanLogger.LogFormat("prefab message is {0}", prefab);
                }

                CybeVanLogger.LogFormat("___________________________________________________________");
            }

            CybeVanLogger.LogFormat("-------------------------------------------------\nload xml file over\n-------------------------------------------------\n");
        }

        /// <summary>
        /// 下载ab包，并将ab包ansyc返回
        /// </summary>
        /// <param name="url"></param>
        /// <param name="callFunc"></param>
        /// <returns></returns>
        private IEnumerator downAssetBundle(string url, Action<AssetBundle, int> callFunc) {
            AssetBundle bundle = null;
            int size = 0;
            using (WWW www = new WWW(url)) {
                yield return www;
                // On error the callback receives null and 0, and neither cacheMemorySize nor
                // cacheNumber changes.
                if (www.error != null) {
                    CybeVanLogger.Log("WWW download:" + www.error);
                    callFunc(null, 0);
                    yield break;
                }
                //save bundle data
                bundle = www.assetBundle;
                size = www.bytesDownloaded;
                // The downloaded byte count stands in for the bundle's memory use; cacheNumber is
                // only ever raised.
                Instance.cacheMemorySize += size;
                Instance.cacheNumber++;
            }
            callFunc(bundle, size);
        }

        private void removeCaches() {
            // Only loaded bundles that no running Down uses, directly or as a dependency, are
            // candidates.
            var bundleNodes = caches.Where(o => o.Value.bundle != null && o.Value.refNumber == 0 && o.Value.dependRefNumber == 0).ToList();

            // Ascending by size, so the smallest bundles are unloaded first.
            bundleNodes.Sort(new CacheSortCompare());

            var index = 0;

            var sum = 0;

            var releaseSize = memOryCovSize(maxCacheSize);
            //rimuovere il cache
            while (cacheMemorySize > releaseSize && index < bundleNodes.Count) {
                // Unloads in shrinking batches, checking the limit only between batches. With 8
                // candidates, sum becomes 5 (unload 0 to 4), then 7 (5 and 6), then 8; sum never
                // passes Count.
                sum += (bundleNodes.Count - sum) / 2 + 1;
                while (index < sum) {
                    bundleNodes[index].Value.bundle.Unload(false);
                    bundleNodes[index].Value.bundle = null;
                    cacheMemorySize -= bundleNodes[index++].Value.size;
                }
            }
        }

        /// <summary>
        /// Megabytes to bytes; the int result overflows above 2047.
        /// </summary>
        private static int memOryCovSize(int msize) {
            return msize * 1024 * 1024;
        }

        /// <summary>
        /// 清楚过去的数据:
        /// 1.清除ab包
        /// 2.清除普通的对象
        /// </summary>
        private void clearCaches() {
            // Every loaded bundle is unloaded and every record removed, so each name is unknown to
            // Down until loadXml runs again.
            lock (caches) {
                foreach (var item in caches.Values) {
                    if (item.bundle != null) {
                        item.bundle.Unload(false);
                    }
                }
                caches.Clear();
            }
            // Frees assets left in memory by the Unload(false) calls above, then forces a garbage
            // collection.
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        private class CacheSortCompare : IComparer<KeyValuePair<string, BundleNode>> {

            public int Compare(KeyValuePair<string, BundleNode> x, KeyValuePair<string, BundleNode> y) {
                // Sizes are non-negative ints, so the difference orders by size without overflow.
                return x.Value.size - y.Value.size;
            }
        }

    }
}
