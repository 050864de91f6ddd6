using Assets.PriveDorLib.Tool;
using UnityEngine;

namespace CybeVan.Core.Tool
{
    /// <summary>
    /// 通用工具: the helpers of 001's DraleLin (whose newer form this is) with the parent search
    /// returning the component, and a screen-to-world mapping through a given camera.
    /// </summary>
    public static class CybeVanTool
    {
        /// <summary>
        /// 从自身向父层查找组件: the first T on obj or one of its parents, or null.
        /// </summary>
        public static T FindToParentComponent<T>(this GameObject obj) where T : Component
        {
            Transform tn = obj == null ? null : obj.transform;
            while (tn != null)
            {
                T component = tn.GetComponent<T>();
                if (component != null) return component;
                tn = tn.parent;
            }
            return null;
        }

        /// <summary>
        /// 屏幕坐标转世界坐标, through the main camera at the depth of transform.
        /// </summary>
        public static Vector3 GetWorldPos(Vector2 screenPos, Transform transform)
        {
            return DraleLin.GetWorldPos(screenPos, transform);
        }

        /// <summary>
        /// 屏幕坐标转世界坐标 through camera (the main camera when null), at the vertical distance
        /// between the camera and transform, as the main-camera form does.
        /// </summary>
        public static Vector3 GetWorldPos(Camera camera, Vector2 screenPos, Transform transform)
        {
            if (camera == null) return GetWorldPos(screenPos, transform);
            return camera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, Mathf.Abs(transform.position.y - camera.transform.position.y)));
        }

        public static void GetObjectSize(GameObject obj, out Vector3 size, out Vector3 center)
        {
            DraleLin.GetObjectSize(obj, out size, out center);
        }

        /// <summary>
        /// 是否点击在Ui上 (on the press frame only).
        /// </summary>
        public static bool IsClickUi()
        {
            return DraleLin.IsClickUi();
        }

        /// <summary>
        /// 屏幕位置下的物体: the object whose collider the main camera's ray hits first, or null.
        /// </summary>
        public static GameObject GetGameObject(Vector2 screenPosition)
        {
            return DraleLin.GetGameObject(screenPosition);
        }
    }
}
