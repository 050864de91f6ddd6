/*
 * Turns Unity's EventTrigger callbacks into C# events that carry the bound GameObject. Bind gets
 * or adds the component and records the object. Each override calls the base method first, so
 * entries configured on the EventTrigger itself still fire. It then raises its event only when an
 * object has been bound and there is a subscriber. A component added without Bind has no object
 * recorded and raises none of these events.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.script.ScEngine
{
    public class UiEventTrigger : EventTrigger
    {
        public delegate void UiEventDelegate(GameObject go);
        public delegate void UiDragDelegate(GameObject go, Vector2 start, Vector2 end);
        public delegate void UiPointDelegate(GameObject go);



        public event UiPointDelegate OnClickEvent;
        public event UiPointDelegate OnDownEvent;
        public event UiPointDelegate OnUpEvent;
        public event UiPointDelegate OnEnterEvent;
        public event UiPointDelegate OnExitEvent;


        public event UiDragDelegate OnDragBeginEvent;
        public event UiDragDelegate OnDragEvent;
        public event UiDragDelegate OnDragEndEvent;


        public event UiDragDelegate OnMoveEvent;


        /// <summary>
        /// Set only by Bind; while it is null every override skips its event.
        /// </summary>
        GameObject go;


        /// <summary>
        /// Calling Bind again on the same object reuses the existing component, so earlier
        /// subscriptions stay attached.
        /// </summary>
        public static UiEventTrigger Bind(GameObject go)
        {
            UiEventTrigger listener = go.GetComponent<UiEventTrigger>();
            if (listener == null)
            {
                listener = go.AddComponent<UiEventTrigger>();
            }
            listener.go = go;
            return listener;
        }


        #region 重载
        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            if (go != null && OnEnterEvent != null)
            {
                OnEnterEvent(go);
            }
        }
        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            if (go != null && OnExitEvent != null)
            {
                OnExitEvent(go);
            }
        }
        public override void OnDrag(PointerEventData eventData)
        {
            base.OnDrag(eventData);
            if (go != null && OnDragEvent != null)
            {
                // Passes the position where the press began and the current position, so a
                // subscriber can compute the total drag displacement.
                OnDragEvent(go, eventData.pressPosition, eventData.position);
            }
        }
        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (go != null && OnDownEvent != null)
            {
                OnDownEvent(go);
            }
        }
        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            if (go != null && OnUpEvent != null)
            {
                OnUpEvent(go);
            }
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            if (go != null && OnClickEvent != null)
            {
                OnClickEvent(go);
            }
        }
        public override void OnMove(AxisEventData eventData)
        {
            base.OnMove(eventData);
            if (go != null && OnMoveEvent != null)
            {
                // A move has no start point: moveVector goes in the first vector slot and
                // Vector2.zero in the second.
                OnMoveEvent(go, eventData.moveVector, Vector2.zero);
            }
        }
        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            if (go != null && OnDragBeginEvent != null)
            {
                OnDragBeginEvent(go, eventData.pressPosition, eventData.position);
            }
        }
        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            if (go != null && OnDragEndEvent != null)
            {
                OnDragEndEvent(go, eventData.pressPosition, eventData.position);
            }
        }
        #endregion
    }
}
