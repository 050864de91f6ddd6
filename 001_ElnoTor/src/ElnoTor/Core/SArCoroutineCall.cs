/*
 * Hands a subclass's pDoAction to SArTaskManager as soon as the object is built. It also acts as
 * an IEnumerator, so another coroutine can yield it and wait. MoveNext keeps returning true until
 * the wrapper coroutine sets IsComplete after pDoAction has been run through.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ElnoTor.Core
{
    public class SArCoroutineCall : IEnumerator
    {
        public SArCoroutineCall()
        {
            this.IsComplete = false;
            this.Error = null;
            this.Progress = 0;

            // Hands pDoAction to SArTaskManager from the base constructor, before any subclass
            // constructor body runs.
            this.startCoroutine();
        }

        public bool IsComplete { get; protected set; }

        /// <summary>
        /// Error and Progress keep null and 0 unless a subclass sets them, because this class never
        /// updates them.
        /// </summary>
        public string Error { get; protected set; }

        public float Progress { get; protected set; }

        protected virtual IEnumerator pDoAction()
        {
            // The default yields nothing, so the call completes as soon as its task has been run
            // through.
            yield break;
        }

        /// <summary>
        /// 启动协程
        /// </summary>
        private void startCoroutine()
        {
            SArTaskManager.Run(coroutineRun());
        }

        private IEnumerator coroutineRun()
        {
            // IsComplete flips only after the yielded task for pDoAction returns control here.
            yield return SArTaskManager.Run(pDoAction());
            this.IsComplete = true;
        }

        public object Current
        {
            // Always null, so a waiting caller gets no value from any step.
            get { return null; }
        }
        public bool MoveNext()
        {
            // Advances nothing itself and only reports whether pDoAction is still pending.
            return !this.IsComplete;
        }
        public void Reset()
        {

        }
    }


}
