/*
 * Attaches any values to any Unity object through a dictionary held by a single scene component;
 * the extension methods read and write it through its indexer. Setting data again for the same
 * object replaces the array, and reading an object with no data returns null.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Assets.PriveDorLib.Tool
{
	public class DataCache:Singletion<DataCache>
	{
		public  Dictionary<UnityEngine.Object,object[]> cacheDatas=new Dictionary<UnityEngine.Object, object[]> ();
		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			cacheDatas.Clear ();
			cacheDatas = null;
		}
		public  object[] this[UnityEngine.Object obj]
		{
			get 
			{
				object[] objs=null;
				if (cacheDatas.TryGetValue (obj, out objs)) {
					return objs;
				} else {
					return null;
				}
				
			}
			set
			{
				cacheDatas [obj] = value;
			}
			
		}
	}
	public static class ObjectAdditionData
	{
		public static void SetAdditionData(this UnityEngine.Object target,params object[] data)
		{
			Singletion<DataCache>.Instance [target] = data;
		}
		public static object[] GetAdditionData(this UnityEngine.Object target)
		{
			return Singletion<DataCache>.Instance [target];
		}
	}
}
