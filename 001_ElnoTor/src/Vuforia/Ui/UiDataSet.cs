/*
 * Holds the content a trigger supplies to a panel: a list of entries, each with a string, a sprite
 * and an audio clip, which UiDataRev reads by index and type through GetData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia.Ui
{
    public class UiDataSet : MonoBehaviour
    {
        [Serializable]
        public class DataNode
        {
            [SerializeField]
            private string value;

            [SerializeField]
            private Sprite spriteValue;

            [SerializeField]
            private AudioClip musicValue;

            public object Get(UiDataRev.DataType type)
            {
                switch (type)
                {
                    case UiDataRev.DataType.Music:
                        return musicValue;

                    case UiDataRev.DataType.Sprite:
                        return spriteValue;

                    case UiDataRev.DataType.Text:
                        return value;
                }
                return null;
            }
        }

        [SerializeField]
        private List<DataNode> nodes = new List<DataNode>();

        /// <summary>
        /// Only the upper bound is checked; with 2 entries, index 2 returns null, which UiDataRev
        /// treats as leaving its target unchanged.
        /// </summary>
        public object GetData(int index, UiDataRev.DataType type)
        {
            if (index >= nodes.Count)
                return null;

            return nodes[index].Get(type);
        }
    }
}
