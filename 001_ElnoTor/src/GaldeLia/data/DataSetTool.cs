/*
 * Holds a named, inspector-edited list of name/value entries as a Unity asset and serves them as
 * typed values. Lookups by name take the first entry whose Name matches exactly and fall back to
 * defaultNode when none does. Lookups by index check bounds and return null, or -1 for ints, when
 * out of range. Each entry stores a string, an int and a Unity object side by side. The getters
 * read whichever field is asked for without converting between them, except the float and double
 * getters, which parse the string.
 */
namespace GaldeLia.data
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using UnityEngine;

    public class DataSetTool : ScriptableObject
    {
        [SerializeField]
        private string dataName;

        /// <summary>
        /// Not serialized, so it is not saved with the asset; findNode returns it for any unmatched
        /// name.
        /// </summary>
        private DataNode defaultNode;

        [SerializeField]
        private List<DataNode> nodes = new List<DataNode>();

        public string DataName
        {
            get
            {
                return dataName;
            }
        }

        private DataNode findNode(string name)
        {
            // FirstOrDefault makes duplicate names resolve to the earliest entry in list order,
            // and the string comparison is case-sensitive ordinal equality.
            return nodes.FirstOrDefault(o => o.Name == name) ?? defaultNode;
        }

        /// <summary>
        ///     获取数据转字符串
        /// </summary>
        public string GetDataToString(string name)
        {
            return findNode(name).Value;
        }

        /// <summary>
        ///     获取数据转浮点
        /// </summary>
        public float GetDataToFloat(string name)
        {
            // float.Parse uses the invariant culture and throws on a null, empty or non-numeric
            // Value; stored values use a dot as decimal separator.
            return float.Parse(findNode(name).Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        ///     获取数据转浮点
        /// </summary>
        public double GetDataToDouble(string name)
        {
            return double.Parse(findNode(name).Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        ///     获取数据转数据对象
        /// </summary>
        public Object GetDataToObject(string name)
        {
            return findNode(name).ValueObject;
        }

        /// <summary>
        ///     获取数据转int
        /// </summary>
        public int GetDataToInt(string name)
        {
            // Returns the entry's separate intValue field rather than parsing Value, so an entry
            // with Value "5" and intValue 0 yields 0.
            return findNode(name).ValueInt;
        }
        /// <summary>
        /// 根据index位置获取数据转字符串
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public string GetDataToStringByIndex(int index)
        {
            return index >= 0 && index < nodes.Count ? nodes[index].Value : null;
        }
        /// <summary>
        ///根据index位置获取数据转数据对象
        /// </summary>
        public Object GetDataToObjectByIndex(int index)
        {
            return index >= 0 && index < nodes.Count ? nodes[index].ValueObject : null;
        }
        /// <summary>
        /// 根据index位置获取数据转int
        /// </summary>
        public int GetDataToIntByIndex(int index)
        {
            // -1 doubles as the out-of-range marker, so callers cannot tell it apart from an entry
            // whose stored int is -1.
            return index >= 0 && index < nodes.Count ? nodes[index].ValueInt : -1;
        }

        [System.Serializable]
        public class DataNode
        {
            [SerializeField]
            private string name;

            [SerializeField]
            private Object node;

            [SerializeField]
            private string value;

            [SerializeField]
            private int intValue;

            public string Value
            {
                get
                {
                    return value;
                }
            }

            public int ValueInt
            {
                get
                {
                    return intValue;
                }
            }

            public Object ValueObject
            {
                get
                {
                    return node;
                }
            }

            public string Name
            {
                get
                {
                    return name;
                }
            }
        }
    }
}
