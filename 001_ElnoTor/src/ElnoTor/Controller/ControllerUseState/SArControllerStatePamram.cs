/*
 * Carries an old and a new integer state plus the sending object for a state-change event, and
 * pools instances in a static queue owned by this class. Create dequeues a spare instance, or
 * builds one when the queue is empty, and an explicit Dispose enqueues it once.
 */
namespace ElnoTor.Controller.ControllerUseState
{
	using ElnoTor.Core;
	using ElnoTor.Event;
	using UnityEngine;
	using System.Collections.Generic;
	/// <summary>
	/// 状态参数
	/// </summary>
	public class SArControllerStatePamram : System.IDisposable, IDisposableEx, ISArEventArg
	{

		private bool disposed;
		public SArControllerStatePamram() { }
		/// <summary>
		/// Shared by all instances with no locking, and both Create and Dispose modify it.
		/// </summary>
		static Queue<SArControllerStatePamram> caches = new Queue<SArControllerStatePamram>();

		void IDisposableEx.ReSetDisposable()
		{
			this.disposed = false;
		}

		/// <summary>
		/// 新状态
		/// </summary>
		public int NewState { get; private set; }

		/// <summary>
		/// 旧状态
		/// </summary>
		public int OldState { get; private set; }


		public static SArControllerStatePamram Create(GameObject sender, int oldState, int newState)
		{
			SArControllerStatePamram d = caches.Count == 0 ? new SArControllerStatePamram() : caches.Dequeue();
			d.NewState = newState;
			d.OldState = oldState;
			d.Sender = sender;
			return d;
		}
		/// <summary>
		/// 释放参数
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					// The finalizer path skips this, so a collected object never returns to the
					// queue.
					caches.Enqueue(this);
				}
				this.disposed = true;
			}
		}
		~SArControllerStatePamram()
		{
			this.Dispose(false);
		}
		/// <summary>
		/// 发送对象
		/// </summary>
		public GameObject Sender { get;private set; }
	}

}
