/*
 * Lists response states, numbered 0 to 3: begin, success, fail and cancel.
 */
using UnityEngine;

namespace cn.sharesdk.unity3d
{      
	public enum ResponseState
	{
		Begin = 0, Success= 1, Fail = 2, Cancel = 3
	}	
}
