using System;
using CybeVan.Attribute;
using UnityEngine;

namespace CybeVan.Ui
{
    /// <summary>
    /// Ui数据: one slot of data a panel is opened with, holding a text, a sprite and a clip; a
    /// UiRevData receiver reads one of them by the slot's index (the newer form of 001's
    /// Vuforia.Ui.UiDataSet.DataNode).
    /// </summary>
    [Serializable]
    public class UiSetData
    {
        [Label("文字")]
        [SerializeField]
        private string value;

        [Label("图片")]
        [SerializeField]
        private Sprite spriteValue;

        [Label("音乐")]
        [SerializeField]
        private AudioClip musicValue;

        /// <summary>
        /// The value of the requested kind, or null when this slot has none.
        /// </summary>
        public object Get(UiRevData.DataType type)
        {
            switch (type)
            {
                case UiRevData.DataType.Music:
                    return musicValue;
                case UiRevData.DataType.Sprite:
                    return spriteValue;
                case UiRevData.DataType.Text:
                    return value;
            }
            return null;
        }

        [Serializable]
        public class UiSetDataCollection : ArrayTemplate<UiSetData>
        {

        }
    }
}
