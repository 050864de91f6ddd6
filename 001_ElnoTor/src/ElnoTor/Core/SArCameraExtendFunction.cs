/*
 * Camera extension helpers. It stores a main camera that the coordinate classes read with a
 * Camera.main fallback, builds culling masks by treating a list of layer numbers as bits, and sets
 * the layer for a transform's whole hierarchy.
 */
using UnityEngine;

namespace ElnoTor.Core
{
    public static class SArCameraExtendFunction
    {
        /// <summary>
        /// Null until SetMainUseCamera runs, and only that method changes it.
        /// </summary>
        private static Camera mainCamera = null;

        public static void SetMainUseCamera(this Camera camera)
        {
            SArCameraExtendFunction.mainCamera = camera;
        }

        /// <summary>
        /// 查找主相机
        /// </summary>
        /// <returns></returns>
        public static Camera GetMainCamera()
        {
            // A camera destroyed with its app counts as none, so callers' "?? Camera.main" takes over.
            return SArCameraExtendFunction.mainCamera != null ? SArCameraExtendFunction.mainCamera : null;
        }

        /// <summary>
        /// 剔除层
        /// </summary>
        /// <param name="camera"></param>
        /// <param name="layers"></param>
        public static void CullLayer(this Camera camera, params int[] layers)
        {
            // A lone -1 culls everything (mask 0) and a lone 0 renders everything (mask -1), so
            // layer 0 alone cannot be culled by this call. Otherwise the listed layers are hidden.
            // Example: layers 8 and 9 set bits 0x300, and the mask becomes ~0x300.
            int value = 0;
            // A null array leaves cullingMask unchanged.
            if (layers != null)
            {
                if (layers.Length == 1)
                {
                    if (layers[0] == -1)
                    {
                        camera.cullingMask = 0;
                        return;
                    }
                    else if (layers[0] == 0)
                    {
                        camera.cullingMask = -1;
                        return;
                    }
                }

                for (int i = 0; i < layers.Length; i++)
                {
                    // The & 31 keeps the shift within 0..31, so 40 acts as layer 8.
                    value |= 1 << (layers[i] & 31);
                }

                camera.cullingMask = ~value;

            }
        }

        /// <summary>
        /// 转换层
        /// </summary>
        /// <param name="camera"></param>
        /// <param name="layers"></param>
        public static void SetLayers(this Camera camera, params int[] layers)
        {
            int value = 0;
            if (layers != null)
            {
                if (layers.Length == 1)
                {
                    // These meanings are the reverse of CullLayer: a lone -1 shows every layer,
                    // and a lone 0 shows none.
                    if (layers[0] == -1 || layers[0] == 0)
                    {
                        camera.cullingMask = layers[0];
                        return;
                    }
                }

                for (int i = 0; i < layers.Length; i++)
                {
                    value |= 1 << (layers[i] & 31);
                }

                // Only the listed layers render. Example: {5} gives mask 32.
                camera.cullingMask = value;
            }
        }

        /// <summary>
        /// 转换层
        /// </summary>
        /// <param name="transform"></param>
        /// <param name="layer"></param>
        public static void ChangeLayer(this Transform transform, int layer)
        {
            // The true argument includes inactive children, and the result contains the transform
            // itself, so every object in the hierarchy gets the layer.
            Transform[] ts = transform.GetComponentsInChildren<Transform>(true);
            foreach (Transform t in ts)
            {
                t.gameObject.layer = layer;
            }
        }

        public static void SwapCamera(this Camera camera, Camera target)
        {
            if (target != null)
            {

            }
        }
    } 
}
