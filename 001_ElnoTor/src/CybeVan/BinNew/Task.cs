/*
 * Hidden singleton MonoBehaviour that hosts coroutines for other classes; it survives scene loads
 * and stops all of them on quit.
 */
using UnityEngine;
using CybeVan.Core;
using CybeVan.Core.Tool;

namespace CybeVan.BinNew
{
    /// <summary>
    /// 一个启动的对象
    /// </summary>
    public class Task : SingletionUnity3d<Task>
    {
        protected override void Init()
        {
            DontDestroyOnLoad(gameObject);
            gameObject.hideFlags = HideFlags.HideInHierarchy;
            base.Init();
        }
        protected override void Quit()
        {
            base.Quit();
            StopAllCoroutines();
        }
    }
}
