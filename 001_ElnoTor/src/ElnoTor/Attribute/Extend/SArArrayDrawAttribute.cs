/*
 * Drawing attribute for array fields carrying two flags, header drawing and a menu, both on by
 * default; subclasses forward their own values through this constructor.
 */
using System;

namespace ElnoTor.Attribute.Extend
{
    public class SArArrayDrawAttribute : SArPropertyDrawAttribute
    {
        private bool isDrawHead;
        private bool isUseMenu;

        public SArArrayDrawAttribute(bool drawHead = true, bool useMenu = true)
        {
            isDrawHead = drawHead;
            isUseMenu = useMenu;
        }


        public bool IsDrawHead => isDrawHead;
        public bool IsUseMenu => isUseMenu;
    }
}
