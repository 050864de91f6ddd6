/*
 * Array-draw attribute for resource entities; both flags pass unchanged to SArArrayDrawAttribute.
 */
using ElnoTor.Attribute.Extend;

namespace ElnoTor.SArDraw.Extend
{
    public class SArReourceEntityDrawAttribute : SArArrayDrawAttribute
    {
        public SArReourceEntityDrawAttribute(bool drawHead = true, bool useMenu = true) : base(drawHead, useMenu)
        {

        }
    }
}
