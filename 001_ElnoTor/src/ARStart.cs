/*
 * Starts an AR package. On wake it unloads every cached asset bundle and unused asset. GoToScene
 * takes a JSON message naming a package folder, reads that folder's configs.xml under the
 * persistent data path and stores its paths, targets and ids in StaticValue. A positive binId
 * sends control to LoadBinScene, which runs the BinNodeManager steps in turn. Otherwise DownLoad
 * loads the scene bundle and opens the scene named by the last segment of its path, while a debug
 * path first copies the package from StreamingAssets into persistent storage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Assets.scripts;
using Assets.Test;
using LitJson;
using CybeVan.BinNew;
using CybeVan.Core.Tool;
using UnityEngine;
using Object = System.Object;

public class ARStart : MonoBehaviour
{
	/// <summary>
	/// Runs before Start, so bundles still cached in AssetBundleManager are unloaded with their
	/// objects before any package loads.
	/// </summary>
	void Awake()
	{
		AssetBundleManager.clear();
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	// Use this for initialization
	void Start ()
	{

	}
	
	//only for debug
	private void DebugIos(string packageName)
	{
		//将包从StreamingAssets解压到指定目录
		String localPath = Application.persistentDataPath + "/" + packageName;
		if (Directory.Exists(localPath))////如果文件夹已经存在，先删除掉，确保覆盖原有文件
		{
			// File.Copy in copyAll does not overwrite and throws if a target file exists, so the
			// old copy must go first.
			Directory.Delete(localPath,true);
		}
		copyAll(Application.streamingAssetsPath + "/" + packageName, localPath);
		//值为资源包所在目录StreamimgAssets
		GoToScene("{'packagePath':'"+packageName + "/"+ "'}");
	}

	private void copyAll(string src, string dst) {
		Debug.LogFormat("src is {0} \n .... dst is {1} \n",src,dst);

		// So first we check if dst is a directory, and create it if not:
		if (!Directory.Exists(dst))
		{
			Directory.CreateDirectory(dst);
		}

		// Then we loop over all files in src, and copy each into dst:
		foreach (string file in Directory.GetFiles(src)) {
			File.Copy(file, dst + "/" + Path.GetFileName(file));
			Debug.LogFormat("ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ copy file {0} to {1} \n",file, dst + "/" + Path.GetFileName(file));
		}

		// Then we loop over all subdirs in src, and recursively call our copyAll function:
		foreach (string subdir in Directory.GetDirectories(src)) {
			copyAll(subdir, dst + "/" + Path.GetFileName(subdir));
		}
	}

	/// <summary>
	/// 通过包路径和target类型加载当前页面
	/// </summary>
	/// <param name="msg">示例： {'packagePath':'arpackage/vuforia','target':'Geomagnetism'}</param>
	private void GoToScene(String msg)
	{
		SystemAdapter.Init();
		Debug.LogFormat("ZZZZZZZZZZZZZZZZZZ GOTO Scene");
		JsonData js = JsonMapper.ToObject(msg);
		String path = (String)js["packagePath"];
		//不知道什么原因calture path 会多一个/在上面的数据中
		if (string.Equals(path.Substring(path.Length-1,1),"/"))
		{
			// Only one trailing slash is removed, so "pkg/" becomes "pkg" for parseXML and
			// StaticValue.packagePath.
			path = path.Substring(0,path.Length-1);
		}
		//读取配置文件
		Package package = parseXML(path);
		StaticValue.packagePath = path;
		StaticValue.targets = package.targets;
        //初始化模型下载器
        SystemAdapter.SystemHandler.ResetAssetBundlerDown();
		// parseXML resets importBinId and sets it only from a valid binId, so a package without
		// one takes the scene bundle branch.
		if (StaticValue.importBinId >0)
		{
			StartCoroutine(LoadBinScene());
		}
		else
		{
			StartCoroutine(DownLoad(package.scenePath));
		}
	}
	
	//parse XML file
	private Package parseXML(String path)
	{
		Package package = new Package();
		// Each package states its own binId; one without it loads its scene bundle.
		StaticValue.importBinId = 0;
		string localSceneFile = Application.persistentDataPath + "/" + path +"/configs.xml";
		// Without configs.xml the package is returned as constructed, and importBinId stays 0.
		if (File.Exists(localSceneFile))
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(localSceneFile);
			XmlNodeList nodeList = doc.SelectSingleNode("package").ChildNodes;	
			foreach (XmlElement xe in nodeList)
			{
				Debug.Log("NAME :" + xe.Name);
				if (xe.Name == "sceneName")
				{
					package.scenePath = path + "/" + xe.InnerText;
				} else if (xe.Name == "dataSetName")
				{
					// Blank names are skipped, and paths are appended without clearing dataSetPath
					// first.
					if (!String.IsNullOrEmpty(xe.InnerText.Trim()) )
					{
						//将dataset文件名写入到对应的容器中
						StaticValue.dataSetPath.Add(path + @"/" + xe.InnerText);
					}
				} else if (xe.Name == "binId")
				{
					// A failed TryParse leaves importBinId at 0, so that package loads its scene
					// bundle instead.
					if (!UInt64.TryParse(xe.InnerText,out StaticValue.importBinId))
					{
						Debug.Log("can't parse importBinid,this field is not vaild");
					}else{Debug.Log("parse id is " + StaticValue.importBinId);}
				}else if (xe.Name == "uiId")
				{
					UInt64 ui;
					// Parsed into a local so a bad value leaves WaitUi.UiId as it was.
					if (!UInt64.TryParse(xe.InnerText,out ui))
					{
						Debug.Log("can't parse importBinid,this field is not vaild");
					}else{ WaitUi.UiId = ui;} 
				}else if(xe.Name=="importBindPath")
				{
					StaticValue.importBindPath=Application.persistentDataPath + @"/" + path + "/"+xe.InnerText;
				}
				else if (xe.Name == "targets")
				{
					Dictionary<String,Target> targets = new Dictionary<String, Target>();
					//target list
					foreach (XmlElement tso in xe.ChildNodes)
					{
						if (tso.Name == "target")
						{
							Target target = new Target();
							foreach (XmlElement child in tso.ChildNodes)
							{
								if (child.Name == "targetName")
								{
									target.targetName = child.InnerText;
								}else if (child.Name == "augmentationPath")
								{
									target.augmentationPath = child.InnerText.Trim();
								}
							}
							// Dictionary.Add throws on a repeated targetName.
							targets.Add(target.targetName,target);
							Debug.Log("targetName: "+ target.targetName);
						}
					}
					package.targets = targets;
				}
			}
		}
		return package;
	}
	
	IEnumerator DownLoad(string scenePath)
	{
		string name = string.Empty;
		var strs = scenePath.Split('/');
		if (strs.Length>1)
		{
			// "arpackage/vuforia/Geomag" gives "Geomag"; a path without '/' leaves the name empty.
			name = strs[strs.Length - 1];
		}
		using (WWW www = new WWW("file://" + Application.persistentDataPath + "/" + scenePath))
		{
			yield return www;
			if (www.error!=null)
			{
				// The failure is reported through sendMsg before the exception ends the coroutine.
				StaticValue.sendMsg("{'what':-1,'data':''}");
				throw new Exception("WWW download had an error:" + www.error);
			}
			// Reading assetBundle loads the bundle, which lets LoadLevel find the scene by name.
			AssetBundle bundle = www.assetBundle;
			Debug.Log("start load scene...");
			Application.LoadLevel(name);
		}
	}

	IEnumerator LoadBinScene()
	{
		Debug.Log("start load Binid...");
		//清除掉之前遗留的数据
		BinNodeManager.Clearn();
		BinNodeManager.ResultState state =new BinNodeManager.ResultState() { IsSuccess = true};
		// Each step is yielded, so config, tracking and the bin package run strictly one after
		// another on Task.Instance.
		yield return Task.Instance.StartCoroutine(BinNodeManager.Instance.LoadConfig());
		yield return Task.Instance.StartCoroutine(BinNodeManager.Instance.UpbindNodeTrack(StaticValue.importBinId, RemoteIdRequest.Instance));
		Debug.Log("up track over.....");
		yield return Task.Instance.StartCoroutine(BinNodeManager.Instance.GetBinPackage(StaticValue.importBinId,RemoteIdRequest.Instance,ModelShow.NotTrackImageTargetLoadModel,null,state,false));
		Debug.Log("get bin over.....");
		// state goes to GetBinPackage and is read only after it finishes; failure sends the same
		// message as a failed scene download.
		if (!state.IsSuccess)
		{
			StaticValue.sendMsg("{'what':-1,'data':''}");
		}
	}
}
