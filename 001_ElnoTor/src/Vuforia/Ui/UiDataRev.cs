/*
 * Receives values from a UiDataSet and writes them into UI components. Each node names a target
 * GameObject, a kind of value and an index into the data set. RevData asks the set for the value
 * at each node's index and type, and the node assigns it to the AudioSource clip, Image sprite or
 * Text string found on its target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Vuforia.Ui
{
    public class UiDataRev : MonoBehaviour
    {
        public enum DataType
        {
            Text,
            Sprite,
            Music
        }

        [Serializable]
        public class RevDataNode
        {
            [SerializeField]
            private GameObject control;

            [SerializeField]
            private DataType type;

            [SerializeField]
            private int index;

            public DataType Type
            {
                get
                {
                    return type;
                }
            }

            public int Index
            {
                get
                {
                    return index;
                }
            }

            /// <summary>
            /// A null value leaves the target unchanged, and a missing component is skipped. A
            /// value of the wrong type becomes null through as and clears the field.
            /// </summary>
            public void SetData(object value)
            {
                if (value == null)
                    return;

                switch (type)
                {
                    case DataType.Music:
                        AudioSource music = control.GetComponent<AudioSource>();
                        if (music != null)
                            music.clip = value as AudioClip;
                        break;

                    case DataType.Sprite:

                        UnityEngine.UI.Image image = control.GetComponent<UnityEngine.UI.Image>();

                        if (image != null)
                        {
                            image.sprite = value as Sprite;
                        }
                        break;

                    case DataType.Text:

                        Text text = control.GetComponent<Text>();

                        if (text != null)
                        {
                            text.text = value as string;
                        }
                        break;
                }
            }
        }

        [SerializeField]
        private List<RevDataNode> nodes = new List<RevDataNode>();

        /// <summary>
        /// Several nodes may share one index with different types, pulling the text, sprite and
        /// clip from the same data entry.
        /// </summary>
        public void RevData(UiDataSet data)
        {
            if (data == null)
                return;

            foreach (var item in nodes)
            {
                item.SetData(data.GetData(item.Index, item.Type));
            }
        }
    }
}
