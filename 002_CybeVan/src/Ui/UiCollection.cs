/*
 * At Awake, collects the UiControl components on direct children, keyed by object name, and hides
 * them. It then publishes itself through the static Ui. Panels open or close by name, and unknown
 * names do nothing. OpenUiInStack also pushes the panel, so CloseInStack closes the most recently
 * stacked one first.
 */
using UnityEngine;
using System.Collections.Generic;
using CybeVan.Core;

namespace CybeVan.Ui
{
    public class UiCollection : ARMonoBehaviour
    {
        [SerializeField]
        private bool isClickSpaceClose = true;

        private Dictionary<string, UiControl> controls = new Dictionary<string, UiControl>();

        public UiSetData.UiSetDataCollection requestData;
        public static UiCollection Ui = null;

        /// <summary>
        /// Holds only panels opened through OpenUiInStack; opening one twice pushes it twice.
        /// </summary>
        private Stack<UiControl> openGroupStack = new Stack<UiControl>();
        public void OpenUi(UiSetData.UiSetDataCollection obj, string name)
        {
            UiControl group = null;
            if (controls.TryGetValue(name, out group))
            {
                group.Open(obj);
            }
        }

        public void CloseUi(string name)
        {
            UiControl group = null;
            if (controls.TryGetValue(name, out group))
            {
                group.Close();
            }
        }

        public void ClearUi()
        {
            foreach (var item in controls.Values)
            {
                item.Close();
            }
            openGroupStack.Clear();
        }

        public void OpenUiInStack(UiSetData.UiSetDataCollection obj,string name)
        {
            UiControl group = null;
            if (controls.TryGetValue(name, out group))
            {
                group.Open(obj);
                openGroupStack.Push(group);
            }
        }
        public void CloseInStack()
        {
            // An empty stack makes this a no-op.
            UiControl group = openGroupStack.Count == 0 ? null : openGroupStack.Pop();
            if (group != null)
                group.Close();
        }

        protected override void Awake()
        {
            base.Awake();
            for (int i = 0; i < transform.childCount; i++)
            {
                UiControl group = transform.GetChild(i).GetComponent<UiControl>();
                if (group != null)
                {
                    // Two children with the same name make Dictionary.Add throw.
                    controls.Add(group.name, group);
                    group.gameObject.SetActive(false);
                }
            }
            // The most recently awakened collection wins.
            Ui = this;
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            Ui = null;
        }
    }
}
