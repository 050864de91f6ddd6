using ElnoTor.Attribute.Extend;
using System;

namespace ElnoTor.Attribute
{
    /// <summary>
    /// 表明此string类型是 xxx://xxx 请求类型
    /// </summary>
    public class SArStrigUriSettingAttribute:SArPropertyDrawAttribute
    {
    }
}
