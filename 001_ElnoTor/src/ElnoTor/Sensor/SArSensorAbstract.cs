/*
 * Defines the sensor base: subclasses implement the lifecycle methods and report completion,
 * detection or load progress by calling the protected raise helpers. Each helper forwards to its
 * event with the sensor itself as sender, and does nothing when no handler is subscribed.
 */
using UnityEngine;
using ElnoTor.Event;

namespace ElnoTor.Sensor
{
	public abstract class SArSensorAbstract : SArBaseAbstract, ISArSensor
	{
		public event SArSensorDelegate OnInitOver;
		public event SArSensorDelegate OnResetOver;
		public event SArSensorDelegate OnDeinitOver;

		public event SArSensorFoundLostDelegate OnFound;
		public event SArSensorFoundLostDelegate OnLost;

		public event SArSensorProgressDelegate OnLoadProgressChange;			

		#region Init
		public abstract void InitSensor ();

		public abstract void StartSensor ();

		public abstract void StopSensor ();

		public abstract void RestoreSensor ();

		public abstract void PauseSensor ();

		public abstract void DeinitSensor ();

		public abstract void ReSetSensor ();
		#endregion

		protected virtual void pOnInitOverEvent ()
		{
			if (OnInitOver != null) {
				OnInitOver (this);
			}
		}

		protected virtual void pOnResetOverEvent ()
		{
			if (OnResetOver != null) {
				OnResetOver (this);
			}
		}

		protected virtual void pOnDeinitOverEvent ()
		{
			if (OnDeinitOver != null) {
				OnDeinitOver (this);
			}
		}

		protected virtual void pOnFoundEvent (SArMetaInf data)
		{
			if (OnFound != null) {
				OnFound (this, data);
			}
		}

		protected virtual void pOnLostEvent (SArMetaInf data)
		{
			if (OnLost != null) {
				OnLost (this, data);
			}
		}

		/// <summary>
		/// Progress is passed through unchanged; the value range and the message text depend on the
		/// caller.
		/// </summary>
		protected virtual void pOnProgress (float progress, string message)
		{
			if (OnLoadProgressChange != null) {
				OnLoadProgressChange (this, progress, message);
			}
		}

		/// <summary>
		/// The default returns null for any requested type; subclasses may override it to return an
		/// extension object.
		/// </summary>
		public virtual T GetExten<T> () where T:class
		{
			return null;
		}
	}
}
