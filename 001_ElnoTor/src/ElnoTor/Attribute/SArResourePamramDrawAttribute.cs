/*
 * Array-draw attribute for resource parameters that adds a third flag, IsDrawOther; every flag
 * defaults to true.
 */
using ElnoTor.Attribute.Extend;
using System;

namespace ElnoTor.Attribute
{
    public class SArResourePamramDrawAttribute:SArArrayDrawAttribute
    {
        private bool isDrawOther;
        public SArResourePamramDrawAttribute(bool drawHead = true,bool useMenu=true,bool drawOther=true) : base(drawHead, useMenu)
        {
            isDrawOther = drawOther;
        }


        public bool IsDrawOther=>isDrawOther;
    }
}
