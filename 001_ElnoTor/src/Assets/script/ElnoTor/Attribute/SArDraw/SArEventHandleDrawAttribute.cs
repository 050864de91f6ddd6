/*
 * Array-draw attribute that always turns on both header drawing and the menu.
 */
using ElnoTor.Attribute.Extend;
using System;

namespace Assets.Script.ElnoTor.Attribute.SArDraw
{
    public class SArEventHandleDrawAttribute : SArArrayDrawAttribute
    {
        public SArEventHandleDrawAttribute(): base(true,true) { }
    }
}
