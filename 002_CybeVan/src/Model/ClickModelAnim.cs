/*
 * Plays a chosen clip on the enclosing ARModel when this object or something below it is clicked.
 * ClickObject is hooked to ARStandInput while enabled and unhooked on disable. A click counts only
 * when the nearest ClickModelAnim found upward from the hit object is this one.
 */
using CybeVan.Core.Input;
using CybeVan.Core.Tool;
using UnityEngine;

namespace CybeVan.Model
{
    //点击后播放动画
    public class ClickModelAnim : MonoBehaviour
    {
        [SerializeField]
        private AnimationClip playClip;

        private void Start()
        {

        }

        void Update()
        {

        }

        public void OnDisable()
        {
            Singletion<ARStandInput>.Instance.OnClickObject -= ClickObject;
        }

        public void OnEnable()
        {
            Singletion<ARStandInput>.Instance.OnClickObject += ClickObject;
        }

        private void ClickObject(GameObject gameObject, Vector2 position)
        {
            //判断点击的位置是否属于管理类
            if (Core.Tool.CybeVanTool.FindToParentComponent<ClickModelAnim>(gameObject) == this)
            {
                if (playClip != null)
                {
                    ARModel model = Core.Tool.CybeVanTool.FindToParentComponent<ARModel>(base.gameObject);
                    if (model != null)
                        model.PlayAnim(playClip);
                }
            }
        }
    }
}
