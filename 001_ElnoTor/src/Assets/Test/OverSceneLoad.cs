/*
 * On start, sends one fixed message, with what set to 0, through StaticValue.sendMsg.
 */
using UnityEngine;

namespace Assets.Test
{
	public class OverSceneLoad:MonoBehaviour
	{
		void Start()
		{
			StaticValue.sendMsg("{'what':0,'data':''}");
		}
	}
}
