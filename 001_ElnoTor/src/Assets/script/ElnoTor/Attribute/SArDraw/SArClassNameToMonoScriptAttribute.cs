/*
 * Drawing attribute carrying a base type, stored exactly as passed to the constructor and read
 * back through BaseType; the attribute holds no other data or behaviour.
 */
using System;
using ElnoTor.Attribute.Extend;

namespace Assets.Script.ElnoTor.Attribute.SArDraw
{
    /// <summary>
    /// 表示一个classname类型,这个类型具有以下属性,
    /// 此类型与系统的string类型就行显示
    /// 也可以用monoScript类型来显示
    /// 当填充此类型时我们可以拖入一个mono类型
    /// 或者一个类名并且此类名属于basetype或者为basetype的子类
    /// </summary>
    public class SArClassNameToMonoScriptAttribute : SArPropertyDrawAttribute
    {
        private Type baseType;

        public SArClassNameToMonoScriptAttribute(Type baseType) 
        {
            this.baseType = baseType;
        }
        public Type BaseType => baseType;
    }
}
