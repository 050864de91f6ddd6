/*
 * Contract for callbacks on something being found and lost.
 */
using UnityEngine;

namespace Assets.ZalroVanLib.Interface
{
    public interface IFoundLost
    {
        void Found();
        void Lost();
    }
}
