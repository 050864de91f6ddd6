/*
 * These coroutines turn a BinNodeManager.ResultMessage into live content. A scene-type node writes
 * its data set files under the persistent data path, records them in StaticValue.dataSetPath and
 * then loads its scene. A model-type node loads every GameObject in its asset bundle and
 * instantiates it. The three variants share these steps and differ only in what happens to the
 * instances: DefaultLoadModelInCaches hides them and stores them in PrefabCaches by node Id, while
 * the other two attach them to a StandHandle on the given object, and LoadModel does so only when
 * its image target is detected or tracked. Each must run as a coroutine, because it yields on the
 * async bundle and scene operations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vuforia;
using CybeVan.Core.Tool;
using script.input;

namespace CybeVan.BinNew
{
public static class ModelShow
{

    public static ulong loadSceneId = 0;

    /// <summary>
    /// 默认将模型数据存到缓存中
    /// </summary>
    public static IEnumerator DefaultLoadModelInCaches(BinNodeManager.ResultMessage r, GameObject go)
    {
        // When the result already carries prefabs, nothing is done, so only a fresh load ever goes
        // into the cache.
        if (r.Prefabs == null)
        {
            // Without a node or its bundle there is nothing to load, and the coroutine ends at
            // once.
            if (r.Node == null)
            {
                yield break;
            }
            if (r.Node.Bundle == null)
            {
                yield break;
            }
            if (r.Node.BinType == BinNode.BinNodeType.Scene)
            {
                Assets.Test.WaitUi.ClearUi();
                // Each data entry is written as a pair of files under
                // persistentDataPath/PackagePath, replacing any files with the same names.
                // dataSetPath keeps only the PackagePath-relative xml path, and the node's byte
                // arrays are dropped afterwards.
                if (r.Node.IsUseDataSet)
                {
                    StaticValue.dataSetPath.Clear();
                    foreach (var dt in r.Node.Datas)
                    {
                        StaticValue.dataSetPath.Add(Assets.Script.CybeVan.Adapter.SystemMessageHandle.PackagePath + "/" + dt.xmlFileName);
                        string xmlFilePath = Application.persistentDataPath + "/" + Assets.Script.CybeVan.Adapter.SystemMessageHandle.PackagePath + "/" + dt.xmlFileName;
                        string dataSetFilePath = Application.persistentDataPath + "/" + Assets.Script.CybeVan.Adapter.SystemMessageHandle.PackagePath + "/" + dt.dataSetName;
                        
						if (System.IO.File.Exists (xmlFilePath)) {
							System.IO.File.Delete (xmlFilePath);
						}
						if (System.IO.File.Exists (dataSetFilePath)) {
							System.IO.File.Delete (dataSetFilePath);
						}

                        System.IO.File.WriteAllBytes(xmlFilePath, dt.xmlFile);
                        System.IO.File.WriteAllBytes(dataSetFilePath, dt.dataSetFile);
                    }
                    r.Node.Datas.Clear();
                }
                // A collection runs before the scene switch, and the coroutine resumes only after
                // the async load reports done.
                System.GC.Collect();
                AsyncOperation ansyc = Application.LoadLevelAsync(r.Node.SceneName);
                yield return ansyc;
            }
            else if (r.Node.BinType == BinNode.BinNodeType.Model)
            {
				// Every GameObject asset in the bundle is loaded asynchronously before any of them
				// is instantiated.
				AssetBundleRequest yrb = r.Node.Bundle.LoadAllAssetsAsync<GameObject>();
				yield return yrb;
				List<GameObject> pb = new List<GameObject>();
				foreach (UnityEngine.Object assetObject in yrb.allAssets)
				{
					var obj = Object.Instantiate(assetObject) as GameObject;
					// The asset name is copied back so the instance does not carry the clone
					// suffix that Instantiate adds; PrefabCaches.FindInCaches matches on this
					// name.
					obj.name = assetObject.name;
					pb.Add(obj);
				}
                // The node's config is applied while the instances are still active, and they are
                // then hidden until they are taken from the cache by node Id.
                r.Node.ShowPrefabConfig(pb);
                foreach (var p in pb)
                {
                    p.SetActive(false);
                }
                PrefabCaches.SetCaches(r.Node.Id, pb);
            }
        }
    }

    /// <summary>
    /// This follows the same loading path as DefaultLoadModelInCaches, but go may be null and
    /// nothing is cached. Instances stay active, and when go has a StandHandle and the node is
    /// marked IsInImageTarget, they become children of go and are handed to that StandHandle.
    /// </summary>
    public static IEnumerator NotTrackImageTargetLoadModel(BinNodeManager.ResultMessage r, GameObject go)
    {
        Debug.Log("Not Loat Model.. .............");
        Transform tf = null;
        StandHandle sh = null;
        if (go != null)
        {
            tf = go.transform;
            sh = go.GetComponent<StandHandle>();
        }

        if (r.Prefabs == null)
        {
            if (r.Node == null)
            {
                yield break;
            }
            if (r.Node.Bundle == null)
            {
                yield break;
            }
            if (r.Node.BinType == BinNode.BinNodeType.Scene)
            {
                Assets.Test.WaitUi.ClearUi();
                if (r.Node.IsUseDataSet)
                {
                    CybeVanLogger.LogFormat("data set clear,re dataset number is {0}", StaticValue.dataSetPath.Count);
                    StaticValue.dataSetPath.Clear();
                    foreach (var dt in r.Node.Datas)
                    {
                        StaticValue.dataSetPath.Add(Assets.Script.CybeVan.Adapter.SystemMessageHandle.PackagePath + "/" + dt.xmlFileName);
                        string xmlFilePath = Application.persistentDataPath + "/" + Assets.Script.CybeVan.Adapter.SystemMessageHandle.PackagePath + "/" + dt.xmlFileName;
                        string dataSetFilePath = Application.persistentDataPath + "/" + Assets.Script.CybeVan.Adapter.SystemMessageHandle.PackagePath + "/" + dt.dataSetName;
                        CybeVanLogger.LogFormat("the binnode dataset number is {0}", r.Node.Datas.Count);
						if (System.IO.File.Exists (xmlFilePath)) {
							System.IO.File.Delete (xmlFilePath);
						}
						if (System.IO.File.Exists (dataSetFilePath)) {
							System.IO.File.Delete (dataSetFilePath);
						}

                        System.IO.File.WriteAllBytes(xmlFilePath, dt.xmlFile);
                        System.IO.File.WriteAllBytes(dataSetFilePath, dt.dataSetFile);
                    }
                    CybeVanLogger.LogFormat("clear bin node ........");
                    r.Node.Datas.Clear();
                }
                System.GC.Collect();
                AsyncOperation ansyc = Application.LoadLevelAsync(r.Node.SceneName);
                yield return ansyc;
            }
            else if (r.Node.BinType == BinNode.BinNodeType.Model)
            {
                AssetBundleRequest yrb = r.Node.Bundle.LoadAllAssetsAsync<GameObject>();
                yield return yrb;
                List<GameObject> pb = new List<GameObject>();
                foreach (Object assetObject in yrb.allAssets)
                {
                    var obj = Object.Instantiate(assetObject) as GameObject;
                    obj.name = assetObject.name;
                    pb.Add(obj);
                    if (sh != null && r.Node.IsInImageTarget)
                    {
                        obj.transform.SetParent(tf);
                    }
                }
                if (sh != null && r.Node.IsInImageTarget)
                {
                    sh.SetPrefabs(pb);
                }
                r.Node.ShowPrefabConfig(pb);
            }
        }
        else
        {
			// Prefabs already in the result are reused: they go to the StandHandle when there is
			// one, are reparented only for IsInImageTarget nodes, and are configured in every
			// case.
			if (sh != null)
			{
				sh.SetPrefabs(r.Prefabs);
                foreach (var p in r.Prefabs)
                {
                    if(r.Node.IsInImageTarget){
                        p.transform.SetParent(tf);
                    }
                }
			}
            r.Node.ShowPrefabConfig(r.Prefabs);
        }
    }


    /// <summary>
    /// Unlike the other variants, this one dereferences go at once, so go must be non-null. Because
    /// the status of its ImageTargetAbstractBehaviour is read later, go must also carry that
    /// component.
    /// </summary>
    public static IEnumerator LoadModel(BinNodeManager.ResultMessage r, GameObject go)
    {
        Debug.Log("LoadModel .............");
        StandHandle sh = go.GetComponent<StandHandle>();
        ImageTargetAbstractBehaviour image = go.GetComponent<ImageTargetAbstractBehaviour>();
        if (r.Prefabs == null)
        {
            Debug.Log("LoadModel ............1.");
            if (r.Node == null)
            {
                yield break;
            }
            if (r.Node.Bundle == null)
            {
                yield break;
            }
            if (r.Node.BinType == BinNode.BinNodeType.Scene)
            {
                Assets.Test.WaitUi.ClearUi();
                if (r.Node.IsUseDataSet)
                {
                    StaticValue.dataSetPath.Clear();
                    foreach (var dt in r.Node.Datas)
                    {
                        StaticValue.dataSetPath.Add(Assets.Script.CybeVan.Adapter.SystemMessageHandle.PackagePath + "/" + dt.xmlFileName);
                        string xmlFilePath = Application.persistentDataPath + "/" + Assets.Script.CybeVan.Adapter.SystemMessageHandle.PackagePath + "/" + dt.xmlFileName;
                        string dataSetFilePath = Application.persistentDataPath + "/" + Assets.Script.CybeVan.Adapter.SystemMessageHandle.PackagePath + "/" + dt.dataSetName;
						if (System.IO.File.Exists (xmlFilePath)) {
							System.IO.File.Delete (xmlFilePath);
						}
						if (System.IO.File.Exists (dataSetFilePath)) {
							System.IO.File.Delete (dataSetFilePath);
						}
                       
                        System.IO.File.WriteAllBytes(xmlFilePath, dt.xmlFile);
                        System.IO.File.WriteAllBytes(dataSetFilePath, dt.dataSetFile);
                    }
                    r.Node.Datas.Clear();
                }
                System.GC.Collect();
                AsyncOperation ansyc = Application.LoadLevelAsync(r.Node.SceneName);
                yield return ansyc;
            }
            else if (r.Node.BinType == BinNode.BinNodeType.Model)
            {
                AssetBundleRequest yrb = r.Node.Bundle.LoadAllAssetsAsync<GameObject>();
                yield return yrb;

				// The status is sampled after the bundle finishes loading. If the target was lost
				// in the meantime, the loaded assets are never instantiated and nothing is
				// configured.
				var newStatus = image.CurrentStatus;
				if (newStatus == TrackableBehaviour.Status.DETECTED ||
					newStatus == TrackableBehaviour.Status.TRACKED ||
					newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
				{

	                List<GameObject> pb = new List<GameObject>();
	                foreach (Object assetObject in yrb.allAssets)
	                {
	                    var obj = Object.Instantiate(assetObject) as GameObject;
	                    obj.name = assetObject.name;
	                    pb.Add(obj);

	                    if (sh != null && r.Node.IsInImageTarget)
	                    {
	                        obj.transform.SetParent(sh.transform);
	                    }
	                }
	                if (sh != null && r.Node.IsInImageTarget)
	                {
	                    sh.SetPrefabs(pb);
	                }
	                r.Node.ShowPrefabConfig(pb);
				}
            }
        }
        else
        {
            Debug.Log("LoadModel ............21.");
            // Reused prefabs are reparented under the StandHandle only for IsInImageTarget nodes,
            // and destroyed entries are skipped. They are configured before being passed to
            // SetPrefabs.
            if (sh != null && r.Node.IsInImageTarget)
            {
                foreach (GameObject prefab in r.Prefabs)
                {
                    if (prefab != null)
                        prefab.transform.SetParent(sh.transform);
                }
            }
            r.Node.ShowPrefabConfig(r.Prefabs);

            if (sh != null)
            {
                sh.SetPrefabs(r.Prefabs);
            }
        }

		// This runs after either branch unless an early yield break ended the coroutine. If the
		// target is not detected or tracked at this point, the StandHandle is told that it was
		// lost.
		var newStatus2 = image.CurrentStatus;
		if (newStatus2 != TrackableBehaviour.Status.DETECTED &&
			newStatus2 != TrackableBehaviour.Status.TRACKED &&
			newStatus2 != TrackableBehaviour.Status.EXTENDED_TRACKED)
		{
			if (sh != null)
				sh.DefaultLost();
		}
    }
}
}
