using System;
using CybeVan.Attribute;
using UnityEngine;
using UnityEngine.UI;

namespace CybeVan.Ui
{
    /// <summary>
    /// 接受数据: one receiver of a panel; it takes the slot at index out of the data the panel is
    /// opened with and puts the value of its kind into its control (the newer form of 001's
    /// Vuforia.Ui.UiDataRev.RevDataNode).
    /// </summary>
    [Serializable]
    public class UiRevData
    {
        public enum DataType
        {
            Text,
            Sprite,
            Music
        }

        [Label("控件")]
        [SerializeField]
        private GameObject control;

        [Label("数据类型")]
        [SerializeField]
        private DataType type;

        [Label("数据索引")]
        [SerializeField]
        private int index;

        /// <summary>
        /// A missing slot or value leaves the control as it is.
        /// </summary>
        public void SetData(UiSetData.UiSetDataCollection data)
        {
            if (data == null || control == null) return;
            UiSetData node = data[index];
            object value = node == null ? null : node.Get(type);
            if (value == null) return;
            switch (type)
            {
                case DataType.Music:
                    AudioSource music = control.GetComponent<AudioSource>();
                    if (music != null) music.clip = value as AudioClip;
                    break;
                case DataType.Sprite:
                    Image image = control.GetComponent<Image>();
                    if (image != null) image.sprite = value as Sprite;
                    break;
                case DataType.Text:
                    Text text = control.GetComponent<Text>();
                    if (text != null) text.text = value as string;
                    break;
            }
        }

        [Serializable]
        public class UiRevDataCollection : ArrayTemplate<UiRevData>
        {

        }
    }
}
