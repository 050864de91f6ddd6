using System;
using UnityEngine;

namespace CybeVan.Attribute.General
{
    /// <summary>
    ///     int值域控件
    /// </summary>
    public class IntSliderAttribute : BaseAttribute
    {
        /// <summary>
        ///     值的最大值
        /// </summary>
        public int Max { get; private set; }

        /// <summary>
        ///     获取值的最小值
        /// </summary>
        public int Min { get; private set; }

        /// <summary>
        /// 控件初始化
        /// </summary>
        /// <param name="label">标签</param>
        /// <param name="min">最小值</param>
        /// <param name="max">最大值</param>
        public IntSliderAttribute(string label, int min = 0, int max = 100)
            : base(label)
        {
            // The default range is 0 to 100. The values are stored as given, with no check that
            // min is below max.
            Max = max;
            Min = min;
        }
    }
}
