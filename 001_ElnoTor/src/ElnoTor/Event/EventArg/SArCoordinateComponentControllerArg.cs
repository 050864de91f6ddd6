/*
 * Carries a sender GameObject together with an ISArComponentController through an event, recycling
 * instances through SArCache instead of allocating each time. Create reuses the instance Get hands
 * back and overwrites Sender and Controllerparameter, constructing one only when Get yields null.
 * Dispose(true) nulls both references and returns the instance with Set. After that, the disposed
 * flag blocks further Dispose calls until ReSetDisposable clears it.
 */
using UnityEngine;
using ElnoTor.Controller;
using ElnoTor.VuforiaExtension.ImageTarget;
using ElnoTor.LSharp;
using ElnoTor.Core;


namespace ElnoTor.Event.EventArg
{
    public class SArCoordinateComponentControllerArg : System.IDisposable , IDisposableEx , ISArEventArg
    {
         private bool disposed;//檢查是否已經釋放

        public ISArComponentController Controllerparameter { get; private set; }
        public GameObject Sender { get; private set; }

        private SArCoordinateComponentControllerArg(GameObject go, ISArComponentController controllerparameter)
        {
            this.Sender = go;
            this.Controllerparameter = controllerparameter;
        }

        void IDisposableEx.ReSetDisposable()
        {
            disposed = false;
        }
        
        public static SArCoordinateComponentControllerArg Create(GameObject go , ISArComponentController controllerparameter)
        {
            
            //向快取要物件 自行建立
            SArCoordinateComponentControllerArg arg = SArCache<SArCoordinateComponentControllerArg>.Get();

            if (arg== null)
            {
                arg = new SArCoordinateComponentControllerArg(go, controllerparameter);
            }
            else
            {
                arg.Sender = go;
                arg.Controllerparameter = controllerparameter;
            }

            return arg;

        }
        public void Dispose()
        {

            #region 束
            Dispose(true);
            // Once Dispose has run, the finalizer is skipped, so the GC makes no extra
            // finalization pass for this instance.
            System.GC.SuppressFinalize(this);
            #endregion
        }

         protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing == true)
                {
                    //上面的obj 不用釋放
                    this.Sender = null;
                    this.Controllerparameter = null;
                    //將自己丟入cache
                    SArCache<SArCoordinateComponentControllerArg>.Set(this);
                }
                disposed = true;
            }

        }

        /// <summary>
        /// The finalizer passes false, so it only marks the instance disposed. It never calls Set,
        /// so an instance that was never disposed is not put back into the cache.
        /// </summary>
        ~SArCoordinateComponentControllerArg()
        {
            Dispose(false);

        }

    }
}
