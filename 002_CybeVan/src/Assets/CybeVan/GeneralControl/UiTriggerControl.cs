/*
 * Opens a named UI panel after an optional delay when played. On quit it stops the pending open
 * and, if isCloseOpenUi is set, clears every open panel. Each public wrapper forwards to the
 * shared UiCollection.Ui and does nothing while that is null. The open calls also pass this
 * control's uiDatas collection along with the panel name.
 */
using CybeVan.Attribute;
using CybeVan.Track;
using CybeVan.Ui;
using System;
using System.Collections;
using UnityEngine;

namespace Assets.CybeVan.GeneralControl
{
    [Serializable]
    public class UiTriggerControl : global::CybeVan.GeneralControl.BaseControl
    {
        [Label("触发Ui名字")]
        [SerializeField]
        private string uiName;

        /// <summary>
        /// Opens the panel named by the argument, not the uiName field; playAnsyc is the caller
        /// that passes uiName.
        /// </summary>
        public void OpenUi(string name)
        {
            if (UiCollection.Ui != null) UiCollection.Ui.OpenUi(uiDatas, name);
        }

        public void CloseUi(string name)
        {
            if (UiCollection.Ui != null) UiCollection.Ui.CloseUi(name);
        }

        public void OpenUiInStack(string name)
        {
            if (UiCollection.Ui != null) UiCollection.Ui.OpenUiInStack(uiDatas, name);
        }

        public void CloseInStack()
        {
            if (UiCollection.Ui != null) UiCollection.Ui.CloseInStack();
        }

        public void CloseAllUi()
        {
            if (UiCollection.Ui != null) UiCollection.Ui.ClearUi();
        }

        public void ChangeAnimation(ARHandle handle,string sceneName,string modelName)
        {

        }
        public UiSetData.UiSetDataCollection UiData { get { return uiDatas; } }


        [ObjectDefineDraw]
        [SerializeField]
        [Collection("Ui数据",typeof(UiSetData),true,true,true,true)]
        protected UiSetData.UiSetDataCollection uiDatas = new UiSetData.UiSetDataCollection();

        [Label("触发延迟")]
        [SerializeField]
        private float triggerDeplay = 0;

        [SerializeField]
        [Label("关闭时，是否关闭打开Ui")]
        private bool isCloseOpenUi = true;

        [SerializeField]
        [Label("将触发Ui放入堆栈")]
        private bool isTrigerStack = true;

        public override void Play(bool isForce)
        {
            base.Play(isForce);

            // The coroutine is kept in cu so that Quit can stop it while it still waits on the
            // delay, which keeps the panel from opening after quit.
            cu = mono.StartCoroutine(playAnsyc());
        }

        public override void Quit()
        {
            base.Quit();
            if (cu != null)
                mono.StopCoroutine(cu);

            // ClearUi closes every panel held by UiCollection.Ui, not only the one this control
            // opened.
            if (isCloseOpenUi) CloseAllUi();
            
        }

        private IEnumerator playAnsyc()
        {
            // Zero or a negative delay opens the panel in the same frame. When isTrigerStack is
            // false, the panel opens outside the stack.
            if (triggerDeplay > 0) yield return new WaitForSeconds(triggerDeplay);
            if (isTrigerStack)
            {
                OpenUiInStack(uiName);
            }
            else OpenUi(uiName);

        }
    }
}
