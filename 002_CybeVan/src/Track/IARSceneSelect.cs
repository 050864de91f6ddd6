using System.Collections.Generic;
using CybeVan.Scene;

namespace CybeVan.Track
{
    /// <summary>
    /// 场景选择: picks the scene a card opens out of its scenes, by mode and by how many times the
    /// card has been found.
    /// </summary>
    public interface IARSceneSelect
    {
        ARScene GetScene(List<ARScene> scenes, ARSceneSelectMode selectMode, int showCount);
    }
}
