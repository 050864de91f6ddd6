/*
 * Keeps one component alive across scene loads, so coroutines started on it continue running.
 */
using UnityEngine;

namespace CybeVan.Core.Tool
{
    public class TaskManager : SingletionUnity3d<TaskManager>
    {
        protected override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(this.gameObject);
        }
    }
}
