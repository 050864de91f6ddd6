using ElnoTor.Attribute.Extend;
using System;

namespace ElnoTor.Attribute
{
    /// <summary>
    /// 表示此字段会进行custerm服务端请求
    /// 进行此属性拖入时需要检查拖入的源头
    /// prefab检查SArRequestUri
    /// mono检查for循环内的SArRequestUri
    /// if else 检查IsCheckUri
    /// 动作参数检查IsSArResource
    /// 
    /// 使用的sdk属性拖入时可以跳过检查
    /// </summary>
    public class SArRequestUriAttribute : SArPropertyDrawAttribute
    {
    }
}
