/*
 * Event argument for screen rotation that carries a sender, reports the current screen orientation
 * and returns itself to the SArCache pool when disposed.
 */
using System;
using ElnoTor.Controller;
using ElnoTor.Core;
using ElnoTor.Event;
using UnityEngine;

namespace ElnoTor.ComponentController
{
    public class SArScreenRotationArg : IDisposable, IDisposableEx, ISArEventArg
    {
        private bool disposedValue = false;

        public GameObject Sender { get; private set; }

        public SArScreenRotationArg(GameObject sender)
        {
            this.Sender = sender;
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        void IDisposableEx.ReSetDisposable()
        {
            this.disposedValue = false;
        }

        /// <summary>
        /// Read from Screen at each access, so it gives the orientation at that moment, not at
        /// construction.
        /// </summary>
        public ScreenOrientation ScreenOrientation
        {
            get
            {
                return Screen.orientation;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag lets repeated Dispose calls return the instance to the pool only once,
            // until ReSetDisposable clears it.
            if (!disposedValue)
            {
                if (disposing)
                {
                    SArCache<SArScreenRotationArg>.Set(this);
                }

                disposedValue = true;
            }
        }
    }
}
