using UnityEngine;
namespace Assets.PriveDorLib.Tool
{
	/// <summary>
	/// The object that runs the library's coroutines (SubjectNotify.NotifyAnsync).
	/// </summary>
	public class TaskManager:Singletion<TaskManager>
	{
	}
}
