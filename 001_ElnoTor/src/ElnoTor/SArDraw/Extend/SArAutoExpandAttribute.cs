using ElnoTor.Attribute.Extend;

namespace ElnoTor.SArDraw.Extend
{
    //// <summary>
    /// 表示自动展开，只开放给sarframework 自动展开项使用
    /// </summary>
    public class SArAutoExpandAttribute : SArPropertyDrawAttribute
    {
    }
}
