/*
 * Updates the package's config.xml from the server, then refreshes the resources it lists into the
 * cache. UpgradeOnePackage sets the paths, checks that namespace and developer are set, and runs
 * isNeedUpgrade and, when needed, upgradeCFGFile; each step reports through the shared result
 * field. Unless result is FAIL, updateModelFile then runs on a thread-pool thread. It walks the
 * resources in priority order and uses mark.txt to resume after a failure.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Threading;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using ElnoTor.Core;

namespace ElnoTor.Package
{
    public class SArUpgrade
    {

        public enum UpgradeResult { SUCCESS, DO_NOT_NEED_UPGRADE, FAIL, NAMESPACE_OR_DEVELOPER_NULL, NEED_UPGRADE };

        private string fileLocate = string.Empty;                       //配置文件路径
        /// <summary>
        /// Outcome of the latest step, read by callers after UpgradeOnePackage ends. Its default is
        /// SUCCESS, the enum's first member.
        /// </summary>
        public UpgradeResult result;
        /// <summary>
        /// mark.txt holds the index of the next resource to refresh, or -1 when no numbered pass is
        /// pending.
        /// </summary>
        private string markFileName = "mark.txt";
        private string markPath = string.Empty;

        private string rootLocate = string.Empty;
        private string cfgFileName = "config.xml";
        private string nameSpace = string.Empty;
        private string username = string.Empty;
        private string configServerPath = string.Empty;


        public IEnumerator UpgradeOnePackage()
        {

            SArLog.Log("start upgrade");
            rootLocate = Application.persistentDataPath + "/" + SArFramework.PackagePath;
            fileLocate = rootLocate + "/" + cfgFileName;
            markPath = rootLocate + "/" + markFileName;

            nameSpace = SArFramework.AppNameSpace;
            username = SArFramework.AppDeveloper;

            SArLog.Log("SArUpgrade-upgradeOnePackage-nameSpace" + nameSpace);
            SArLog.Log("SArUpgrade-upgradeOnePackage-username " + username);
            // Both values go into the server request, so an empty one stops here with
            // NAMESPACE_OR_DEVELOPER_NULL.
            if (nameSpace == null || nameSpace.Equals(string.Empty) || username == null || username.Equals(string.Empty))
            {
                result = SArUpgrade.UpgradeResult.NAMESPACE_OR_DEVELOPER_NULL;
                yield break;
            }

            yield return SArTaskManager.Run(upgrade());

            // DO_NOT_NEED_UPGRADE and SUCCESS both continue, so resources are checked even when
            // the config is current.
            if (result != UpgradeResult.FAIL)
            {
                ThreadPool.QueueUserWorkItem(updateModelFile);
            }
        }

        IEnumerator upgrade()
        {
            yield return SArTaskManager.Run(isNeedUpgrade());

            if (result != UpgradeResult.NEED_UPGRADE)
            {
                yield break;
            }
            yield return SArTaskManager.Run(upgradeCFGFile());
        }


        IEnumerator isNeedUpgrade()
        {
            SArLog.Log("SArUpgrade-isNeedUpgrade");

            // Local etag: the config file's MD5 as uppercase hex, or empty when the file is
            // missing so that any server etag counts as new.
            StringBuilder md5stb = new StringBuilder();
            if (File.Exists(fileLocate))
            {
                byte[] bytes = File.ReadAllBytes(fileLocate);
                MD5 md = MD5.Create();
                byte[] md5 = md.ComputeHash(bytes);
                for (int i = 0; i < md5.Length; i++)
                {
                    md5stb.Append(md5[i].ToString("X2"));
                }
            }
            string biz = "\"spaceName\":\"" + nameSpace + "\", \"developer\":\"" + username + "\"";
            string urlStr = SArGeneralTool.webServerAddr + "resourceUnity_findConfigInfo.do";
            string ret = SArGeneralTool.requestServer(urlStr, null, biz, "POST", 30000);
            if (ret == null)
            {
                result = SArUpgrade.UpgradeResult.FAIL;
                SArLog.Log("SArUpgrade-isNeedUpgrade Fail :  net error");
                yield break;
            }

            try
            {
                var json = SArJson.Parse(ret);

                if (json.GetDictItem("sts").AsInt() == 0)
                {
                    var dataList = json.GetDictItem("biz").AsList();
                    // Only the first biz item decides, since both branches end the coroutine; an
                    // empty list leaves result as it was.
                    foreach (var data in dataList)
                    {
                        var dt = data;
                        string etag = dt.GetDictItem("etag").AsString();
                        if (!etag.Equals(md5stb.ToString()))
                        {
                            result = SArUpgrade.UpgradeResult.NEED_UPGRADE;
                            configServerPath = dt.GetDictItem("path").AsString();
                            SArLog.Log("SArUpgrade-isNeedUpgrade:NeedUpgrade");
                            yield break;
                        }
                        result = SArUpgrade.UpgradeResult.DO_NOT_NEED_UPGRADE;
                        SArLog.Log("SArUpgrade-isNeedUpgrade:DoNotNeedUpgrade");
                        yield break;
                    }
                }
                else
                {
                    result = SArUpgrade.UpgradeResult.FAIL;
                    SArLog.Log("SArUpgrade-isNeedUpgrade: check fail");
                    yield break;
                }

            }
            catch (Exception e)
            {
                result = SArUpgrade.UpgradeResult.FAIL;
                SArLog.Log("SArUpgrade-isNeedUpgrade: " + e.Message);
            }

        }

        IEnumerator upgradeCFGFile()
        {
            SArLog.Log("upgradeCFGFile");
            bool b = SArGeneralTool.downloadFile(configServerPath, fileLocate, 30000);
            if (!b)
            {
                result = SArUpgrade.UpgradeResult.FAIL;
                yield break;
            }
            // Writing 0 to the mark file starts a numbered pass from the first resource. In that
            // pass, resources with Update="true" are fetched even if their cache is fresh.
            result = SArUpgrade.UpgradeResult.SUCCESS;
            File.WriteAllText(markPath, "0");
        }
        private bool updateFile(string str)
        {
            bool complete = false;
            if (File.Exists(fileLocate))
            {
                File.Move(fileLocate, fileLocate + "tmp");
                if (File.Exists(fileLocate + "tmp"))
                {
                    File.WriteAllText(fileLocate, str);
                    if (File.Exists(fileLocate))
                    {

                        File.Delete(fileLocate + "tmp");
                        complete = true;
                    }
                }
            }
            else
            {
                File.WriteAllText(fileLocate, str);
                if (File.Exists(fileLocate))
                {
                    complete = true;
                }
            }
            if (complete)
            {
                File.WriteAllText(markPath, "0");
            }

            return complete;
        }
        /// <summary>
        /// Reads each Resource under Application/Resources. Priority must be present and numeric,
        /// since the int cast throws otherwise.
        /// </summary>
        private ArrayList parseConfigXML()
        {

            ArrayList list = new ArrayList();
            XElement doc = XElement.Load(fileLocate);
            var elements = doc.Elements("Application");
            foreach (XElement elem in elements)
            {


                var node1s = elem.Elements("Resources").Elements("Resource");
                foreach (XElement node in node1s)
                {

                    resourceInfo rinfo = new resourceInfo();
                    rinfo.Priority = (int)node.Attribute("Priority");
                    rinfo.Update = (string)node.Attribute("Update");
                    rinfo.Uri = (string)node.Element("Uri");
                    rinfo.NameSpace = (string)node.Element("NameSpace");
                    list.Add(rinfo);
                }
            }


            resourceInfoCompare comparer = new resourceInfoCompare();
            list.Sort(comparer);

            return list;

        }

        private class resourceInfo
        {
            public string Uri;
            public string NameSpace;
            public string Update;
            public int Priority;
        }


        private class resourceInfoCompare : IComparer
        {
            /// <summary>
            /// Sorts by descending Priority: priorities 1, 5 and 3 come out as 5, 3 and 1. The
            /// order of equal priorities is not fixed.
            /// </summary>
            public int Compare(System.Object x, System.Object y)
            {
                return ((resourceInfo)y).Priority - ((resourceInfo)x).Priority;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. A missing mark file means a plain pass from index 0 that
        /// fetches only overdue resources; any other value resumes a numbered pass at that index.
        /// </summary>
        private void updateModelFile(System.Object o)
        {
            SArLog.Log("SArUpgrade-updateModelFile");

            string timestr = string.Empty;

            if (!File.Exists(markPath))
            {
                timestr = "-1";
            }
            else
            {
                timestr = File.ReadAllText(markPath);
            }
            int index = int.Parse(timestr);
            ArrayList infoList = parseConfigXML();
            bool useNumber = false;

            if (index != -1)
            {
                useNumber = true;
            }
            else
            {
                index = 0;
            }

            for (int i = index; i < infoList.Count; i++)
            {
                SArLog.Log("SArUpgrade-updateModelFile   i = " + i);
                resourceInfo resource = (resourceInfo)infoList[i];
                bool complete = true;
                // In a numbered pass Update="true" forces a server check; otherwise the sidecar
                // decides through isNeedRemote.
                if (resource.Update != null && resource.Update.Equals("true") && useNumber)
                {
                    complete = SArCache.FromToRemoteServer(nameSpace, resource.Uri);
                }
                else if (SArCache.isNeedRemote(nameSpace, resource.Uri))
                {
                    complete = (SArCache.FromToRemoteServer(nameSpace, resource.Uri));
                }

                // On failure the mark keeps the failed resource's index, so the next run starts
                // there. For example, with three resources and a failure at index 1, the mark
                // reads 1.
                if (!complete)
                {
                    SArLog.Log("SArUpgrade-updateModelFile   caches fail");
                    return;
                }

                if (useNumber)
                {
                    File.WriteAllText(markPath, (i + 1).ToString());
                }




            }


            if (useNumber)
            {
                // A finished numbered pass sets the mark back to -1, so later runs make plain
                // passes until a new config is downloaded.
                File.WriteAllText(markPath, "-1");
            }

        }

    }
}
