/*
 * Contract for playing a model node on a MonoBehaviour, with optional animation and sound
 * selectors.
 */
using UnityEngine;

namespace Assets.ZalroVanLib.Interface
{
    /// <summary>
    /// 通过控制器对模型节点的播放进行指定
    /// IModelNodePlay 对模型节点播放的指定
    /// </summary>
    public interface IModelNodePlay
    {
        void Play(Assets.ZalroVanLib.Controler.ControlerData.ModelNode node, MonoBehaviour mono, IAnimationSelect ias = null, ISoundSelect soundSelect = null, bool isClick = false);
    }
}
