using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Values shared by the package that is open (set by ARStart.GoToScene) and the bridge to the
/// native app. Lua reads and writes the same members through StaticValueWrap.
/// </summary>
public static class StaticValue
{
	public static bool isLock;
	public static int trakingNumber;
	public static List<string> dataSetPath = new List<string>();
	public static string packagePath;
	public static Dictionary<string, Target> targets = new Dictionary<string, Target>();
	public static ulong importBinId;
	public static string importBindPath;
	public static ulong uiResBindId;

	/// <summary>
	/// Hands a JSON message ({'what':N,'data':...}) to the native app, as SArFramework.SendMessage does.
	/// </summary>
	public static void sendMsg(string msg)
	{
		using (AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject activity = cls.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				activity.Call("unityMessageHandler", msg);
			}
		}
	}

	/// <summary>
	/// The augmentation path that configs.xml gives the target, or null for a target it does not name.
	/// </summary>
	public static string getAugmentationPath(string targetName)
	{
		Target target;
		if (targets != null && targetName != null && targets.TryGetValue(targetName, out target))
		{
			return target.augmentationPath;
		}
		return null;
	}
}
