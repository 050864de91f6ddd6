/*
 * Attribute that gives a field a display label; allowed on fields only.
 */
using System;
using UnityEngine;

namespace CybeVan.Attribute
{
    [AttributeUsage(AttributeTargets.Field)]
    public class LabelAttribute : BaseAttribute
    {
        public LabelAttribute(string label) : base(label)
        {
        }
    }
}
