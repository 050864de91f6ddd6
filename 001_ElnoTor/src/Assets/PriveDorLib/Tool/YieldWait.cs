/*
 * A pooled custom yield instruction: a coroutine yielding it keeps waiting while the condition
 * returns false and resumes once it returns true, or at once when no condition is set. Get reuses
 * a pooled instance, and Set clears the instance and returns it to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
namespace Assets.PriveDorLib.Tool
{
	public class YieldWait:IEnumerator
	{
		Func<bool> yieldFunc;
		private YieldWait()
		{
			
		}
		private static Queue<YieldWait> caches=new Queue<YieldWait>();
		public static YieldWait Get(Func<bool> overFunc=null)
		{
			YieldWait wait;
			if(caches.Count>0)
			wait=caches.Dequeue();
			else
			wait=new YieldWait();
			wait.yieldFunc=overFunc;
			return wait;
			
		}
		public static void Set(YieldWait wait)
		{
			wait.yieldFunc = null;
			caches.Enqueue(wait);
		}
		public void SetWaitCondition(Func<bool> overFunc)
		{
			this.yieldFunc=overFunc;
		}
		#region IEnumerator implementation
		public bool MoveNext ()
		{
			return yieldFunc!=null?!yieldFunc():true;
		}

		public void Reset ()
		{
			throw new NotSupportedException ();
		}

		public object Current {
			get {
				return yieldFunc==null;
			}
		}
		#endregion
		
	}
}
