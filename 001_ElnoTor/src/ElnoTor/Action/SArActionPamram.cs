/*
 * A serializable action parameter keeps a kind tag plus three slots: text in vArg, a resource
 * reference and a Unity object. IsArgVaild and GetPamram both switch on the tag to pick the slot,
 * with scalar and vector kinds parsed from the text. SArArgCoveHelper supplies the comma-separated
 * text conversions for vectors and quaternions in both directions.
 */
using System;
using UnityEngine;
using ElnoTor.Attribute;
using ElnoTor.Resource;
using ElnoTor.Core;
namespace ElnoTor.Action
{
    [Serializable]
    public class SArActionPamram
    {
        /// <summary>
        /// Resource reads resourceArg, Object reads prefabObject, and every other kind reads the
        /// text in vArg.
        /// </summary>
        public enum PamramType
        {
            Vector2,
            Vector3,
            Vector4,
            Quaternion,
            Bool,
            Int,
            Float,
            Resource,
            String,
            Object
        }

        [SerializeField]
        private string infoText;

        [SerializeField]
        private  PamramType type;

        [SerializeField]
        private string vArg;

        [SArResourePamramDraw(true,true,true)]
        [SerializeField]
        private SArResourcePamram resourceArg;

        [SerializeField]
        private UnityEngine.Object prefabObject;

        public SArActionPamram.PamramType Type => type;

        /// <summary>
        /// Only String, Resource and Object are checked; Bool, Int, Float, vector and quaternion
        /// kinds return true even when vArg is empty or unparseable.
        /// </summary>
        public bool IsArgVaild()
        {
            switch(type)
            {
                case PamramType.String:
                    return !string.IsNullOrEmpty(vArg);
                case PamramType.Bool:
                return true;
                case PamramType.Float:
                    return true;
                case PamramType.Int:
                    return true;
                case PamramType.Quaternion:
                    return true;
                case PamramType.Resource:
                    return resourceArg != null && resourceArg.IsVaild();
                case PamramType.Vector2:
                    return true;
                case PamramType.Vector3:
                    return true;
                case PamramType.Vector4:
                    return true;
                case PamramType.Object:
                    // Unity's Object-to-bool conversion is false for null and for destroyed
                    // objects.
                    return prefabObject;
                default:
                    throw new Exception("not support type");
            }
        }

        /// <summary>
        /// Returns a boxed value of the kind's type. Bool, Float and Int use Parse, which throws on
        /// null or malformed text and reads floats in the current culture; vector and quaternion
        /// kinds fall back to zero or identity instead of throwing.
        /// </summary>
        public object GetPamram()
        {
            switch (type)
            {
                case PamramType.String:
                    return vArg;
                case PamramType.Bool:
                    // bool.Parse accepts "true" or "false" in any letter case, but not "1" or "0".
                    return bool.Parse(vArg);
                case PamramType.Float:
                    return float.Parse(vArg);
                case PamramType.Int:
                    return int.Parse(vArg);
                case PamramType.Quaternion:
                    return vArg.CovToQuaternion();
                case PamramType.Resource:
                    return resourceArg;
                case PamramType.Vector2:
                    return vArg.CovToVector2();
                case PamramType.Vector3:
                    return vArg.CovToVector3();
                case PamramType.Vector4:
                    return vArg.CovToVector4();
                case PamramType.Object:
                    return prefabObject;
                default:
                    throw new Exception("not support type");
            }
        }
    }

    /// <summary>
    /// Text forms are plain components joined by commas, e.g. "1,2,3" for a Vector3; each
    /// CovToString writes this layout.
    /// </summary>
    public static class SArArgCoveHelper
    {
        public static Vector2 CovToVector2(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return Vector2.zero;
            // A wrong component count yields zero: "1,2,3" read as a Vector2 gives (0,0). A
            // component that fails to parse becomes 0, so "1,x" gives (1,0).
            string[] splitRes = value.Split(',');
            if (splitRes == null || splitRes.Length != 2)
                return Vector2.zero;
            float x, y;
            float.TryParse(splitRes[0], out x);
            float.TryParse(splitRes[1], out y);
            return new Vector2(x, y);
        }

        public static string CovToString(this Vector2 value)
        {
            return $"{value.x},{value.y}";
        }

        public static Vector3 CovToVector3(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return Vector3.zero;
            string[] splitRes = value.Split(',');
            if (splitRes == null || splitRes.Length != 3)
                return Vector3.zero;
            Vector3 result = Vector3.zero;
            float x, y, z;
            float.TryParse(splitRes[0], out x);
            float.TryParse(splitRes[1], out y);
            float.TryParse(splitRes[2], out z);
            return new Vector3(x, y, z);
        }

        public static string CovToString(this Vector3 value)
        {
            return $"{value.x},{value.y},{value.z}";
        }


        /// <summary>
        /// An empty or wrongly sized string gives identity, not zero; the four values are used as
        /// given without normalizing, so "0,0,0,2" stays (0,0,0,2).
        /// </summary>
        public static Quaternion CovToQuaternion(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return Quaternion.identity;
            string[] splitRes = value.Split(',');
            if (splitRes == null || splitRes.Length != 4)
                return Quaternion.identity;
            float x, y, z, w;
            float.TryParse(splitRes[0], out x);
            float.TryParse(splitRes[1], out y);
            float.TryParse(splitRes[2], out z);
            float.TryParse(splitRes[3], out w);
            return new Quaternion(x,y,z,w);
        }

        public static string CovToString(this Quaternion value)
        {
            return $"{value.x},{value.y},{value.z},{value.w}";
        }


        /// <summary>
        /// Same four-part layout as CovToQuaternion, but the fallback is Vector4.zero.
        /// </summary>
        public static Vector4 CovToVector4(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return Vector4.zero;
            string[] splitRes = value.Split(',');
            if (splitRes == null || splitRes.Length != 4)
                return Vector4.zero;
            float x, y, z, w;
            float.TryParse(splitRes[0], out x);
            float.TryParse(splitRes[1], out y);
            float.TryParse(splitRes[2], out z);
            float.TryParse(splitRes[3], out w);
            return new Vector4(x, y, z, w);
        }

        public static string CovToString(this Vector4 value)
        {
            return $"{value.x},{value.y},{value.z},{value.w}";
        }
    }
}
