using System;
using System.Collections;
using System.IO;
using System.Threading.Tasks;
using ElnoTor.Core;
using General.Sensor;
using UnityEngine;

namespace ElnoTor.Package
{
    public partial class SArPackageBinary
    {
        /// <summary>
        /// What a checked package gives: the local file to load it from.
        /// </summary>
        public class PackageResult
        {
            public string Path { get; internal set; }
        }

        /// <summary>
        /// The fluent form: CreatePackageHelper().Construct(uri).Check().Completed(callback).
        /// Check looks for the package in the app's cache; a packed Vuforia dataset is unpacked
        /// beside it, and its dataset XML is the result.
        /// </summary>
        public partial class PackageHelper
        {
            TaskCompletionSource<PackageResult> task;

            public static PackageHelper CreatePackageHelper()
            {
                return new PackageHelper();
            }

            public PackageHelper Construct(string uri)
            {
                this.nameSpace = null;
                this.uri = uri;
                IsComplete = false;
                Error = null;
                Progress = 0;
                task = new TaskCompletionSource<PackageResult>();
                return this;
            }

            public PackageHelper Check()
            {
                Coroutine = SArTaskManager.Run(check());
                return this;
            }

            IEnumerator check()
            {
                string path = Application.persistentDataPath + "/" + SArFramework.PackagePath + "/caches/" + uri;
                SArLog.Log("check package " + path);
                if (!File.Exists(path))
                {
                    Error = "can't find package is " + path;
                    SArLog.LogError(Error);
                    task.SetException(new FileNotFoundException(Error, path));
                    IsComplete = true;
                    yield break;
                }
                string result = path;
                if (Path.GetExtension(path) == ".unitypackage")
                {
                    string outPath = Path.GetDirectoryName(path) + "/" + Path.GetFileNameWithoutExtension(path);
                    Directory.CreateDirectory(outPath);
                    using (FileStream stream = File.OpenRead(path))
                    {
                        result = outPath + "/" + stream.UnZipDataSet(outPath) + ".xml";
                    }
                }
                Progress = 1;
                IsComplete = true;
                task.SetResult(new PackageResult { Path = result });
            }

            /// <summary>
            /// Waits for Check, then calls back with the finished task; the callback is not called
            /// when the package was not found.
            /// </summary>
            public Coroutine Completed(Action<Task<PackageResult>> callBack)
            {
                return SArTaskManager.Run(completed(callBack));
            }

            IEnumerator completed(Action<Task<PackageResult>> callBack)
            {
                yield return Coroutine;
                if (task.Task.Status == TaskStatus.RanToCompletion && callBack != null)
                {
                    callBack(task.Task);
                }
            }
        }
    }
}
