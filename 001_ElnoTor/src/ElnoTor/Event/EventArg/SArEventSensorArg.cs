/*
 * Event argument carrying a sending GameObject and its SArMetaInf. Create takes an instance from
 * SArCache or builds one, and Dispose hands it back for reuse. Dispose clears both properties
 * before caching, so a cached instance holds no references to the old sender or metadata.
 */
using System;

using UnityEngine;

using ElnoTor.Core;
using ElnoTor.Sensor;


namespace ElnoTor.Event.EventArg
{
	public class SArEventSensorArg : IDisposableEx, ISArEventArg
	{
		#region Private Methods

		private bool	disposed;

		private SArEventSensorArg( GameObject go, SArMetaInf meta )
		{
			Sender	= go;
			Meta	= meta;
		}

		/// <summary>
		/// Resets the guard so a reused instance goes back to the cache on its next Dispose.
		/// </summary>
		void IDisposableEx.ReSetDisposable()
		{
			disposed = false;
		}

		#endregion


		#region Public Properties

		public GameObject	Sender		{ get; private set; }

		public SArMetaInf	Meta		{ get; private set; }

		#endregion


		#region Public Methods

		public static SArEventSensorArg Create(GameObject go, SArMetaInf meta)
		{
			SArEventSensorArg arg = SArCache<SArEventSensorArg>.Get( );

			// New instances get the values through the constructor; cached ones have both
			// properties set directly.
			if( arg == null )
				arg = new SArEventSensorArg( go, meta );
			else
			{
				arg.Sender	= go;
				arg.Meta	= meta;
			}

			return arg;
		}

		#region IDisposable methods

		public void Dispose( )
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		#endregion

		protected virtual void Dispose( bool disposing )
		{
			if( !disposed )
			{
				if( disposing )
				{
					Sender	= null;
					Meta	= null;

					SArCache<SArEventSensorArg>.Set( this );
				}

				disposed = true;
			}
		}

		#endregion


		#region Destructor

		/// <summary>
		/// Runs only when Dispose was never called, because Dispose suppresses finalization; this
		/// path leaves the cache alone.
		/// </summary>
		~SArEventSensorArg( )
		{
			Dispose( false );
		}

		#endregion
	}
}
