/*
 * Pairs a sender GameObject with an ISArScriptController as an event argument whose instances are
 * recycled through SArCache. Create fills a cached instance or a new one, and Dispose clears both
 * references and returns the instance with Set. The disposed flag lets only the first Dispose run
 * until ReSetDisposable clears it again.
 */
using UnityEngine;
using ElnoTor.Controller;
using ElnoTor.VuforiaExtension.ImageTarget;
using ElnoTor.LSharp;
using ElnoTor.Core;


namespace ElnoTor.Event.EventArg
{
    public class SArCoordinateControllerArg : System.IDisposable , IDisposableEx , ISArEventArg
    {
         private bool disposed;//檢查是否已經釋放

        public ISArScriptController Controllerparameter { get; private set; }
        public GameObject Sender { get; private set; }

        private SArCoordinateControllerArg(GameObject go, ISArScriptController controllerparameter)
        {
            this.Sender = go;
            this.Controllerparameter = controllerparameter;
        }

        void IDisposableEx.ReSetDisposable()
        {
            disposed = false;
        }
        
        /// <summary>
        /// The constructor is private, so callers outside the class get instances only through this
        /// method. A cached instance keeps its disposed state here, so ReSetDisposable alone
        /// decides whether its next Dispose takes effect.
        /// </summary>
        public static SArCoordinateControllerArg Create(GameObject go , ISArScriptController controllerparameter)
        {
            
            //向快取要物件 自行建立
            SArCoordinateControllerArg arg = SArCache<SArCoordinateControllerArg>.Get();

            if (arg== null)
            {
                arg = new SArCoordinateControllerArg(go, controllerparameter);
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
                // Only an explicit Dispose reaches this branch and recycles the instance. The
                // finalizer path skips it and only sets the flag.
                if (disposing == true)
                {
                    //上面的obj 不用釋放
                    this.Sender = null;
                    this.Controllerparameter = null;
                    //將自己丟入cache
                    SArCache<SArCoordinateControllerArg>.Set(this);
                }
                disposed = true;
            }

        }

        ~SArCoordinateControllerArg()
        {
            Dispose(false);

        }

    }
}
