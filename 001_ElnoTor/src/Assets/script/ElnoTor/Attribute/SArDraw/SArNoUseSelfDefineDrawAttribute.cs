using ElnoTor.Attribute.Extend;
using System;

namespace Assets.Script.ElnoTor.Attribute.SArDraw
{
    /// <summary>
    /// 此特性不用系统自动实现绘制而使用默认方式去实现绘制
    /// </summary>
    public class SArNoUseSelfDefineDrawAttribute : SArPropertyDrawAttribute
    {
    }
}
