using UnityEngine;

namespace Assets.ZalroVanLib.Interface
{
    /// <summary>
    /// Bilingual content for one model together with the volume of each language's sound.
    /// </summary>
    public interface ICuckooDataChild : IZyWJm
    {
        float ChVolume { get; }
        float EnVolume { get; }
    }
}
