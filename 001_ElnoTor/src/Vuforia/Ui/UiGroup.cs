/*
 * Acts as the scene-wide registry and controller for UI panels. Awake stores the first instance in
 * the static Group, caches each direct child with a UiControl by its GameObject name and hides it.
 * Panels open by name or reference, either directly or through a stack so the newest can be closed
 * first; CloseAllUi closes stacked and cached panels. Each frame, a press that hits neither UI nor
 * a scene object closes everything.
 */
using System.Collections.Generic;
using Assets.PriveDorLib.Tool;
using UnityEngine;

namespace Vuforia.Ui
{
    public class UiGroup : MonoBehaviour
    {
        /// <summary>
        /// Only the first UiGroup to wake is kept; later instances still manage their own children
        /// but cannot be reached through Group.
        /// </summary>
        private static UiGroup group = null;

        public static UiGroup Group
        {
            get
            {
                return group;
            }
        }

        /// <summary>
        /// true表示点击屏幕空白可以关闭Ui
        /// </summary>
        [SerializeField]
        private bool isClickSpaceClose = true;

        private Dictionary<string, UiControl> uiCaches = new Dictionary<string, UiControl>();

        private Stack<UiControl> activeStack = new Stack<UiControl>();

        private void Awake()
        {
            if (group == null)
                group = this;

            for (int i = 0; i < transform.childCount; i++)
            {
                //get The ui.
                Transform ui = transform.GetChild(i);
                UiControl control = ui.GetComponent<UiControl>();


                if (control != null)
                {
                    // Child panel names must be unique, because Dictionary.Add throws on a
                    // duplicate key.
                    uiCaches.Add(control.name, control);

                    control.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 普通激活Ui,没有激活队列处理
        /// </summary>
        public void ActiveUi(string name, UiTrigger trigger)
        {
            UiControl control = null;
            // Unknown names are ignored.
            if (uiCaches.TryGetValue(name, out control))
            {
                control.Open(trigger);
            }

        }

        /// <summary>
        /// 普通激活Ui,没有激活队列处理
        /// </summary>
        public void ActiveUi(UiControl control)
        {
            control.Open();
        }

        /// <summary>
        /// 使用激活栈激活Ui(same with this.actvieUi)
        /// </summary>
        public void ActiveUiInStack(string name, UiTrigger trigger)
        {
            UiControl control = null;
            if (uiCaches.TryGetValue(name, out control))
            {
                control.Open(trigger);
                // Opening the same panel repeatedly pushes it more than once; each UnActiveInStack
                // pops a single entry.
                activeStack.Push(control);
            }
        }

        /// <summary>
        /// 使用激活栈激活Ui(same with this.actvieUi)
        /// </summary>
        public void ActiveUiInStack(UiControl control)
        {
            if (control != null)
            {
                control.Open();
                activeStack.Push(control);
            }
        }

        public void UnActiveUi(string name)
        {
            UiControl control = null;
            if (uiCaches.TryGetValue(name, out control) && control.gameObject.activeSelf)
            {
                control.Close();
            }
        }

        public void UnActiveUiGroup(UiControl gp)
        {
            if (gp != null)
            {
                gp.Close();
            }
        }

        /// <summary>
        /// 使用激活栈关闭最新激活的Ui
        /// </summary>
        public void UnActiveInStack()
        {
            // An empty stack does nothing; a popped panel that is already closed returns early in
            // Close.
            if (activeStack.Count > 0)
            {
                UiControl control = activeStack.Pop();

                control.Close();
            }
        }

        public void CloseAllUi()
        {

            // The stack is not cleared here, so its entries remain for later UnActiveInStack
            // calls, which then find those panels inactive.
            foreach (var control in activeStack)
            {
                control.Close();
            }

            foreach (var control in uiCaches.Values)
                control.Close();
        }

        public void Update()
        {
            if (isClickSpaceClose)
            {
                // Either a mouse press or the start of a first touch counts, while the hit test
                // below uses Input.mousePosition.
                if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
                {
                    if (DraleLin.IsClickUi())
                        return;

                    GameObject click = DraleLin.GetGameObject(Input.mousePosition);

                    // Presses that DraleLin reports as over UI, or that resolve to a scene object,
                    // keep the panels open.
                    if (click == null)
                    {
                        CloseAllUi();
                    }
                }
            }
        }

        /// <summary>
        /// Stops every AudioSource on active cached panels, including the one UiControl.Open
        /// started; inactive panels are skipped.
        /// </summary>
        public void StopMusic()
        {
            foreach (var item in uiCaches)
            {
                if (item.Value.gameObject.activeSelf)
                {
                    var music = item.Value.GetComponents<AudioSource>();

                    foreach (var src in music)
                    {
                        src.Stop();
                    }
                }
            }
        }
    }
}
