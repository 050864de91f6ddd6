using System;
using UnityEngine;

namespace CybeVan.Attribute
{
    /// <summary>
    /// 集合属性
    /// </summary>
    public class CollectionAttribute : BaseAttribute
    {
        /// <summary>
        /// 元素类型
        /// </summary>
        public Type NodeType { get; private set; }

        /// <summary>
        /// 是否支持添加
        /// </summary>
        public bool IsSupportAdd { get; private set; }

        /// <summary>
        ///是否支持清理
        /// </summary>
        public bool IsSupportClear { get; private set; }

        /// <summary>
        /// 是否展示子物体菜单
        /// </summary>
        public bool IsShowSubItemMenu { get; private set; }

        /// <summary>
        ///  是否展示添加物体对话框
        /// </summary>
        public bool IsShowAddItemDialog { get; private set; }

        /// <summary>
        /// 是否自动进行变量更新
        /// </summary>
        public bool IsAutoUpdate { get; private set; }

        /// <summary>
        /// 变量更新方法的名称
        /// </summary>
        public string UpdataFuncName { get; private set; }

        /// <summary>
        /// 变量更新方法的定义所在类的类型，不设置时，根据UpdataFuncName查找
        /// </summary>
        public Type UpdataFuncInClassType { get; private set; }

        /// <summary>
        /// 属性初始化
        /// </summary>
        /// <param name="label">标签</param>
        /// <param name="type">类成员类型</param>
        /// <param name="isSupportAdd">是否支持添加</param>
        /// <param name="isSuppsortClear">是否支持清理</param>
        /// <param name="isSupportSubItemMenu">是否支持菜单</param>
        /// <param name="isShowAddItemDialog">是否展示添加对话框，当支持添加的时候开启有效</param>
        /// <param name="isAutoUpdate">是否自动进行变量更新</param>
        /// <param name="updataFuncName">变量更新方法的名称</param>
        /// <param name="updateFuncInClass">变量更新方法的定义所在类的类型，不设置时，根据UpdataFuncName查找</param>
        public CollectionAttribute(string label, Type type, bool isSupportAdd = true, bool isSuppsortClear = true, bool isSupportSubItemMenu = true, bool isShowAddItemDialog = true, bool isAutoUpdate = false, string updataFuncName = null, Type updateFuncInClass = null)
            : base(label)
        {
            // NodeType is the element type the collection holds.
            this.NodeType = type;
            // Adding and clearing both default to enabled.
            this.IsSupportAdd = isSupportAdd;
            this.IsSupportClear = isSuppsortClear;
            this.IsShowSubItemMenu = isSupportSubItemMenu;
            // The add dialog matters only when IsSupportAdd is true, as the parameter notes say.
            this.IsShowAddItemDialog = isShowAddItemDialog;

            // Auto update is off by default. UpdataFuncName names the method to call when it is
            // on.
            IsAutoUpdate = isAutoUpdate;
            UpdataFuncName = updataFuncName;
            // When this is null, the update method is looked up by UpdataFuncName alone.
            UpdataFuncInClassType = updateFuncInClass;
        }

    }
}
