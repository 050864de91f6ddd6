/*
 * Bundles a sender GameObject with an SArControllerAbstract into a pooled event argument. Create
 * reuses the instance SArCache.Get returns, or constructs one when it returns null. Dispose(true)
 * nulls both references and hands the instance back with Set, while the finalizer only sets the
 * disposed flag. That flag makes repeated Dispose calls do nothing until ReSetDisposable clears
 * it.
 */
using UnityEngine;
using ElnoTor.Controller;
using ElnoTor.VuforiaExtension.ImageTarget;
using ElnoTor.LSharp;
using ElnoTor.Core;


namespace ElnoTor.Event.EventArg
{
    public class SArEventCoordinateArg : System.IDisposable , IDisposableEx , ISArEventArg
    {
         private bool disposed;//檢查是否已經釋放

        public SArControllerAbstract Controllerparameter { get; private set; }
        public GameObject Sender { get; private set; }

        private SArEventCoordinateArg(GameObject go, SArControllerAbstract controllerparameter)
        {
            this.Sender = go;
            this.Controllerparameter = controllerparameter;
        }

        void IDisposableEx.ReSetDisposable()
        {
            disposed = false;
        }
        
        /// <summary>
        /// Being internal, this can be called only from the same assembly. When Get returns null, a
        /// new instance is built; otherwise the cached one simply receives the new go and
        /// controllerparameter.
        /// </summary>
        internal static SArEventCoordinateArg Create(GameObject go , SArControllerAbstract controllerparameter)
        {
            
            //向快取要物件 自行建立
            SArEventCoordinateArg arg = SArCache<SArEventCoordinateArg>.Get();

            if (arg== null)
            {
                arg = new SArEventCoordinateArg(go, controllerparameter);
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
            System.GC.SuppressFinalize(this);
            #endregion
        }

         protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // Recycling happens only on this explicit-dispose path. Skipping Set when
                // disposing is false keeps the finalizer from returning an object to the cache.
                if (disposing == true)
                {
                    //上面的obj 不用釋放
                    this.Sender = null;
                    this.Controllerparameter = null;
                    //將自己丟入cache
                    SArCache<SArEventCoordinateArg>.Set(this);
                }
                disposed = true;
            }

        }

        ~SArEventCoordinateArg()
        {
            Dispose(false);

        }

    }
}
