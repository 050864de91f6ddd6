/*
 * Array-draw attribute for action parameters; both flags pass unchanged to SArArrayDrawAttribute.
 */
using ElnoTor.Attribute.Extend;
using System;

namespace ElnoTor.Attribute
{
    public class SArActionPamramDrawAttribute : SArArrayDrawAttribute
    {
        public SArActionPamramDrawAttribute(bool drawHead = true, bool useMenu = true) : base(drawHead, useMenu) {}
    }
}
