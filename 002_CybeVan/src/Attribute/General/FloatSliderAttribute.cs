using System;
using UnityEngine;

namespace CybeVan.Attribute.General
{
    /// <summary>
    /// Describes a float slider for editor fields. The default range is 0 to 1.
    /// </summary>
    public class FloatSliderAttribute : BaseAttribute
    {
        /// <summary>
        ///     值的最小值
        /// </summary>
        public float Min { get; private set; }

        /// <summary>
        ///     值的最大值
        /// </summary>
        public float Max { get; private set; }

        /// <summary>
        /// 控件初始化
        /// </summary>
        /// <param name="label">标签</param>
        /// <param name="min">最小值</param>
        /// <param name="max">最大值</param>
        public FloatSliderAttribute(string label, float min = 0f, float max = 1f)
            : base(label)
        {
            // Min and Max are stored as given. Min is not checked against Max.
            Min = min;
            Max = max;
        }
    }
}
