/*
 * Contract for choosing the audio clip for a music node, given a show count.
 */
using UnityEngine;
using Assets.ZalroVanLib.Controler;
using ControlerData = Assets.ZalroVanLib.Controler.ControlerData;


namespace Assets.ZalroVanLib.Interface
{
    /// <summary>
    /// SoundSelect负责指定播放模型声音
    /// </summary>
    public interface ISoundSelect
    {
        AudioClip GetClip(ControlerData.MusicNode node, int showCount);
    }
}
