/*
 * Contract for picking a model animation from the count, click state and show count.
 */
using UnityEngine;
using Assets.ZalroVanLib.Controler;


namespace Assets.ZalroVanLib.Interface
{
    /// <summary>
    /// AnimationSelect负责指定播放模型动画
    /// </summary>
    public interface IAnimationSelect
    {
        int Select(int animCount, bool isClick, int clickCount, int showCount);
    }
}
