// Stand-in for Unity's UI (UnityEngine.UI) and event system (UnityEngine.EventSystems): screen-space canvases, graphics, buttons; taps reach the topmost graphic under them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay }
    public sealed partial class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public bool isRootCanvas { get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; } }
        internal override void OnAwake()
        {
            // An overlay canvas spans the screen, so its children's world positions are screen pixels.
            RectTransform rt = gameObject.GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>();
            // The canvas is fitted to the screen only once, when it wakes, so later screen size
            // changes are not followed. Unity keeps a root overlay canvas sized to the screen.
            if (renderMode == RenderMode.ScreenSpaceOverlay && isRootCanvas) { rt.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0); rt.sizeDelta = new Vector2(Screen.width, Screen.height); rt.localScale = Vector3.one; }
        }
    }
    public sealed partial class CanvasGroup : Behaviour { public bool blocksRaycasts { get; set; } = true; }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public abstract partial class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }
        /// <summary>
        /// Null here, as is an Image's texture when it has no sprite. Unity falls back to a white
        /// texture.
        /// </summary>
        public virtual Texture mainTexture { get { return null; } }
        public RectTransform rectTransform { get { return transform as RectTransform ?? gameObject.AddComponent<RectTransform>(); } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
    }
    public abstract partial class MaskableGraphic : Graphic { }

    public partial class Image : MaskableGraphic
    {
        public enum Type { Simple }
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public float fillAmount { get; set; } = 1;
        public override Texture mainTexture { get { return sprite == null ? null : sprite.texture; } }
    }
    public partial class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public partial class Selectable : UIBehaviour, EventSystems.IPointerDownHandler, EventSystems.IPointerUpHandler
    {
        public bool interactable { get; set; } = true;
        /// <summary>
        /// No parent CanvasGroup is consulted, unlike Unity, where a group with interactable false
        /// makes this false.
        /// </summary>
        public bool IsInteractable() { return interactable && isActiveAndEnabled; }
        public virtual void OnPointerDown(EventSystems.PointerEventData e) { }
        public virtual void OnPointerUp(EventSystems.PointerEventData e) { }
    }
    public partial class Button : Selectable, EventSystems.IPointerClickHandler
    {
        [Serializable] public partial class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public virtual void OnPointerClick(EventSystems.PointerEventData e) { if (IsInteractable()) onClick.Invoke(); }
    }
    /// <summary>A drag on the handle (or a press beside it, which jumps there) moves the value from left to right along the handle's parent rect; the handle follows the value.</summary>
    public partial class Slider : Selectable, EventSystems.IDragHandler
    {
        [Serializable] public partial class SliderEvent : UnityEvent<float> { }
        float v, offset;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        /// <summary>
        /// Changing minValue or maxValue does not re-clamp value or move the handle, as Unity's
        /// setters do.
        /// </summary>
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1;
        public bool wholeNumbers { get; set; }
        public RectTransform handleRect { get; set; }
        RectTransform area { get { return handleRect == null ? null : handleRect.parent as RectTransform; } }
        public float value { get { return v; } set { float n = Mathf.Clamp(value, minValue, maxValue); if (wholeNumbers) n = Mathf.Round(n); if (n == v) return; v = n; MoveHandle(); onValueChanged.Invoke(v); } }
        public float normalizedValue { get { return maxValue == minValue ? 0 : (v - minValue) / (maxValue - minValue); } set { this.value = minValue + value * (maxValue - minValue); } }
        /// <summary>
        /// The handle moves by its localPosition here, whereas Unity's Slider sets the handle's
        /// anchorMin and anchorMax.
        /// </summary>
        void MoveHandle() { if (area != null) handleRect.localPosition = new Vector3(area.rect.xMin + normalizedValue * area.rect.width, handleRect.localPosition.y, handleRect.localPosition.z); }
        float LocalX(RectTransform r, Vector2 screen) { Vector2 l; RectTransformUtility.ScreenPointToLocalPointInRectangle(r, screen, null, out l); return l.x; }
        public override void OnPointerDown(EventSystems.PointerEventData e)
        {
            if (!IsInteractable()) return;
            offset = 0;
            if (area != null && RectTransformUtility.RectangleContainsScreenPoint(handleRect, e.position)) offset = LocalX(handleRect, e.position); else OnDrag(e);
        }
        public virtual void OnDrag(EventSystems.PointerEventData e)
        {
            if (IsInteractable() && area != null && area.rect.width > 0) normalizedValue = Mathf.Clamp01((LocalX(area, e.position) - area.rect.xMin - offset) / area.rect.width);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public partial class UIBehaviour : MonoBehaviour { }
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData e); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData e); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData e); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData e); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData e); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData e); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData e); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData e); }
    public partial class AbstractEventData { }
    public partial class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem es) { }
    }
    public partial class AxisEventData : BaseEventData { public AxisEventData(EventSystem es) : base(es) { } public Vector2 moveVector { get; set; } }
    public partial struct RaycastResult { public GameObject gameObject; public Vector2 screenPosition; }
    public partial class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem es) : base(es) { }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public int clickCount { get; set; }
        public bool dragging { get; set; }
    }

    public static partial class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        public static EventFunction<IPointerEnterHandler> pointerEnterHandler = (h, e) => h.OnPointerEnter((PointerEventData)e);
        public static EventFunction<IPointerExitHandler> pointerExitHandler = (h, e) => h.OnPointerExit((PointerEventData)e);
        public static EventFunction<IPointerClickHandler> pointerClickHandler = (h, e) => h.OnPointerClick((PointerEventData)e);
        public static EventFunction<IPointerDownHandler> pointerDownHandler = (h, e) => h.OnPointerDown((PointerEventData)e);
        public static EventFunction<IPointerUpHandler> pointerUpHandler = (h, e) => h.OnPointerUp((PointerEventData)e);
        public static EventFunction<IBeginDragHandler> beginDragHandler = (h, e) => h.OnBeginDrag((PointerEventData)e);
        public static EventFunction<IDragHandler> dragHandler = (h, e) => h.OnDrag((PointerEventData)e);
        public static EventFunction<IEndDragHandler> endDragHandler = (h, e) => h.OnEndDrag((PointerEventData)e);
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents<T>().Any(c => !(c is Behaviour) || ((Behaviour)(object)c).isActiveAndEnabled)) return t.gameObject;
            return null;
        }
        public static bool Execute<T>(GameObject target, BaseEventData data, EventFunction<T> f) where T : IEventSystemHandler
        {
            bool any = false;
            if (target == null) return false;
            foreach (T h in target.GetComponents<T>())
            {
                if (h is Behaviour && !((Behaviour)(object)h).isActiveAndEnabled) continue;
                any = true;
                try { f(h, data); } catch (Exception ex) { Debug.LogException(ex); }
            }
            return any;
        }
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData data, EventFunction<T> f) where T : IEventSystemHandler
        {
            GameObject h = GetEventHandler<T>(root); if (h != null) Execute(h, data, f); return h;
        }
    }

    /// <summary>Pointer events from the player's touches: the topmost raycast target under a touch gets down/up/click and drag events, and it and its parents enter/exit.</summary>
    public partial class EventSystem : UIBehaviour
    {
        static EventSystem currentSystem;
        /// <summary>
        /// Never null here, because the first read creates one. Unity's current is null while no
        /// EventSystem is active.
        /// </summary>
        public static EventSystem current { get { return currentSystem ?? (currentSystem = new EventSystem()); } set { currentSystem = value; } }
        /// <summary>
        /// Unity's default is 10 pixels.
        /// </summary>
        public int pixelDragThreshold { get; set; } = 5;
        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }
        /// <summary>
        /// Ignores pointerId and gives false unless a touch or the left mouse button is down or
        /// released this frame. Unity's version also reports a mouse hovering over UI.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) { return Input.touchCount > 0 || Input.GetMouseButton(0) || Input.GetMouseButtonUp(0) ? Pick(Input.mousePosition) != null : false; }

        internal static GameObject Pick(Vector2 p)
        {
            GameObject best = null;
            foreach (GameObject g in Engine.AllObjects())
            {
                if (!g.activeInHierarchy) continue;
                UI.Graphic gr = g.GetComponent<UI.Graphic>();
                if (gr == null || !gr.enabled || !gr.raycastTarget || gr.GetComponentInParent<Canvas>() == null) continue;
                // Only the nearest CanvasGroup is checked. Unity also honours blocksRaycasts false
                // on groups higher up.
                CanvasGroup cg = g.GetComponentInParent<CanvasGroup>(); if (cg != null && !cg.blocksRaycasts) continue;
                RectTransform rt = g.transform as RectTransform;
                // The last match in Engine.AllObjects order wins, with no canvas sort order or
                // depth considered. Unity's raycaster orders hits by those.
                if (rt != null && RectTransformUtility.RectangleContainsScreenPoint(rt, p)) best = g;
            }
            return best;
        }

        static readonly Dictionary<int, PointerEventData> pointers = new Dictionary<int, PointerEventData>();
        internal static void Process()
        {
            foreach (Touch t in Input.touches)
            {
                PointerEventData e;
                if (t.phase == TouchPhase.Began)
                {
                    e = new PointerEventData(current) { pointerId = t.fingerId, position = t.position, pressPosition = t.position, eligibleForClick = true };
                    pointers[t.fingerId] = e;
                    GameObject hit = Pick(t.position);
                    e.pointerCurrentRaycast = e.pointerPressRaycast = new RaycastResult { gameObject = hit, screenPosition = t.position };
                    e.pointerEnter = hit;
                    // Enter is sent only when a touch starts and exit only when it ends. Unity
                    // also sends them as a pointer moves between objects.
                    for (Transform h = hit == null ? null : hit.transform; h != null; h = h.parent) ExecuteEvents.Execute(h.gameObject, e, ExecuteEvents.pointerEnterHandler);
                    e.pointerPress = ExecuteEvents.ExecuteHierarchy(hit, e, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
                    e.rawPointerPress = hit;
                    e.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(hit);
                    continue;
                }
                if (!pointers.TryGetValue(t.fingerId, out e)) continue;
                e.delta = t.position - e.position; e.position = t.position;
                if (t.phase == TouchPhase.Moved && e.pointerDrag != null)
                {
                    if (!e.dragging && (t.position - e.pressPosition).magnitude >= current.pixelDragThreshold)
                    {
                        e.dragging = true; e.eligibleForClick = false; ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.beginDragHandler);
                    }
                    if (e.dragging) ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.dragHandler);
                }
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    pointers.Remove(t.fingerId);
                    GameObject over = Pick(t.position);
                    e.pointerCurrentRaycast = new RaycastResult { gameObject = over, screenPosition = t.position };
                    ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerUpHandler);
                    GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
                    // Always 1 here, whereas Unity counts quick repeated clicks.
                    if (e.eligibleForClick && e.pointerPress != null && clickHandler == e.pointerPress) { e.clickCount = 1; ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerClickHandler); }
                    // No drop event follows a drag, unlike Unity.
                    if (e.dragging && e.pointerDrag != null) ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.endDragHandler);
                    e.dragging = false;
                    for (Transform h = e.pointerEnter == null ? null : e.pointerEnter.transform; h != null; h = h.parent) ExecuteEvents.Execute(h.gameObject, e, ExecuteEvents.pointerExitHandler);
                }
            }
        }
    }

    /// <summary>Inspector-set pointer entries (EventTrigger): each entry's callback is called with the event data.</summary>
    public partial class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public partial class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable] public partial class Entry { public EventTriggerType eventID = EventTriggerType.PointerClick; public TriggerEvent callback = new TriggerEvent(); }
        public List<Entry> triggers { get; set; } = new List<Entry>();
        void Run(EventTriggerType id, BaseEventData e) { foreach (Entry en in triggers.ToArray()) if (en.eventID == id) en.callback.Invoke(e); }
        public virtual void OnPointerEnter(PointerEventData e) { Run(EventTriggerType.PointerEnter, e); }
        public virtual void OnPointerExit(PointerEventData e) { Run(EventTriggerType.PointerExit, e); }
        public virtual void OnPointerDown(PointerEventData e) { Run(EventTriggerType.PointerDown, e); }
        public virtual void OnPointerUp(PointerEventData e) { Run(EventTriggerType.PointerUp, e); }
        public virtual void OnPointerClick(PointerEventData e) { Run(EventTriggerType.PointerClick, e); }
        public virtual void OnBeginDrag(PointerEventData e) { Run(EventTriggerType.BeginDrag, e); }
        public virtual void OnDrag(PointerEventData e) { Run(EventTriggerType.Drag, e); }
        public virtual void OnEndDrag(PointerEventData e) { Run(EventTriggerType.EndDrag, e); }
        public virtual void OnMove(AxisEventData e) { Run(EventTriggerType.Move, e); }
    }
    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel }
}
