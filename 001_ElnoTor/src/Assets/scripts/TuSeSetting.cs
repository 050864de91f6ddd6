/*
 * Holds, on a loaded model prefab, the objects that receive the captured camera image.
 */
namespace Assets.scripts
{
    /// <summary>
    /// 用于设置获取动态加载场景的
    /// </summary>
    public class TuSeSetting: UnityEngine.MonoBehaviour
    {
        public UnityEngine.GameObject[] mRenders;
    }
}
