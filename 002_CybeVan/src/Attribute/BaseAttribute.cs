/*
 * Base for the inspector attributes here: carries an optional display label plus shared layout
 * constants for rows, line spacing, columns and indents.
 */
using System;
using UnityEngine;

namespace CybeVan.Attribute
{
    public class BaseAttribute : PropertyAttribute
    {
        public const float DrawRowHeight = 18;

        public const float DrawRowLineSpacing = 10;

        public const float ColumnSpace = 4;

        public const float IndentSpace = 10;

        /// <summary>
        /// 标签
        /// </summary>
        public string Label { get; private set; }

        public BaseAttribute(string label = null)
        {
            Label = label;
        }
    }
}
