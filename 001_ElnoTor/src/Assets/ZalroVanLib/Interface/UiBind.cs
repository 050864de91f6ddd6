/*
 * Two contracts: one exposes Chinese and English names, intro texts and music, the other shows,
 * closes and binds events for that data.
 */
using UnityEngine;
using CybeVan.Core.Tool;

namespace Assets.ZalroVanLib.Interface
{
    public interface IZyWJm
    {
        AudioClip ChMusic { get; }
        AudioClip EnMusic { get; }
        string ChName { get; }
        string EnName { get; }
        string ChPyName { get; }
        string ChIntroText { get; }
        string EnIntroText { get; }
    }
    public interface IUiBind
    {
        void ShowUi(IZyWJm node);
        void CloseUi();
        void BindEvent(IZyWJm node);
    }
}
