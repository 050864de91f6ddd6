namespace CybeVan.Core.Input
{
    /// <summary>
    /// 操作适配器: the input source that ARStandInput.Set takes. ARStandInput writes its gesture
    /// callbacks into the properties and the adapter calls them; the adapter also switches between
    /// touch and joystick modes.
    /// </summary>
    public interface IARStandAdapter
    {
        ARStandInput.ClickEvent OnClick { get; set; }

        ARStandInput.ClickObjectEvent OnClickObject { get; set; }

        ARStandInput.DoubleClickEvent OnDoubleClick { get; set; }

        ARStandInput.DoubleClickObjectEvent OnDoubleClickObject { get; set; }

        ARStandInput.DragObjectEvent OnDragObject { get; set; }

        ARStandInput.SwipeEvent OnSwipe { get; set; }

        ARStandInput.PinchEvent OnPinch { get; set; }

        ARStandInput.JoyMoveEvent OnJoyMove { get; set; }

        ARStandInput.JoyButtonDownEvent OnJoyButtonDown { get; set; }

        ARStandInput.JoyButtonClickEvent OnJoyButtonClick { get; set; }

        ARStandInput.JoyButtonUpEvent OnJoyButtonUp { get; set; }

        ARStandInput.GyroscopeEvent OnGyroscopeChanged { get; set; }

        /// <summary>
        /// True while input goes to the joystick, false while it goes to touch.
        /// </summary>
        bool JoystickState { get; }

        void OpenJoystick();

        void CloseJoystick();

        void OpenTouch();

        void CloseTouch();
    }
}
