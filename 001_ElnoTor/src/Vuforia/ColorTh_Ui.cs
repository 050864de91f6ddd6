/*
 * Message panel reached through the static Ui property, which Awake sets to the last awakened
 * instance; it starts hidden, ShowUi fills and shows it, and Close hides it.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

namespace Vuforia
{
    public class ColorTh_Ui : MonoBehaviour
    {
        /// <summary>
        /// 全局实例
        /// </summary>
        public static ColorTh_Ui Ui { get; private set; }
        /// <summary>
        /// Must be assigned in the Inspector, because Awake uses it.
        /// </summary>
        [SerializeField]
        private Text messageText;  //文本
        public void Awake()
        {
            Ui = this;
            this.gameObject.SetActive(false);
            messageText.gameObject.SetActive(false);
        }
        public void ShowUi(String messge)
        {
            messageText.text = messge;
            this.gameObject.SetActive(true);
            messageText.gameObject.SetActive(true);
        }

        public void Close()
        {
            this.gameObject.SetActive(false);
            messageText.gameObject.SetActive(false);
        }
    }
}
