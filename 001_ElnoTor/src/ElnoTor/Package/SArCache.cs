using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using ElnoTor.Core;
using UnityEngine;

namespace ElnoTor.Package
{
    public class SArCache
    {
        /// <summary>
        /// Lock taken around each file download, so downloads started from different threads run
        /// one at a time.
        /// </summary>
        public static object mLock = new object();

        /// <summary>
        /// Returns true when the local copy matches the server, when the server answers sts 1, or
        /// when a changed file was downloaded. Returns false for a path outside caches, no reply,
        /// any other sts, a parse exception or a failed download.
        /// </summary>
        public static bool FromToRemoteServer(string nameSpace, string uri)
        {
            SArLog.Log("SArCache-FromToRemoteServer");
            string cachePath = getFilePath(uri, nameSpace) + ".cache";
            String resourcePath = getFilePath(uri, nameSpace);
            // Local etag: the sidecar's etag if a sidecar exists, else the MD5 of the resource
            // file as 32 uppercase hex digits, else empty so that any server etag counts as
            // changed.
            string md5Str = string.Empty;

            // Both paths must resolve inside the caches folder; a uri such as "../x" resolves
            // outside it and is rejected before any read or request.
            if (!isInCachesPath(resourcePath) || !isInCachesPath(cachePath))
            {
                SArLog.Log("SArCache-FromToRemoteServer    path is outside caches: " + uri);
                return false;
            }

            if (File.Exists(cachePath))
            {
                string str = File.ReadAllText(cachePath);
                var json = SArJson.Parse(str);
                md5Str = json.GetDictItem("etag").AsString();
            }
            else if (File.Exists(resourcePath))
            {
                byte[] byteFilePath = File.ReadAllBytes(resourcePath);
                MD5 md = MD5.Create();
                byte[] md5 = md.ComputeHash(byteFilePath);
                StringBuilder md5Builder = new StringBuilder();
                for (int i = 0; i < md5.Length; i++)
                {
                    md5Builder.Append(md5[i].ToString("X2"));
                }
                md5Str = md5Builder.ToString();
            }
            // The uri sent to the server carries the namespace prefix, matching the local file
            // name nameSpace_uri.
            string biz = "\"spaceName\":\"" + nameSpace + "\", \"developer\":\"" + SArFramework.AppDeveloper + "\", \"platform\":\"" + SArGeneralTool.GetPlatformStr(Application.platform) + "\", \"uri\":\"" + nameSpace + "_" + uri + "\"";
            string urlStr = SArGeneralTool.webServerAddr + "resourceUnity_findModelInfo.do";
            SArLog.Log("SArCache - FromToRemoteServer     biz:   " + biz);
            string ret = SArGeneralTool.requestServer(urlStr, null, biz, "POST", 30000);
            if (ret == null)
            {
                SArLog.Log("SArCache-FromToRemoteServer    fail1");
                return false;
            }

            string getStr = string.Empty;
            bool needReplace = false;
            string modelURL = string.Empty;
            try
            {
                var json = SArJson.Parse(ret);

                int sts = json.GetDictItem("sts").AsInt();

                if (sts == 0)
                {
                    var bizList = json.GetDictItem("biz").AsList();
                    foreach (var biz1 in bizList)
                    {
                        var data = biz1;
                        string md5 = data.GetDictItem("etag").AsString();
                        if (!md5.Equals(md5Str))
                        {
                            SArLog.Log("SArCache-FromToRemoteServer  md5 is error ");
                            needReplace = true;
                            modelURL = data.GetDictItem("path").AsString();
                        }
                        string pragma = data.GetDictItem("pragma").AsString();
                        if (pragma.Equals("cache"))
                        {
                            // The new sidecar copies the server's etag, time and expires and
                            // stamps download_age with the current time, which isOverdue later
                            // adds expires to.
                            getStr = "{\"etag\":\"" + data.GetDictItem("etag").AsString() + "\",\"pragma\":\"" + pragma + "\",\"time\":\"" + data.GetDictItem("time").AsString() + "\",\"expires\":\"" + data.GetDictItem("expires").AsString() + "\",\"download_age\":\"" + SArGeneralTool.ConvertDateTimeToInt(DateTime.Now) + "\"}";
                            SArLog.Log(getStr);
                        }
                    }

                }
                else if (sts == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }


            }
            catch (Exception e)
            {
                SArLog.Log(e.Message);
                return false;
            }

            // Unchanged etag: only the sidecar is refreshed, so download_age and the time counter
            // restart without downloading the file.
            if (!needReplace)
            {
                if (!string.IsNullOrEmpty(getStr))
                {
                    replaceFileStr(getStr, cachePath);
                }
                SArLog.Log("SArCache-FromToRemoteServer  Do Not Need Replace");
                return true;
            }

            SArLog.Log("SArCache-FromToRemoteServer  modelURL: " + modelURL);
            bool complete = false;
            // The sidecar is written only after a successful download, so a failed download keeps
            // the old etag and the next check still sees a mismatch.
            lock (mLock)
            {
                complete = SArGeneralTool.downloadFile(modelURL, resourcePath, 30000);
            }

            if (complete)
            {
                SArLog.Log("SArCache-FromToRemoteServer  replace success");
                if (!string.IsNullOrEmpty(getStr))
                {
                    replaceFileStr(getStr, cachePath);
                }
            }

            return complete;
        }

        /// <summary>
        /// True, meaning ask the server, when the sidecar path is outside caches or the sidecar is
        /// missing; otherwise isOverdue decides.
        /// </summary>
        public static bool isNeedRemote(string nameSpace, string uri)
        {
            SArLog.Log("SArCache-isNeedRemote");
            string cachePath = getFilePath(uri, nameSpace) + ".cache";
            if (!isInCachesPath(cachePath))
            {
                SArLog.Log("SArCache-isNeedRemote:   path is outside caches: " + uri);
                return true;
            }
            if (File.Exists(cachePath))
            {
                string str = File.ReadAllText(cachePath);
                return isOverdue(str, nameSpace, uri);
            }
            else
            {
                SArLog.Log("SArCache-isNeedRemote:   cache file is not exist, need remote");
                return true;
            }
        }

        private static bool isOverdue(string cacheStr, string nameSpace, string uri)
        {
            var json = SArJson.Parse(cacheStr);
            bool needUpdateFile = false;
            string pragma = json.GetDictItem("pragma").AsString();

            if (pragma.Equals("no_cache"))
            {
                SArLog.Log("SArCache-isOverdue:   no_cache = 1, need remote every time");
                return true;
            }

            string expiresStr = json.GetDictItem("expires").AsString();

            if (expiresStr != null && expiresStr.Length != 0 && !expiresStr.Trim().Equals("-1"))
            {
                long expires = long.Parse(expiresStr);
                long download_age = long.Parse(json.GetDictItem("download_age").AsString());
                long now_age = SArGeneralTool.ConvertDateTimeToInt(DateTime.Now);

                if (download_age + expires < now_age)
                {
                    SArLog.Log("SArCache-isOverdue:   last_run_age + max_age_long < now_age");
                    return true;
                }
            }
            // time counts down checks: each non-overdue call stores time minus one, and a stored
            // "0" is overdue. With time 3 the calls store 2, 1 and 0 and return false, and the
            // fourth returns true. A time of -1 or empty never counts down.
            string timeStr = json.GetDictItem("time").AsString();
            SArLog.Log("SArCache-isOverdue:   time" + timeStr);
            if (timeStr.Equals("0"))
            {
                SArLog.Log("SArCache-isOverdue:   time=0");
                return true;
            }
            else if (timeStr != null && timeStr.Length != 0 && !timeStr.Equals("-1"))
            {
                SArLog.Log("SArCache-isOverdue: update time");
                int timeInt = int.Parse(timeStr);
                timeInt--;
                timeStr = timeInt.ToString();
                json.SetDictValue("time", timeStr);
                needUpdateFile = true;
            }

            // The decremented counter is written to the same sidecar path isNeedRemote read; the
            // result is still false.
            if (needUpdateFile)
            {
                SArLog.Log("SArCache-isOverdue: 22222");
                string newStr = json.ToString();
                SArLog.Log("SArCache-isOverdue: str:   " + newStr);
                string cachePath = getFilePath(uri, nameSpace) + ".cache";


                replaceFileStr(newStr, cachePath);
            }

            return false;

        }

        /// <summary>
        /// Creates persistentDataPath/PackagePath/caches/ on any call that finds it missing, so
        /// every caller gets an existing folder.
        /// </summary>
        public static string getCachesPath()
        {
            string path = SArFramework.PackagePath + "/caches/";
            string PathAll = Application.persistentDataPath + "/" + path;
            if (!Directory.Exists(PathAll))
            {
                Directory.CreateDirectory(PathAll);
            }
            return PathAll;
        }

        public static string getFilePath(string uri, string nameSpace)
        {
            string path = getCachesPath() + nameSpace + "_" + uri;
            return path;
        }

        /// <summary>
        /// Compares normalized full paths. The root gets a trailing separator so a sibling such as
        /// caches2 does not match by prefix, and the length test rejects the caches folder itself.
        /// Any exception counts as outside.
        /// </summary>
        private static bool isInCachesPath(string path)
        {
            try
            {
                string root = Path.GetFullPath(getCachesPath());
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                {
                    root += Path.DirectorySeparatorChar;
                }
                string full = Path.GetFullPath(path);
                return full.StartsWith(root, StringComparison.Ordinal) && full.Length > root.Length;
            }
            catch (Exception e)
            {
                SArLog.Log(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Keeps the old file as uri plus "tmp" until the new text is written; if the write leaves
        /// no file, the backup is moved back. Returns true only when the new text was written, and
        /// exceptions are logged and give false.
        /// </summary>
        private static bool replaceFileStr(string str, string uri)
        {
            bool complete = false;

            try
            {
                if (File.Exists(uri))
                {
                    File.Move(uri, uri + "tmp");
                    if (File.Exists(uri + "tmp"))
                    {
                        File.WriteAllText(uri, str);
                        if (File.Exists(uri))
                        {
                            File.Delete(uri + "tmp");
                            complete = true;
                        }
                        else
                        {
                            File.Move(uri + "tmp", uri);
                        }
                    }
                }
                else
                {
                    File.WriteAllText(uri, str);
                    complete = true;
                }
            }
            catch (Exception e)
            {
                SArLog.Log(e.Message);
            }
            return complete;
        }

    }
}
