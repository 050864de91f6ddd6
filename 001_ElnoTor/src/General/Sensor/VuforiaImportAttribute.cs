/*
 * Declares an attribute with no members of its own; everything comes from its base class.
 */
using UnityEngine;
using ElnoTor.Attribute.Extend;
namespace General.Sensor
{
    public class VuforiaImportAttribute : SArPropertyDrawAttribute
    {
        public VuforiaImportAttribute()
        {
        }
    }
}
