/*
 * Loads a cached, compressed asset bundle and hands back a clone of its first asset, inactive when
 * it is a GameObject. PackageHelper.Create shares one helper per namespace and uri while loading
 * and counts its users. Its coroutine reads caches/nameSpace_uri, and UnZipDataStream decompresses
 * it with SArDecompress into a temporary file, loads the bundle, instantiates the first asset and
 * passes it to a callback. loadBundles makes bundle loads wait for one another, and the last
 * Dispose returns the helper to SArCache<PackageHelper>.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using System.Linq;

using ElnoTor.Core;

namespace ElnoTor.Package
{
    /// <summary>
    ///		资源数据包
    /// </summary>
    public static class SArPackageObject
    {

        /// <summary>
        /// Bundles being loaded; UnZipDataStream waits until this is empty before creating its own
        /// bundle, so registered bundles load one at a time.
        /// </summary>
        static HashSet<AssetBundle> loadBundles = new HashSet<AssetBundle>();
        /// <summary>
        /// Helpers still loading, keyed by the sum of the namespace and uri hashes.
        /// </summary>
        static Dictionary<int, PackageHelper> workCoroutine = new Dictionary<int, PackageHelper>();

        /// <summary>
        /// Reads from an already open stream. It waits on loadBundles but does not add its own
        /// bundle, and leaves its temporary file in place.
        /// </summary>
        static IEnumerator UnZipDataStream(int id, Stream stream, Action<UnityEngine.Object> callBack)
        {
            using (ElnoTor.Core.SyroRenZipTool.SArDecompress zip = ElnoTor.Core.SyroRenZipTool.SArDecompress.Create(stream, -1))
            {
                yield return zip.Coroutine;
                // Temporary bundle file named by the numeric id; an older file with that name is
                // deleted first.
                string path = Application.persistentDataPath + "/" + id;
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                File.WriteAllBytes(path, zip.ToBytes());

                // Polls once per coroutine step until no other registered bundle load is in
                // progress.
                while (loadBundles.Count > 0)
                {
                    yield return 1;
                }

                // 加载资源
                AssetBundle Bundle = AssetBundle.CreateFromFile(path);
                AssetBundleRequest abRequest = Bundle.LoadAllAssetsAsync();
                yield return abRequest;

                UnityEngine.Object ab = abRequest.allAssets.FirstOrDefault();
                if (ab == null)
                    SArLog.LogError("can't load assets....");

                GameObject pgo = ab as GameObject;
                if (pgo != null)
                    pgo.SetActive(false);

                UnityEngine.Object go = ab != null ? UnityEngine.Object.Instantiate(ab) : null;
                if (go != null)
                    go.name = ab.name;

                if (callBack != null)
                {
                    callBack(go);
                }

                if (Bundle != null)
                {
                    Bundle.Unload(false);
                }
            }
        }

        /// <summary>
        /// Same steps as the stream overload, but opens abpath itself, registers its bundle in
        /// loadBundles while loading, and deletes the temporary file at the end.
        /// </summary>
        static IEnumerator UnZipDataStream(int id, string abpath, Action<UnityEngine.Object> callBack)
        {


            using (FileStream mem = File.OpenRead(abpath))
            {
                using (ElnoTor.Core.SyroRenZipTool.SArDecompress zip = ElnoTor.Core.SyroRenZipTool.SArDecompress.Create(mem, -1))
                {
                    yield return zip.Coroutine;
                    string path = Application.persistentDataPath + "/" + id;
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                    File.WriteAllBytes(path, zip.ToBytes());

                    while (loadBundles.Count > 0)
                    {
                        yield return 1;
                    }

                    // 加载资源
                    AssetBundle Bundle = AssetBundle.CreateFromFile(path);
                    // Registered right after creation so other loads wait; the finally removes it
                    // when the try block ends or the iterator is disposed.
                    loadBundles.Add(Bundle);
                    try
                    {
                    AssetBundleRequest abRequest = Bundle.LoadAllAssetsAsync();
                    yield return abRequest;

                    UnityEngine.Object ab = abRequest.allAssets.FirstOrDefault();
                    if (ab == null)
                        SArLog.LogError("can't load assets....");

                    // The asset is deactivated before it is instantiated, so a GameObject clone
                    // starts inactive and runs none of its components until the caller activates
                    // it.
                    GameObject pgo = ab as GameObject;
                    if (pgo != null)
                        pgo.SetActive(false);

                    // The clone keeps the asset's name instead of Unity's "(Clone)" suffix. The
                    // callback gets null when the bundle held no asset.
                    UnityEngine.Object go = ab != null ? UnityEngine.Object.Instantiate(ab) : null;
                    if (go != null)
                        go.name = ab.name;

                    if (callBack != null)
                    {
                        callBack(go);
                    }

                    }
                    finally
                    {
                        loadBundles.Remove(Bundle);
                    }


                    // Unload(false) frees the bundle but keeps the clone and loaded assets alive.
                    if (Bundle != null)
                    {
                        Bundle.Unload(false);
                    }

                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
            }

        }

        /// <summary>
        /// Unlike the binary helper, this helper counts its users, so a shared helper is pooled
        /// only after every caller has disposed it.
        /// </summary>
        public class PackageHelper : IDisposable, IDisposableEx, ISArCoroutineWait
        {
            private string nameSpace;
            private string uri;
            // Callers handed this helper that have not disposed it yet.
            private int users;


            private PackageHelper()
            {
            }

            /// <summary>
            /// Create leaves disposed untouched, and while disposed stays true Dispose(bool) does
            /// nothing; this member clears it.
            /// </summary>
            void IDisposableEx.ReSetDisposable()
            {
                disposed = false;
            }

            public static PackageHelper Create(string nameSpace, string uri)
            {
                int flag = nameSpace.GetHashCode() + uri.GetHashCode();
                PackageHelper helper = null;

                if (workCoroutine.TryGetValue(flag, out helper))
                {
                    SArLog.LogFormat("flag is {0} nameSpace {1} uri {2} return same helper .....", new object[] { flag, nameSpace, uri });
                    // Each reuse adds a user, so each caller must call Dispose exactly once.
                    helper.users++;
                    return helper;
                }
                SArLog.LogFormat("flag is {0} nameSpace {1} uri {2} create New .....  ", new object[] { flag, nameSpace, uri });
                helper = SArCache<PackageHelper>.Get() ?? new PackageHelper();
                helper.nameSpace = nameSpace;
                helper.uri = uri;
                helper.IsComplete = false;
                helper.Error = null;
                helper.Progress = 0;
                helper.Data = null;
                helper.users = 1;
                workCoroutine.Add(flag, helper);
                helper.Coroutine = SArTaskManager.Run(helper.loadUri(nameSpace));

                return helper;
            }

            public Coroutine Coroutine { get; private set; }

            public string Error { get; private set; }

            public bool IsComplete { get; private set; }

            public float Progress { get; private set; }

            public UnityEngine.Object Data { get; private set; }

            IEnumerator loadUri(string nameSpace)
            {

                yield return SArTaskManager.Run(fromToLocal(nameSpace));
                IsComplete = true;
                workCoroutine.Remove(nameSpace.GetHashCode() + uri.GetHashCode());
            }


            private bool isNeedRemote(string nameSpace)
            {
                var ret = SArCache.isNeedRemote(nameSpace, uri);
                return ret;
            }

            IEnumerator fromToLocal(string nameSpace)
            {
                // The path always includes the underscore, matching SArCache.getFilePath, even
                // when the namespace is empty.
                string localPath = SArFramework.PackagePath + "/caches/" + nameSpace + "_" + uri;
                string path = Application.persistentDataPath + "/" + localPath;
                SArLog.Log("from loacal..... : " + path);
                if (!File.Exists(path))
                {

                    Error = "can't find asset bundle is " + path;
                    SArLog.LogError(Error);
                    yield break;
                }

                using (FileStream mem = File.OpenRead(path))
                {
                    // The key sum names the temporary bundle file, so different resources loading
                    // at the same time write to different files.
                    yield return SArTaskManager.Run(UnZipDataStream(nameSpace.GetHashCode() + uri.GetHashCode(), path, o =>
                    {
                        Data = o;
                    }));
                    // A missing asset or failed load leaves Data null, which is reported through
                    // Error; IsComplete still becomes true in loadUri.
                    if (Data == null)
                    {
                        Error = "can't load asset bundle is " + path;
                        SArLog.LogError(Error);
                    }
                }
            }

            public void Dispose()
            {
                // The shared helper is reset and cached only when its last caller disposes it.
                if (--users > 0)
                {
                    return;
                }
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            bool disposed;

            /// <summary>
            /// On a real dispose every result is cleared before the helper goes to the pool, so the
            /// next Create starts clean. Data is only dropped, not destroyed, so the clone stays in
            /// the scene.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (!disposed)
                {
                    if (disposing)
                    {

                        Error = null;
                        IsComplete = false;
                        Progress = 0;
                        Data = null;
                        Coroutine = null;


                        SArCache<PackageHelper>.Set(this);
                    }

                    disposed = true;
                }
            }

            ~PackageHelper()
            {
                Dispose(false);
            }

        }

        public static PackageHelper GetHelper(string nameSpace, string uri)
        {
            return PackageHelper.Create(nameSpace, uri);
        }



    }
}
