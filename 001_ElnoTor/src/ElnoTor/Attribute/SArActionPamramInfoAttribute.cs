/*
 * Class-level attribute listing the parameter kinds an action takes, plus an array-draw attribute
 * for actions.
 */
using System;
using UnityEngine;
using ElnoTor.Action;
using ElnoTor.Attribute.Extend;

namespace ElnoTor.Attribute
{
    /// <summary>
    /// 动作参数特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SArActionPamramInfoAttribute : System.Attribute
    {
        private SArActionPamram.PamramType[] pamramInfos;

        public SArActionPamramInfoAttribute(params SArActionPamram.PamramType[] pamramInfos)
        {
            this.pamramInfos = pamramInfos;
        }
        /// <summary>
        /// A bare [SArActionPamramInfo] binds to this overload rather than the params one, so
        /// PamramInfos is null, not an empty array.
        /// </summary>
        public SArActionPamramInfoAttribute()
        {
            this.pamramInfos = null;
        }

        public SArActionPamram.PamramType[] PamramInfos => pamramInfos;
    }

    public class SArActionDrawAttribute: SArArrayDrawAttribute
    {
        public SArActionDrawAttribute(bool drawHead = true, bool useMenu = true) : base(drawHead, useMenu) { }
    }
}
