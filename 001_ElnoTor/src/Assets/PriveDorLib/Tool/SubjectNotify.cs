/*
 * An observer registry keyed by sender type. Notify calls UpdateObserver on each observer
 * registered for exactly typeof(T), then an optional completion callback. NotifyAnsync does the
 * same from a coroutine on the TaskManager singleton.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace Assets.PriveDorLib.Tool
{
	public partial class SubjectNotify:Singletion<SubjectNotify>
	{
		public interface IObserver<T>:IObserverBase
		{
			void UpdateObserver(T sender,INotifyArg arg);
		}
		public interface INotifyArg
		{
			bool IsNotify<T>();
		}
		Dictionary<System.Type,HashSet<IObserverBase>> data=new Dictionary<System.Type, HashSet<IObserverBase>> ();
		protected override void OnDestroy ()
		{
			foreach (var item in data) {
				item.Value.Clear();
			}
			data.Clear ();
		}
		public void AddObserver<T>(IObserver<T> observer)
		{
			HashSet<IObserverBase> observers=null;
			// One set per type keeps an observer from being registered twice; removing one that
			// was never added does nothing.
			if (data.TryGetValue (typeof(T),out observers)==false) {
				observers=new HashSet<IObserverBase>();
				data.Add(typeof(T),observers);
			}
			if (!observers.Contains (observer)) {
				observers.Add(observer);
			}
			
		}
		public void RemoveObserver<T>(IObserver<T> observer)
		{
			HashSet<IObserverBase> observers=null;
			if (data.TryGetValue (typeof(T), out observers)) {
				observers.Remove (observer);
			}
		}
		public void NotifyAnsync<T>(T sender,INotifyArg arg,System.Action overAction=null)
		{
			Singletion<TaskManager>.Instance.StartCoroutine (runNotify(sender, arg, overAction));
		}
		public void Notify<T>(T sender ,INotifyArg arg , System.Action overAction=null)
		{
			HashSet<IObserverBase> observers=null;
			if (data.TryGetValue (typeof(T), out observers)==false) {
				return;
			}
			// Iterates over a copy, so observers can add or remove registrations from inside their
			// callback.
			foreach (var item in new List<IObserverBase>(observers)) {
				var os=item as IObserver<T>;
				os.UpdateObserver(sender,arg);
			}
			if (overAction != null) {
				overAction();
			}
		}
		IEnumerator runNotify<T>(T sender ,INotifyArg arg , System.Action overAction)
		{
			HashSet<IObserverBase> observers=null;
			if (data.TryGetValue (typeof(T), out observers)==false) {
				yield break;
			}
			// Yielding a non-null value waits one frame, so observers run on the next frame and
			// overAction on the frame after.
			yield return 1;
			foreach (var item in observers) {
				var os=item as IObserver<T>;
				os.UpdateObserver(sender,arg);
			}
			yield return 1;
			if (overAction != null) {
				overAction();
			}
		}
		protected override void OnApplicationQuit ()
		{
			base.OnApplicationQuit ();
		}
	}
}
