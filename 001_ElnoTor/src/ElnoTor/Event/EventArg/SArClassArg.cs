/*
 * Wraps a sender GameObject and a reference-typed payload into a reusable event argument that is
 * pooled through SArCache. Create takes the instance Get returns and overwrites its two
 * properties, building a new one only when Get returns null. Dispose clears both references and
 * hands the instance back with Set. The disposed flag makes a second Dispose do nothing, so a
 * reused instance needs ReSetDisposable before its next Dispose can return it.
 */
using UnityEngine;
using ElnoTor.Controller;
using ElnoTor.VuforiaExtension.ImageTarget;
using ElnoTor.LSharp;
using ElnoTor.Core;


namespace ElnoTor.Event.EventArg
{
    /// <summary>
    /// The class constraint on T is what allows Dispose to assign null to parameter.
    /// </summary>
    public class SArClassArg<T> : System.IDisposable , IDisposableEx , ISArEventArg where T: class
    {
        private bool disposed;//檢查是否已經釋放

        public T parameter { get; private set; }
        public GameObject Sender { get; private set; }

        private SArClassArg(GameObject go, T parameter)
        {
            this.Sender = go;
            this.parameter = parameter;
        }

        void IDisposableEx.ReSetDisposable()
        {
            disposed = false;
        }

        public static SArClassArg<T> Create(GameObject go, T parameter)
        {
            
            //向快取要物件 自行建立
            SArClassArg<T> arg = SArCache< SArClassArg<T>>.Get();

            if (arg == null)
            {
                arg = new SArClassArg<T>(go, parameter);
            }
            else
            {
                arg.Sender = go;
                arg.parameter = parameter;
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
                if (disposing == true)
                {
                    //上面的obj 不用釋放
                    this.Sender = null;
                    this.parameter = null;

                    //將自己丟入cache
                    SArCache<SArClassArg<T>>.Set(this);
                }
                disposed = true;
            }

        }

        ~SArClassArg()
        {
            Dispose(false);

        }

    }
}
