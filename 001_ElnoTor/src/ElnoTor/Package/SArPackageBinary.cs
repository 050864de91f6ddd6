/*
 * Opens a cached resource file as a read stream inside a coroutine, handing out one shared helper
 * per key while its load runs. Create and CreateByAbsolePath register the helper in workCoroutine
 * and start the load with SArTaskManager.Run; the load removes the entry when it ends. Callers
 * wait on the helper, then check Error and read Data. Dispose closes the stream and hands the
 * helper to SArCache<PackageHelper>, where later Create calls can pick it up.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using ElnoTor.Core;
namespace ElnoTor.Package
{
    /// <summary>
    ///     二进制数据包
    /// </summary>
    public partial class SArPackageBinary
    {

        /// <summary>
        /// Helpers whose load is still running, keyed by the absolute path's hash or by the sum of
        /// the namespace and uri hashes; the sum wraps on overflow in C#'s default unchecked
        /// context.
        /// </summary>
        static Dictionary<int, PackageHelper> workCoroutine = new Dictionary<int, PackageHelper>();

        /// <summary>
        /// 帮助类，帮助类中包含数据。
        /// </summary>
        public partial class PackageHelper : IDisposable, ISArCoroutineWait
        {
            private string nameSpace;

            private string uri;




            private PackageHelper()
            {

            }


            /// <summary>
            /// A request for the same key before the load ends gets the same helper. Otherwise a
            /// pooled or new helper has every public field reset before its load starts.
            /// </summary>
            public static PackageHelper Create(string nameSpace, string uri)
            {
                int flag = nameSpace.GetHashCode() + uri.GetHashCode();
                PackageHelper helper = null;

                if (workCoroutine.TryGetValue(flag, out helper))
                {
                    return helper;
                }

                helper = SArCache<PackageHelper>.Get() ?? new PackageHelper();
                helper.disposed = false;
                helper.nameSpace = nameSpace;
                helper.uri = uri;
                helper.IsComplete = false;
                helper.Error = null;
                helper.Progress = 0;
                helper.Data = null;
                // The entry is added before the load is started, so the removal at the end of the
                // load finds it.
                workCoroutine.Add(flag, helper);
                helper.Coroutine = SArTaskManager.Run(helper.loadUri(nameSpace));

                return helper;
            }


            public static PackageHelper CreateByAbsolePath(string absolePath)
            {
                int flag = absolePath.GetHashCode();
                PackageHelper helper = null;

                if (workCoroutine.TryGetValue(flag, out helper))
                {
                    return helper;
                }

                helper = SArCache<PackageHelper>.Get() ?? new PackageHelper();

                helper.disposed = false;
                helper.IsComplete = false;
                helper.Error = null;
                helper.Progress = 0;
                helper.Data = null;
                workCoroutine.Add(flag, helper);
                helper.Coroutine = SArTaskManager.Run(helper.loadAbsolePath(absolePath));

                return helper;
            }


            public Coroutine Coroutine { get; private set; }

            public string Error { get; private set; }

            public bool IsComplete { get; private set; }

            public float Progress { get; private set; }

            public Stream Data { get; private set; }

            /// <summary>
            /// On a missing file both Error and IsComplete are set, so waiting callers stop waiting
            /// and must check Error before reading Data.
            /// </summary>
            IEnumerator loadAbsolePath(string path)
            {
                if (!File.Exists(path))
                {
                    Error = "can't find asset bundle is " + path;
                    SArLog.LogError(Error);
                    IsComplete = true;
                    workCoroutine.Remove(path.GetHashCode());
                    yield break;
                }

                // The open stream belongs to the helper until Dispose closes it.
                Data = File.OpenRead(path);

                IsComplete = true;
                workCoroutine.Remove(path.GetHashCode());
            }



            IEnumerator loadUri(string nameSpace)
            {
                SArLog.Log("load uri is " + nameSpace + uri);

                // IsComplete is set after fromToLocal whether or not the file was found.
                yield return SArTaskManager.Run(fromToLocal(nameSpace));


                IsComplete = true;
                workCoroutine.Remove(nameSpace.GetHashCode() + uri.GetHashCode());
            }


            private bool isNeedRemote(string nameSpace)
            {
                return SArCache.isNeedRemote(nameSpace, uri);
            }


            IEnumerator fromToLocal(string nameSpace)
            {
                // An empty namespace drops the underscore, so the file read is caches/uri;
                // otherwise it is caches/nameSpace_uri as SArCache.getFilePath builds it.
                nameSpace = string.IsNullOrEmpty(nameSpace) ? string.Empty : nameSpace + "_";

                string localPath = SArFramework.PackagePath + "/caches/" + nameSpace + uri;
                SArLog.Log(localPath);
                string path = Application.persistentDataPath + "/" + localPath;
                if (!File.Exists(path))
                {

                    Error = "can't find asset bundle is " + path;
                    SArLog.LogError(Error);
                    yield break;
                }

                Data = File.OpenRead(path);

            }


            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            bool disposed;

            /// <summary>
            /// With disposing true the helper goes back to the pool first. In both paths the stream
            /// is closed, and the disposed flag stops a second run until Create clears it on reuse.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (!disposed)
                {
                    if (disposing)
                    {
                        SArCache<PackageHelper>.Set(this);

                    }

                    if (Data != null)
                    {
                        Data.Dispose();
                        Data = null;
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

        public static PackageHelper GetHelperByAbsolePath(string path)
        {
            return PackageHelper.CreateByAbsolePath(path);
        }
    }
}
