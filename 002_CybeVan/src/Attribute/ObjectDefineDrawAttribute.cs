/*
 * Attribute carrying an optional label, which is null when none is given.
 */
using System;
using UnityEngine;

namespace CybeVan.Attribute
{
    public class ObjectDefineDrawAttribute : BaseAttribute
    {
        public ObjectDefineDrawAttribute(string label = null)
            : base(label)
        {
        }
    }
}
