using System;
using UnityEngine;

namespace CybeVan.Attribute.General
{
    /// <summary>
    /// 多行文本属性
    /// </summary>
    public class MultilineStringAttribute : BaseAttribute
    {
        /// <summary>
        /// 控件最大宽度
        /// </summary>
        public float MaxWidth { get; private set; }

        /// <summary>
        /// 控件高度
        /// </summary>
        public float Height { get; private set; }

        /// <summary>
        /// 控件初始化
        /// </summary>
        /// <param name="label">标签</param>
        /// <param name="maxwidth">首选宽度</param>
        /// <param name="height">高度</param>
        public MultilineStringAttribute(string label = null, float maxwidth = -1, float height = 200)
            : base(label)
        {
            // The default max width of -1 marks no preferred width, as the parameter notes say.
            // The default height is 200.
            MaxWidth = maxwidth;
            Height = height;
        }
    }
}
