/*
 * Carries sensor metadata (SArMetaInf) and the sending object as an event argument, and recycles
 * instances through a static queue. Create is internal to the assembly and reuses a queued
 * instance when one exists. An explicit Dispose queues the instance once, while the finalizer only
 * sets the disposed flag.
 */
namespace ElnoTor.Controller
{
	using ElnoTor.Core;
	using ElnoTor.Event;
	using ElnoTor.Sensor;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// 传感器参数
	/// </summary>
	public class SArControllerPamramSensor : System.IDisposable, IDisposableEx, ISArEventArg
	{
		private bool disposed;
		public SArControllerPamramSensor() { }

		static Queue<SArControllerPamramSensor> caches = new Queue<SArControllerPamramSensor>();
		void IDisposableEx.ReSetDisposable()
		{
			this.disposed = false;
		}

		/// <summary>
		/// 传感器信息
		/// </summary>
		public SArMetaInf Meta { get; private set; }

		internal static SArControllerPamramSensor Create(GameObject sender, SArMetaInf meta)
		{
			// An empty queue yields a fresh instance; otherwise the oldest returned instance is
			// reused, with Meta and Sender overwritten.
			SArControllerPamramSensor d = caches.Count == 0 ? new SArControllerPamramSensor() : caches.Dequeue();
			d.Meta = meta;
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
					caches.Enqueue(this);
				}
				this.disposed = true;
			}
		}
		~SArControllerPamramSensor()
		{
			this.Dispose(false);
		}
		/// <summary>
		/// 发送对象
		/// </summary>
		public GameObject Sender
		{
			get;
			private set;
		}
	}
}
