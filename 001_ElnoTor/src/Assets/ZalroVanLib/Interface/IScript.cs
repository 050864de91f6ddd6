/*
 * Contract mirroring MonoBehaviour lifecycle calls, plus a settable prefab.
 */
using UnityEngine;

namespace Assets.ZalroVanLib.Interface
{
    public interface IScript
    {
        GameObject Prefab { set; }
        void Update();
        void Start();
        void OnEnable();
        void OnDisable();
        void OnDestroy();
    }
}
