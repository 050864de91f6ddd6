/*
 * Loads a resource bind and exposes completion, error, progress and data for callers to poll or
 * wait on. StartLoad resets that state, then either finishes at once from a given bind or runs
 * loadUri as a coroutine over a package request. Instances are pooled: Create takes one from
 * SArCache or builds a new one, and Dispose returns it to the cache.
 */
using UnityEngine;
using ElnoTor.Core;
using System.Collections;
using System;

namespace ElnoTor.Resource
{

	public class SArResourceHelper : IDisposable, ElnoTor.Core.IDisposableEx, ISArCoroutineWait
	{
		SArResourceEntity entity;

		/// <summary>
		/// Gets a value indicating whether this instance is complete.
		/// </summary>
		public bool IsComplete { get; private set; }

		/// <summary>
		/// Gets the error.
		/// </summary>
		/// <value>The error.</value>
		public string Error { get; private set; }

		/// <summary>
		/// Gets the progress.
		/// </summary>
		public float Progress { get; private set; }

		/// <summary>
		/// Gets the data.
		/// </summary>
		public SArResourceBind Data { get; private set; }

		/// <summary>
		/// Gets the coroutine.
		/// </summary>
		/// <value>The coroutine.</value>
		public Coroutine Coroutine { get; private set; }

		internal SArResourceHelper()
		{
			IsComplete = false;
			Error = null;
		}

		/// <summary>
		/// Clears the disposed flag so a pooled instance can be disposed and cached again after
		/// reuse.
		/// </summary>
		void  ElnoTor.Core.IDisposableEx.ReSetDisposable()
		{
			disposed = false;
		}

		internal static SArResourceHelper Create(SArResourceEntity entity)
		{
			// A cached instance is rebound to the new entity each time.
			var obj = SArCache<SArResourceHelper>.Get() ?? new SArResourceHelper();
			obj.entity = entity;
			return obj;
		}

		internal void StartLoad(string nameSpace, string uri, SArResourceBind obj)
		{
			// Reset first so a reused instance keeps no result from its last load.
			IsComplete = false;
			Data = null;
			Error = null;
			Progress = 0.0f;

            if (obj == null)
			{
				// A null bind means the result arrives later, when loadUri finishes.
				Coroutine = SArTaskManager.Run(loadUri(nameSpace, uri));
			}
			else if (obj.Resource == null && obj.NoGameObjectResource == null)
			{
				// A bind with neither resource set is destroyed and reported as an error at once,
				// with no coroutine.
				UnityEngine.Object.Destroy(obj);
				Error = "not set resource bind node ,this  is error ? " + nameSpace + ":" + uri;
				IsComplete = true;
				Data = null;
                Coroutine = null;
			}
			else
			{
				// An existing bind completes synchronously with full progress.
				Data = obj;
				Progress = 1.0f;
				IsComplete = true;
                Coroutine = null;
			}
		}

		IEnumerator loadNullFunc() { yield break; }

		IEnumerator loadUri(string nameSpace, string uri)
		{
			// The using block disposes the request on every exit path, including the early yield
			// break.
			using (var request = ElnoTor.Package.SArPackageObject.GetHelper(nameSpace, uri))
			{
				// wait
				yield return request.Coroutine;

				// error
				if (request.Error != null)
				{
					Error = request.Error;
					Data = null;
					IsComplete = true;
					yield break;
				}
                
				// load
				Data = ((GameObject)(object)request.Data).GetComponent<SArResourceBind>();
				if (Data != null)
				{
					entity.RepleaseNode(Data);
				}
				else
				{
					Error = "Can't load asset bundle";
				}

				// complete
				IsComplete = true;
			}
		}

		#region IDisposable implementation

		public void Dispose()
		{
			Dispose(true);
		}

		private bool disposed = false;

		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					// Only an explicit Dispose returns the instance to the cache; the finalizer
					// path just marks it disposed.
					SArCache<SArResourceHelper>.Set(this);
				}
				disposed = true;
			}
		}

		~SArResourceHelper()
		{
			Dispose(false);
		}

		#endregion
	}
}
