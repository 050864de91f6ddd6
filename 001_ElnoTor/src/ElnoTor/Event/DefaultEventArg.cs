/*
 * Event argument carrying the sending GameObject. Create gets an instance from SArCache and
 * Dispose hands it back, so later Create calls can reuse it instead of allocating.
 */
using UnityEngine;
using System;

using ElnoTor.Core;


namespace ElnoTor.Event
{
	public class DefaultEventArg : IDisposableEx, ISArEventArg
	{
		#region Private Methods

		private bool			disposed;

		private DefaultEventArg() { }

		/// <summary>
		/// Clears the disposed flag; without this, a reused instance would skip its Dispose body
		/// and never go back to the cache.
		/// </summary>
		void IDisposableEx.ReSetDisposable()
		{
			disposed = false;
		}

		#endregion


		#region Public Methods

		public static ISArEventArg Create(GameObject go)
		{
			DefaultEventArg arg;

			// A null from the cache means a new instance is made; Sender is assigned in both
			// cases.
			arg				= SArCache<DefaultEventArg>.Get( ) ?? new DefaultEventArg( );
			arg.Sender		= go;

			return arg;
		}

		#endregion


		#region Public Properties

		public GameObject	Sender	{ get; private set; }

		#endregion


		#region IDisposable implementation

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion


		#region IDisposable wrapper

		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				// Only an explicit Dispose returns the instance to the cache; the finalizer passes
				// false and just marks it disposed.
				if (disposing)
				{
					SArCache<DefaultEventArg>.Set( this );
				}

				disposed = true;
			}
		}

		#endregion


		#region Destructor

		~DefaultEventArg()
		{
			Dispose(false);
		}

		#endregion

	}
}
