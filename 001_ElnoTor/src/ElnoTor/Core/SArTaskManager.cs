using System.Collections;
using UnityEngine;

namespace ElnoTor.Core
{
    /// <summary>
    /// The framework's coroutine host: one object kept across scene loads, so work started here
    /// does not depend on the object that asked for it being active.
    /// </summary>
    public class SArTaskManager : SArSingletionUnity<SArTaskManager>
    {
        protected override void pInit()
        {
            base.pInit();
            DontDestroyOnLoad(gameObject);
        }

        public static Coroutine Run(IEnumerator routine)
        {
            return Instance.StartCoroutine(routine);
        }

        public static void Stop(Coroutine coroutine)
        {
            if (coroutine != null)
            {
                Instance.StopCoroutine(coroutine);
            }
        }
    }
}
