/*
 * Builds typed .NET delegates that forward to Lua functions, so Lua code can be attached to C#
 * events and callbacks of any delegate type listed in a lookup table. The static constructor fills
 * the table through Register, which maps each delegate Type to a factory method. CreateDelegate
 * looks up a Type and runs its factory. Each factory returns a do-nothing delegate when no Lua
 * function is given. Otherwise it wraps the function in a private LuaDelegate subclass whose Call
 * method pushes the arguments, runs the function and, for the few non-void types, reads one result
 * back. RemoveDelegate undoes a subscription by finding the entry of a multicast delegate whose
 * LuaDelegate target holds a given LuaFunction.
 */
using System;
using System.Collections.Generic;
using LuaInterface;

/// <summary>
/// Static, so the table and every factory are shared by all callers. Every conversion from a
/// LuaFunction to a typed delegate goes through the same dict.
/// </summary>
public static class DelegateFactory
{
    /// <summary>
    /// Keyed by the exact delegate Type. Closed generic types are distinct keys, so
    /// System.Action&lt;bool&gt; is found but a lookup for System.Action&lt;int&gt; misses, and
    /// CreateDelegate throws for it.
    /// </summary>
    static Dictionary<Type, DelegateValue> dict = new Dictionary<Type, DelegateValue>();
    /// <summary>
    /// Signature shared by every factory below. It takes a LuaFunction, possibly null, and returns
    /// a Delegate that must be of the Type it is stored under, because nothing in the table checks
    /// that pairing.
    /// </summary>
    delegate Delegate DelegateValue(LuaFunction func);
    /// <summary>
    /// Runs Register before any static member of the class is first used, so CreateDelegate never
    /// looks up an empty table on its first call.
    /// </summary>
    static DelegateFactory()
    {
        Register();
    }
    
    /// <summary>
    /// Public so the table can be rebuilt at runtime. Each line pairs one delegate Type with the
    /// factory that builds exactly that type, and adding a new type needs both a factory method
    /// below and a line here.
    /// </summary>
    [NoToLua]
    public static void Register()
    {
        // Clearing comes first because Dictionary.Add throws ArgumentException on a key that is
        // already present. A second call to Register therefore rebuilds the same table instead of
        // failing on the first duplicate.
        dict.Clear();
        // System.Action and UnityAction both take no arguments, yet they are different delegate
        // types, so each has its own entry and factory.
        dict.Add(typeof(System.Action), new DelegateValue(System_Action));
        dict.Add(typeof(UnityEngine.Events.UnityAction), new DelegateValue(UnityEngine_Events_UnityAction));
        // Both TestEventListener types take a single GameObject. They are still registered
        // separately, because lookup is by delegate type and not by signature.
        dict.Add(typeof(TestEventListener.OnClick), new DelegateValue(TestEventListener_OnClick));
        dict.Add(typeof(TestEventListener.VoidDelegate), new DelegateValue(TestEventListener_VoidDelegate));
        // The Predicate and Comparison entries, with the Func entry further down, are the only
        // ones whose wrappers read a value back from Lua. Their Lua-less fallbacks return false, 0
        // and null.
        dict.Add(typeof(System.Predicate<UnityEngine.GameObject>), new DelegateValue(System_Predicate_UnityEngine_GameObject));
        dict.Add(typeof(System.Action<UnityEngine.GameObject>), new DelegateValue(System_Action_UnityEngine_GameObject));
        dict.Add(typeof(System.Comparison<UnityEngine.GameObject>), new DelegateValue(System_Comparison_UnityEngine_GameObject));
        // Unity engine callback types for logging, cameras and audio streaming. Their wrappers
        // push the arguments and read nothing back.
        dict.Add(typeof(UnityEngine.Application.LogCallback), new DelegateValue(UnityEngine_Application_LogCallback));
        dict.Add(typeof(UnityEngine.Camera.CameraCallback), new DelegateValue(UnityEngine_Camera_CameraCallback));
        dict.Add(typeof(UnityEngine.AudioClip.PCMReaderCallback), new DelegateValue(UnityEngine_AudioClip_PCMReaderCallback));
        dict.Add(typeof(UnityEngine.AudioClip.PCMSetPositionCallback), new DelegateValue(UnityEngine_AudioClip_PCMSetPositionCallback));
        // ARStandInput event types. Their wrappers push Vector2, Vector3, GameObject, string,
        // float or Quaternion arguments through the typed Push calls.
        dict.Add(typeof(CybeVan.Core.Input.ARStandInput.ClickEvent), new DelegateValue(CybeVan_Core_Input_ARStandInput_ClickEvent));
        dict.Add(typeof(CybeVan.Core.Input.ARStandInput.ClickObjectEvent), new DelegateValue(CybeVan_Core_Input_ARStandInput_ClickObjectEvent));
        dict.Add(typeof(CybeVan.Core.Input.ARStandInput.DoubleClickEvent), new DelegateValue(CybeVan_Core_Input_ARStandInput_DoubleClickEvent));
        dict.Add(typeof(CybeVan.Core.Input.ARStandInput.DoubleClickObjectEvent), new DelegateValue(CybeVan_Core_Input_ARStandInput_DoubleClickObjectEvent));
        dict.Add(typeof(CybeVan.Core.Input.ARStandInput.DragObjectEvent), new DelegateValue(CybeVan_Core_Input_ARStandInput_DragObjectEvent));
        dict.Add(typeof(CybeVan.Core.Input.ARStandInput.SwipeEvent), new DelegateValue(CybeVan_Core_Input_ARStandInput_SwipeEvent));
        dict.Add(typeof(CybeVan.Core.Input.ARStandInput.PinchEvent), new DelegateValue(CybeVan_Core_Input_ARStandInput_PinchEvent));
        dict.Add(typeof(CybeVan.Core.Input.ARStandInput.JoyMoveEvent), new DelegateValue(CybeVan_Core_Input_ARStandInput_JoyMoveEvent));
        dict.Add(typeof(CybeVan.Core.Input.ARStandInput.JoyButtonDownEvent), new DelegateValue(CybeVan_Core_Input_ARStandInput_JoyButtonDownEvent));
        dict.Add(typeof(CybeVan.Core.Input.ARStandInput.JoyButtonClickEvent), new DelegateValue(CybeVan_Core_Input_ARStandInput_JoyButtonClickEvent));
        dict.Add(typeof(CybeVan.Core.Input.ARStandInput.JoyButtonUpEvent), new DelegateValue(CybeVan_Core_Input_ARStandInput_JoyButtonUpEvent));
        dict.Add(typeof(CybeVan.Core.Input.ARStandInput.GyroscopeEvent), new DelegateValue(CybeVan_Core_Input_ARStandInput_GyroscopeEvent));
        // FingerGestures handler types. Per-finger variants pass an Int32 finger index first; the
        // rest start with Vector2 positions.
        dict.Add(typeof(FingerGestures.FingerDownEventHandler), new DelegateValue(FingerGestures_FingerDownEventHandler));
        dict.Add(typeof(FingerGestures.FingerUpEventHandler), new DelegateValue(FingerGestures_FingerUpEventHandler));
        dict.Add(typeof(FingerGestures.FingerStationaryBeginEventHandler), new DelegateValue(FingerGestures_FingerStationaryBeginEventHandler));
        dict.Add(typeof(FingerGestures.FingerStationaryEventHandler), new DelegateValue(FingerGestures_FingerStationaryEventHandler));
        dict.Add(typeof(FingerGestures.FingerStationaryEndEventHandler), new DelegateValue(FingerGestures_FingerStationaryEndEventHandler));
        dict.Add(typeof(FingerGestures.FingerMoveEventHandler), new DelegateValue(FingerGestures_FingerMoveEventHandler));
        dict.Add(typeof(FingerGestures.FingerLongPressEventHandler), new DelegateValue(FingerGestures_FingerLongPressEventHandler));
        dict.Add(typeof(FingerGestures.FingerDragBeginEventHandler), new DelegateValue(FingerGestures_FingerDragBeginEventHandler));
        dict.Add(typeof(FingerGestures.FingerDragMoveEventHandler), new DelegateValue(FingerGestures_FingerDragMoveEventHandler));
        dict.Add(typeof(FingerGestures.FingerDragEndEventHandler), new DelegateValue(FingerGestures_FingerDragEndEventHandler));
        dict.Add(typeof(FingerGestures.FingerTapEventHandler), new DelegateValue(FingerGestures_FingerTapEventHandler));
        dict.Add(typeof(FingerGestures.FingerSwipeEventHandler), new DelegateValue(FingerGestures_FingerSwipeEventHandler));
        dict.Add(typeof(FingerGestures.LongPressEventHandler), new DelegateValue(FingerGestures_LongPressEventHandler));
        dict.Add(typeof(FingerGestures.DragBeginEventHandler), new DelegateValue(FingerGestures_DragBeginEventHandler));
        dict.Add(typeof(FingerGestures.DragMoveEventHandler), new DelegateValue(FingerGestures_DragMoveEventHandler));
        dict.Add(typeof(FingerGestures.DragEndEventHandler), new DelegateValue(FingerGestures_DragEndEventHandler));
        dict.Add(typeof(FingerGestures.TapEventHandler), new DelegateValue(FingerGestures_TapEventHandler));
        dict.Add(typeof(FingerGestures.SwipeEventHandler), new DelegateValue(FingerGestures_SwipeEventHandler));
        dict.Add(typeof(FingerGestures.PinchEventHandler), new DelegateValue(FingerGestures_PinchEventHandler));
        dict.Add(typeof(FingerGestures.PinchMoveEventHandler), new DelegateValue(FingerGestures_PinchMoveEventHandler));
        dict.Add(typeof(FingerGestures.RotationBeginEventHandler), new DelegateValue(FingerGestures_RotationBeginEventHandler));
        dict.Add(typeof(FingerGestures.RotationMoveEventHandler), new DelegateValue(FingerGestures_RotationMoveEventHandler));
        dict.Add(typeof(FingerGestures.RotationEndEventHandler), new DelegateValue(FingerGestures_RotationEndEventHandler));
        dict.Add(typeof(FingerGestures.FingersUpdatedEventDelegate), new DelegateValue(FingerGestures_FingersUpdatedEventDelegate));
        // EasyTouch handler types. Every one except EasyTouchIsReadyHandler takes a single
        // Gesture, which the wrappers pass with PushObject.
        dict.Add(typeof(EasyTouch.TouchCancelHandler), new DelegateValue(EasyTouch_TouchCancelHandler));
        dict.Add(typeof(EasyTouch.Cancel2FingersHandler), new DelegateValue(EasyTouch_Cancel2FingersHandler));
        dict.Add(typeof(EasyTouch.TouchStartHandler), new DelegateValue(EasyTouch_TouchStartHandler));
        dict.Add(typeof(EasyTouch.TouchDownHandler), new DelegateValue(EasyTouch_TouchDownHandler));
        dict.Add(typeof(EasyTouch.TouchUpHandler), new DelegateValue(EasyTouch_TouchUpHandler));
        dict.Add(typeof(EasyTouch.SimpleTapHandler), new DelegateValue(EasyTouch_SimpleTapHandler));
        dict.Add(typeof(EasyTouch.DoubleTapHandler), new DelegateValue(EasyTouch_DoubleTapHandler));
        dict.Add(typeof(EasyTouch.LongTapStartHandler), new DelegateValue(EasyTouch_LongTapStartHandler));
        dict.Add(typeof(EasyTouch.LongTapHandler), new DelegateValue(EasyTouch_LongTapHandler));
        dict.Add(typeof(EasyTouch.LongTapEndHandler), new DelegateValue(EasyTouch_LongTapEndHandler));
        dict.Add(typeof(EasyTouch.DragStartHandler), new DelegateValue(EasyTouch_DragStartHandler));
        dict.Add(typeof(EasyTouch.DragHandler), new DelegateValue(EasyTouch_DragHandler));
        dict.Add(typeof(EasyTouch.DragEndHandler), new DelegateValue(EasyTouch_DragEndHandler));
        dict.Add(typeof(EasyTouch.SwipeStartHandler), new DelegateValue(EasyTouch_SwipeStartHandler));
        dict.Add(typeof(EasyTouch.SwipeHandler), new DelegateValue(EasyTouch_SwipeHandler));
        dict.Add(typeof(EasyTouch.SwipeEndHandler), new DelegateValue(EasyTouch_SwipeEndHandler));
        dict.Add(typeof(EasyTouch.TouchStart2FingersHandler), new DelegateValue(EasyTouch_TouchStart2FingersHandler));
        dict.Add(typeof(EasyTouch.TouchDown2FingersHandler), new DelegateValue(EasyTouch_TouchDown2FingersHandler));
        dict.Add(typeof(EasyTouch.TouchUp2FingersHandler), new DelegateValue(EasyTouch_TouchUp2FingersHandler));
        dict.Add(typeof(EasyTouch.SimpleTap2FingersHandler), new DelegateValue(EasyTouch_SimpleTap2FingersHandler));
        dict.Add(typeof(EasyTouch.DoubleTap2FingersHandler), new DelegateValue(EasyTouch_DoubleTap2FingersHandler));
        dict.Add(typeof(EasyTouch.LongTapStart2FingersHandler), new DelegateValue(EasyTouch_LongTapStart2FingersHandler));
        dict.Add(typeof(EasyTouch.LongTap2FingersHandler), new DelegateValue(EasyTouch_LongTap2FingersHandler));
        dict.Add(typeof(EasyTouch.LongTapEnd2FingersHandler), new DelegateValue(EasyTouch_LongTapEnd2FingersHandler));
        dict.Add(typeof(EasyTouch.TwistHandler), new DelegateValue(EasyTouch_TwistHandler));
        dict.Add(typeof(EasyTouch.TwistEndHandler), new DelegateValue(EasyTouch_TwistEndHandler));
        dict.Add(typeof(EasyTouch.PinchInHandler), new DelegateValue(EasyTouch_PinchInHandler));
        dict.Add(typeof(EasyTouch.PinchOutHandler), new DelegateValue(EasyTouch_PinchOutHandler));
        dict.Add(typeof(EasyTouch.PinchEndHandler), new DelegateValue(EasyTouch_PinchEndHandler));
        dict.Add(typeof(EasyTouch.DragStart2FingersHandler), new DelegateValue(EasyTouch_DragStart2FingersHandler));
        dict.Add(typeof(EasyTouch.Drag2FingersHandler), new DelegateValue(EasyTouch_Drag2FingersHandler));
        dict.Add(typeof(EasyTouch.DragEnd2FingersHandler), new DelegateValue(EasyTouch_DragEnd2FingersHandler));
        dict.Add(typeof(EasyTouch.SwipeStart2FingersHandler), new DelegateValue(EasyTouch_SwipeStart2FingersHandler));
        dict.Add(typeof(EasyTouch.Swipe2FingersHandler), new DelegateValue(EasyTouch_Swipe2FingersHandler));
        dict.Add(typeof(EasyTouch.SwipeEnd2FingersHandler), new DelegateValue(EasyTouch_SwipeEnd2FingersHandler));
        dict.Add(typeof(EasyTouch.EasyTouchIsReadyHandler), new DelegateValue(EasyTouch_EasyTouchIsReadyHandler));
        // EasyJoystick handler types. Each takes one MovingJoystick, also passed with PushObject.
        dict.Add(typeof(EasyJoystick.JoystickMoveStartHandler), new DelegateValue(EasyJoystick_JoystickMoveStartHandler));
        dict.Add(typeof(EasyJoystick.JoystickMoveHandler), new DelegateValue(EasyJoystick_JoystickMoveHandler));
        dict.Add(typeof(EasyJoystick.JoystickMoveEndHandler), new DelegateValue(EasyJoystick_JoystickMoveEndHandler));
        dict.Add(typeof(EasyJoystick.JoystickTouchStartHandler), new DelegateValue(EasyJoystick_JoystickTouchStartHandler));
        dict.Add(typeof(EasyJoystick.JoystickTapHandler), new DelegateValue(EasyJoystick_JoystickTapHandler));
        dict.Add(typeof(EasyJoystick.JoystickDoubleTapHandler), new DelegateValue(EasyJoystick_JoystickDoubleTapHandler));
        dict.Add(typeof(EasyJoystick.JoystickTouchUpHandler), new DelegateValue(EasyJoystick_JoystickTouchUpHandler));
        // EasyButton handler types. Each takes one string, passed with the typed Push.
        dict.Add(typeof(EasyButton.ButtonDownHandler), new DelegateValue(EasyButton_ButtonDownHandler));
        dict.Add(typeof(EasyButton.ButtonPressHandler), new DelegateValue(EasyButton_ButtonPressHandler));
        dict.Add(typeof(EasyButton.ButtonUpHandler), new DelegateValue(EasyButton_ButtonUpHandler));
        // UiEventTrigger delegate types, one with a GameObject and one with a GameObject and two
        // Vector2 values.
        dict.Add(typeof(Assets.script.ScEngine.UiEventTrigger.UiPointDelegate), new DelegateValue(Assets_script_ScEngine_UiEventTrigger_UiPointDelegate));
        dict.Add(typeof(Assets.script.ScEngine.UiEventTrigger.UiDragDelegate), new DelegateValue(Assets_script_ScEngine_UiEventTrigger_UiDragDelegate));
        // Generic System delegates over project types. The Func entry is the one here whose
        // wrapper returns an object read from Lua.
        dict.Add(typeof(System.Action<int, string, object>), new DelegateValue(System_Action_int_string_object));
        dict.Add(typeof(UnityEngine.RectTransform.ReapplyDrivenProperties), new DelegateValue(UnityEngine_RectTransform_ReapplyDrivenProperties));
        dict.Add(typeof(System.Action<CybeVan.Core.AssetBundleDownNew.ICallBackBundleNode>), new DelegateValue(System_Action_Vuforia_AssetBundleDown_ICallBackBundleNode));
        dict.Add(typeof(System.Func<CybeVan.BinNew.BinNodeManager.ResultMessage, UnityEngine.GameObject, System.Collections.IEnumerator>), new DelegateValue(System_Func_CybeVan_BinNew_BinNodeManager_ResultMessage_UnityEngine_GameObject_System_Collections_IEnumerator));
        // GeneralInput delegate types. Most take an InputButton value, and the ones carrying a
        // GameObject push it first.
        dict.Add(typeof(script.input.GeneralInput.OnClickDelegate), new DelegateValue(script_input_GeneralInput_OnClickDelegate));
        dict.Add(typeof(script.input.GeneralInput.OnDoubleClickDelegate), new DelegateValue(script_input_GeneralInput_OnDoubleClickDelegate));
        dict.Add(typeof(script.input.GeneralInput.OnDragDelegate), new DelegateValue(script_input_GeneralInput_OnDragDelegate));
        dict.Add(typeof(script.input.GeneralInput.OnPinchDelegate), new DelegateValue(script_input_GeneralInput_OnPinchDelegate));
        dict.Add(typeof(script.input.GeneralInput.OnSwipeDelegate), new DelegateValue(script_input_GeneralInput_OnSwipeDelegate));
        dict.Add(typeof(script.input.GeneralInput.OnLongPressedDelegate), new DelegateValue(script_input_GeneralInput_OnLongPressedDelegate));
        dict.Add(typeof(System.Action<Vuforia.VuforiaUnity.InitError>), new DelegateValue(System_Action_Vuforia_VuforiaUnity_InitError));
        // Last entry. A new Action<T> for another T needs its own line, because Action<bool> does
        // not match any other closed type.
        dict.Add(typeof(System.Action<bool>), new DelegateValue(System_Action_bool));
    }
    
    /// <summary>
    /// Resolves t in the table and runs its factory. Left with func null, the result is a delegate
    /// of type t that does nothing, or returns its type's default, and can be assigned or combined
    /// like any other. With a function, every invocation of the result calls into Lua. An
    /// unregistered t throws LuaException naming the type.
    /// </summary>
    [NoToLua]
    public static Delegate CreateDelegate(Type t, LuaFunction func = null)
    {
        DelegateValue value = null;

        // TryGetValue avoids a KeyNotFoundException and lets the thrown message name the missing
        // type through LuaMisc.GetTypeName.
        if (!dict.TryGetValue(t, out value))
        {
            throw new LuaException(string.Format("Delegate {0} not register", LuaMisc.GetTypeName(t)));
        }
        
        // Each call builds a fresh wrapper, so two calls with the same func give delegates that do
        // not compare equal. This is why RemoveDelegate matches by the wrapped function rather
        // than by delegate equality.
        return value(func);        
    }

    /// <summary>
    /// Removes from the multicast obj the first entry built around func and returns the new
    /// delegate, which the caller must store, because delegates are immutable. Example: obj holds
    /// A, B, C, where B wraps func. The result holds A and C, and func is passed to DelayDispose.
    /// With no match, obj comes back unchanged and nothing is disposed.
    /// </summary>
    [NoToLua]
    public static Delegate RemoveDelegate(Delegate obj, LuaFunction func)
    {
        // The state is fetched from func before the loop because it is needed right after a match
        // to queue the function for disposal.
        LuaState state = func.GetLuaState();
        // GetInvocationList splits a multicast delegate into its single entries, in invocation
        // order, so each entry's Target can be inspected.
        Delegate[] ds = obj.GetInvocationList();

        for (int i = 0; i < ds.Length; i++)
        {
            // Only wrappers made by the factories have a LuaDelegate as Target. The no-op
            // delegates from the null branches live in this static class, and they fail the cast
            // and are skipped, as are ordinary C# handlers.
            LuaDelegate ld = ds[i].Target as LuaDelegate;

            // Compares the function held by the wrapper, because each CreateDelegate call produces
            // a new wrapper whose delegate never equals an earlier one.
            if (ld != null && ld.func == func)
            {
                // ds[i] is the exact entry found, and its target is a unique wrapper instance, so
                // no other entry equals it and Remove drops just that one.
                obj = Delegate.Remove(obj, ds[i]);
                // Runs once per removed entry. At this point ld.func and func are the same
                // function by the match just made.
                state.DelayDispose(ld.func);
                // Stops at the first match, so a function subscribed twice needs two
                // RemoveDelegate calls to remove both entries.
                break;
            }
        }
        
        // Null when the removed entry was the only one, since Delegate.Remove returns null once
        // nothing is left.
        return obj;
    }
    
    /// <summary>
    /// Factory for System.Action. A null func yields an empty anonymous method, so the caller
    /// always gets a non-null delegate. Otherwise Call is bound as an instance method, which makes
    /// the wrapper the delegate's Target that RemoveDelegate looks for.
    /// </summary>
    public static Delegate System_Action(LuaFunction func)
    {
        if (func == null)
		{
            System.Action fn = delegate()
			{
			};
            return fn;
		}
        else
        {
            System_Action_Event target = new System_Action_Event(func);
            System.Action d = target.Call;
            return d;
        }
    }
    
    /// <summary>
    /// Keeps the LuaFunction through the LuaDelegate base. The inherited func field is what
    /// RemoveDelegate compares against.
    /// </summary>
    private class System_Action_Event : LuaDelegate
    {
        public System_Action_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// No arguments and no result, so a single func.Call() stands in for the BeginPCall, Push,
		/// PCall, EndPCall sequence that wrappers with parameters use.
		/// </summary>
		public void Call()
		{
			func.Call();
		}
    }
    
    /// <summary>
    /// Same shape as System_Action, but it must produce UnityAction, because C# does not convert
    /// one delegate type to another even when both take no arguments.
    /// </summary>
    public static Delegate UnityEngine_Events_UnityAction(LuaFunction func)
    {
        if (func == null)
		{
            UnityEngine.Events.UnityAction fn = delegate()
			{
			};
            return fn;
		}
        else
        {
            UnityEngine_Events_UnityAction_Event target = new UnityEngine_Events_UnityAction_Event(func);
            UnityEngine.Events.UnityAction d = target.Call;
            return d;
        }
    }
    
    private class UnityEngine_Events_UnityAction_Event : LuaDelegate
    {
        public UnityEngine_Events_UnityAction_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Zero-argument forwarding, the same as System_Action_Event.Call.
		/// </summary>
		public void Call()
		{
			func.Call();
		}
    }
    
    /// <summary>
    /// Factory for TestEventListener.OnClick. The no-op fallback must still declare the GameObject
    /// parameter to match the delegate's signature, though it ignores it.
    /// </summary>
    public static Delegate TestEventListener_OnClick(LuaFunction func)
    {
        if (func == null)
		{
            TestEventListener.OnClick fn = delegate(UnityEngine.GameObject param0)
			{
			};
            return fn;
		}
        else
        {
            TestEventListener_OnClick_Event target = new TestEventListener_OnClick_Event(func);
            TestEventListener.OnClick d = target.Call;
            return d;
        }
    }
    
    private class TestEventListener_OnClick_Event : LuaDelegate
    {
        public TestEventListener_OnClick_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// This is the pattern of every wrapper with parameters. BeginPCall opens the call, each
		/// argument is pushed in declaration order so param0 becomes the Lua function's first
		/// argument, PCall runs the function, and EndPCall ends the call.
		/// </summary>
		public void Call(UnityEngine.GameObject param0)
		{
			func.BeginPCall();
			func.Push(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Separate from the OnClick factory despite the same GameObject signature, since the table is
    /// keyed by delegate type.
    /// </summary>
    public static Delegate TestEventListener_VoidDelegate(LuaFunction func)
    {
        if (func == null)
		{
            TestEventListener.VoidDelegate fn = delegate(UnityEngine.GameObject param0)
			{
			};
            return fn;
		}
        else
        {
            TestEventListener_VoidDelegate_Event target = new TestEventListener_VoidDelegate_Event(func);
            TestEventListener.VoidDelegate d = target.Call;
            return d;
        }
    }
    
    private class TestEventListener_VoidDelegate_Event : LuaDelegate
    {
        public TestEventListener_VoidDelegate_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Passes the GameObject as the only Lua argument and reads nothing back.
		/// </summary>
		public void Call(UnityEngine.GameObject param0)
		{
			func.BeginPCall();
			func.Push(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for Predicate&lt;GameObject&gt;. A null func yields a predicate that answers false
    /// for every object, so a search driven by it matches nothing.
    /// </summary>
    public static Delegate System_Predicate_UnityEngine_GameObject(LuaFunction func)
    {
        if (func == null)
		{
            System.Predicate<UnityEngine.GameObject> fn = delegate(UnityEngine.GameObject param0)
			{
			return false;
			};
            return fn;
		}
        else
        {
            System_Predicate_UnityEngine_GameObject_Event target = new System_Predicate_UnityEngine_GameObject_Event(func);
            System.Predicate<UnityEngine.GameObject> d = target.Call;
            return d;
        }
    }
    
    private class System_Predicate_UnityEngine_GameObject_Event : LuaDelegate
    {
        public System_Predicate_UnityEngine_GameObject_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// The answer is read with CheckBoolean after PCall has produced it and before EndPCall
		/// ends the call. It is held in _o and returned only once the call is closed.
		/// </summary>
		public bool Call(UnityEngine.GameObject param0)
		{
			func.BeginPCall();
			func.Push(param0);
			func.PCall();
			bool _o = func.CheckBoolean();
			func.EndPCall();
			return _o;
		}
    }
    
    /// <summary>
    /// Factory for Action&lt;GameObject&gt;. Its fallback ignores the object and returns nothing.
    /// </summary>
    public static Delegate System_Action_UnityEngine_GameObject(LuaFunction func)
    {
        if (func == null)
		{
            System.Action<UnityEngine.GameObject> fn = delegate(UnityEngine.GameObject param0)
			{
			};
            return fn;
		}
        else
        {
            System_Action_UnityEngine_GameObject_Event target = new System_Action_UnityEngine_GameObject_Event(func);
            System.Action<UnityEngine.GameObject> d = target.Call;
            return d;
        }
    }
    
    private class System_Action_UnityEngine_GameObject_Event : LuaDelegate
    {
        public System_Action_UnityEngine_GameObject_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Single GameObject argument with no return value, matching the TestEventListener
		/// wrappers.
		/// </summary>
		public void Call(UnityEngine.GameObject param0)
		{
			func.BeginPCall();
			func.Push(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for Comparison&lt;GameObject&gt;. A null func yields a comparison that returns 0, so
    /// every pair counts as equal and a sort using it makes no ordering decision.
    /// </summary>
    public static Delegate System_Comparison_UnityEngine_GameObject(LuaFunction func)
    {
        if (func == null)
		{
            System.Comparison<UnityEngine.GameObject> fn = delegate(UnityEngine.GameObject param0, UnityEngine.GameObject param1)
			{
			return 0;
			};
            return fn;
		}
        else
        {
            System_Comparison_UnityEngine_GameObject_Event target = new System_Comparison_UnityEngine_GameObject_Event(func);
            System.Comparison<UnityEngine.GameObject> d = target.Call;
            return d;
        }
    }
    
    private class System_Comparison_UnityEngine_GameObject_Event : LuaDelegate
    {
        public System_Comparison_UnityEngine_GameObject_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Pushes param0 then param1, so the Lua function sees them as (a, b). Its number follows
		/// the Comparison convention: negative when a sorts first, zero when equal, positive when b
		/// sorts first.
		/// </summary>
		public int Call(UnityEngine.GameObject param0, UnityEngine.GameObject param1)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.PCall();
			// The Lua number is cast to int, which truncates toward zero. A result of -0.5 becomes
			// 0 and counts as equal, while -1.7 becomes -1.
			int _o = (int)func.CheckNumber();
			func.EndPCall();
			return _o;
		}
    }
    
    /// <summary>
    /// Factory for Application.LogCallback. The fallback must declare all three parameters even
    /// though it does nothing with them.
    /// </summary>
    public static Delegate UnityEngine_Application_LogCallback(LuaFunction func)
    {
        if (func == null)
		{
            UnityEngine.Application.LogCallback fn = delegate(System.String param0, System.String param1, UnityEngine.LogType param2)
			{
			};
            return fn;
		}
        else
        {
            UnityEngine_Application_LogCallback_Event target = new UnityEngine_Application_LogCallback_Event(func);
            UnityEngine.Application.LogCallback d = target.Call;
            return d;
        }
    }
    
    private class UnityEngine_Application_LogCallback_Event : LuaDelegate
    {
        public UnityEngine_Application_LogCallback_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Pushes the two strings and then the LogType value, so Lua receives three arguments in
		/// that order. Nothing is read back.
		/// </summary>
		public void Call(System.String param0, System.String param1, UnityEngine.LogType param2)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.Push(param2);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for Camera.CameraCallback, where the camera is the one argument forwarded.
    /// </summary>
    public static Delegate UnityEngine_Camera_CameraCallback(LuaFunction func)
    {
        if (func == null)
		{
            UnityEngine.Camera.CameraCallback fn = delegate(UnityEngine.Camera param0)
			{
			};
            return fn;
		}
        else
        {
            UnityEngine_Camera_CameraCallback_Event target = new UnityEngine_Camera_CameraCallback_Event(func);
            UnityEngine.Camera.CameraCallback d = target.Call;
            return d;
        }
    }
    
    private class UnityEngine_Camera_CameraCallback_Event : LuaDelegate
    {
        public UnityEngine_Camera_CameraCallback_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Passes the Camera as the single Lua argument.
		/// </summary>
		public void Call(UnityEngine.Camera param0)
		{
			func.BeginPCall();
			func.Push(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for AudioClip.PCMReaderCallback, whose only parameter is a float array.
    /// </summary>
    public static Delegate UnityEngine_AudioClip_PCMReaderCallback(LuaFunction func)
    {
        if (func == null)
		{
            UnityEngine.AudioClip.PCMReaderCallback fn = delegate(System.Single[] param0)
			{
			};
            return fn;
		}
        else
        {
            UnityEngine_AudioClip_PCMReaderCallback_Event target = new UnityEngine_AudioClip_PCMReaderCallback_Event(func);
            UnityEngine.AudioClip.PCMReaderCallback d = target.Call;
            return d;
        }
    }
    
    private class UnityEngine_AudioClip_PCMReaderCallback_Event : LuaDelegate
    {
        public UnityEngine_AudioClip_PCMReaderCallback_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// The float[] is pushed as one argument. Nothing is read back after PCall, since the
		/// delegate returns void.
		/// </summary>
		public void Call(System.Single[] param0)
		{
			func.BeginPCall();
			func.Push(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for AudioClip.PCMSetPositionCallback, which forwards one Int32.
    /// </summary>
    public static Delegate UnityEngine_AudioClip_PCMSetPositionCallback(LuaFunction func)
    {
        if (func == null)
		{
            UnityEngine.AudioClip.PCMSetPositionCallback fn = delegate(System.Int32 param0)
			{
			};
            return fn;
		}
        else
        {
            UnityEngine_AudioClip_PCMSetPositionCallback_Event target = new UnityEngine_AudioClip_PCMSetPositionCallback_Event(func);
            UnityEngine.AudioClip.PCMSetPositionCallback d = target.Call;
            return d;
        }
    }
    
    private class UnityEngine_AudioClip_PCMSetPositionCallback_Event : LuaDelegate
    {
        public UnityEngine_AudioClip_PCMSetPositionCallback_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Pushes the Int32 as the single Lua argument.
		/// </summary>
		public void Call(System.Int32 param0)
		{
			func.BeginPCall();
			func.Push(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for ARStandInput.ClickEvent. A Vector2 is the one forwarded value.
    /// </summary>
    public static Delegate CybeVan_Core_Input_ARStandInput_ClickEvent(LuaFunction func)
    {
        if (func == null)
		{
            CybeVan.Core.Input.ARStandInput.ClickEvent fn = delegate(UnityEngine.Vector2 param0)
			{
			};
            return fn;
		}
        else
        {
            CybeVan_Core_Input_ARStandInput_ClickEvent_Event target = new CybeVan_Core_Input_ARStandInput_ClickEvent_Event(func);
            CybeVan.Core.Input.ARStandInput.ClickEvent d = target.Call;
            return d;
        }
    }
    
    private class CybeVan_Core_Input_ARStandInput_ClickEvent_Event : LuaDelegate
    {
        public CybeVan_Core_Input_ARStandInput_ClickEvent_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Passes the Vector2 through the typed Push and reads no result.
		/// </summary>
		public void Call(UnityEngine.Vector2 param0)
		{
			func.BeginPCall();
			func.Push(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for ARStandInput.ClickObjectEvent, which pairs the object with its Vector2.
    /// </summary>
    public static Delegate CybeVan_Core_Input_ARStandInput_ClickObjectEvent(LuaFunction func)
    {
        if (func == null)
		{
            CybeVan.Core.Input.ARStandInput.ClickObjectEvent fn = delegate(UnityEngine.GameObject param0, UnityEngine.Vector2 param1)
			{
			};
            return fn;
		}
        else
        {
            CybeVan_Core_Input_ARStandInput_ClickObjectEvent_Event target = new CybeVan_Core_Input_ARStandInput_ClickObjectEvent_Event(func);
            CybeVan.Core.Input.ARStandInput.ClickObjectEvent d = target.Call;
            return d;
        }
    }
    
    private class CybeVan_Core_Input_ARStandInput_ClickObjectEvent_Event : LuaDelegate
    {
        public CybeVan_Core_Input_ARStandInput_ClickObjectEvent_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Object first, then the Vector2, so Lua gets (object, position) in that order.
		/// </summary>
		public void Call(UnityEngine.GameObject param0, UnityEngine.Vector2 param1)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for DoubleClickEvent. Its signature matches ClickEvent, but it needs its own entry
    /// because the types differ.
    /// </summary>
    public static Delegate CybeVan_Core_Input_ARStandInput_DoubleClickEvent(LuaFunction func)
    {
        if (func == null)
		{
            CybeVan.Core.Input.ARStandInput.DoubleClickEvent fn = delegate(UnityEngine.Vector2 param0)
			{
			};
            return fn;
		}
        else
        {
            CybeVan_Core_Input_ARStandInput_DoubleClickEvent_Event target = new CybeVan_Core_Input_ARStandInput_DoubleClickEvent_Event(func);
            CybeVan.Core.Input.ARStandInput.DoubleClickEvent d = target.Call;
            return d;
        }
    }
    
    private class CybeVan_Core_Input_ARStandInput_DoubleClickEvent_Event : LuaDelegate
    {
        public CybeVan_Core_Input_ARStandInput_DoubleClickEvent_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Single Vector2 argument, as in the ClickEvent wrapper.
		/// </summary>
		public void Call(UnityEngine.Vector2 param0)
		{
			func.BeginPCall();
			func.Push(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for DoubleClickObjectEvent, with GameObject and Vector2 parameters.
    /// </summary>
    public static Delegate CybeVan_Core_Input_ARStandInput_DoubleClickObjectEvent(LuaFunction func)
    {
        if (func == null)
		{
            CybeVan.Core.Input.ARStandInput.DoubleClickObjectEvent fn = delegate(UnityEngine.GameObject param0, UnityEngine.Vector2 param1)
			{
			};
            return fn;
		}
        else
        {
            CybeVan_Core_Input_ARStandInput_DoubleClickObjectEvent_Event target = new CybeVan_Core_Input_ARStandInput_DoubleClickObjectEvent_Event(func);
            CybeVan.Core.Input.ARStandInput.DoubleClickObjectEvent d = target.Call;
            return d;
        }
    }
    
    private class CybeVan_Core_Input_ARStandInput_DoubleClickObjectEvent_Event : LuaDelegate
    {
        public CybeVan_Core_Input_ARStandInput_DoubleClickObjectEvent_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Same push order as ClickObjectEvent: GameObject, then Vector2.
		/// </summary>
		public void Call(UnityEngine.GameObject param0, UnityEngine.Vector2 param1)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for DragObjectEvent, which has three parameters: a GameObject and two Vector2
    /// values.
    /// </summary>
    public static Delegate CybeVan_Core_Input_ARStandInput_DragObjectEvent(LuaFunction func)
    {
        if (func == null)
		{
            CybeVan.Core.Input.ARStandInput.DragObjectEvent fn = delegate(UnityEngine.GameObject param0, UnityEngine.Vector2 param1, UnityEngine.Vector2 param2)
			{
			};
            return fn;
		}
        else
        {
            CybeVan_Core_Input_ARStandInput_DragObjectEvent_Event target = new CybeVan_Core_Input_ARStandInput_DragObjectEvent_Event(func);
            CybeVan.Core.Input.ARStandInput.DragObjectEvent d = target.Call;
            return d;
        }
    }
    
    private class CybeVan_Core_Input_ARStandInput_DragObjectEvent_Event : LuaDelegate
    {
        public CybeVan_Core_Input_ARStandInput_DragObjectEvent_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Pushes the GameObject and then both Vector2 values in declaration order, so the Lua
		/// function takes three arguments.
		/// </summary>
		public void Call(UnityEngine.GameObject param0, UnityEngine.Vector2 param1, UnityEngine.Vector2 param2)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.Push(param2);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for SwipeEvent. It is the only ARStandInput type here that carries Vector3 values.
    /// </summary>
    public static Delegate CybeVan_Core_Input_ARStandInput_SwipeEvent(LuaFunction func)
    {
        if (func == null)
		{
            CybeVan.Core.Input.ARStandInput.SwipeEvent fn = delegate(UnityEngine.Vector3 param0, UnityEngine.Vector3 param1)
			{
			};
            return fn;
		}
        else
        {
            CybeVan_Core_Input_ARStandInput_SwipeEvent_Event target = new CybeVan_Core_Input_ARStandInput_SwipeEvent_Event(func);
            CybeVan.Core.Input.ARStandInput.SwipeEvent d = target.Call;
            return d;
        }
    }
    
    private class CybeVan_Core_Input_ARStandInput_SwipeEvent_Event : LuaDelegate
    {
        public CybeVan_Core_Input_ARStandInput_SwipeEvent_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Two Vector3 arguments, param0 before param1.
		/// </summary>
		public void Call(UnityEngine.Vector3 param0, UnityEngine.Vector3 param1)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for PinchEvent, which carries one float.
    /// </summary>
    public static Delegate CybeVan_Core_Input_ARStandInput_PinchEvent(LuaFunction func)
    {
        if (func == null)
		{
            CybeVan.Core.Input.ARStandInput.PinchEvent fn = delegate(System.Single param0)
			{
			};
            return fn;
		}
        else
        {
            CybeVan_Core_Input_ARStandInput_PinchEvent_Event target = new CybeVan_Core_Input_ARStandInput_PinchEvent_Event(func);
            CybeVan.Core.Input.ARStandInput.PinchEvent d = target.Call;
            return d;
        }
    }
    
    private class CybeVan_Core_Input_ARStandInput_PinchEvent_Event : LuaDelegate
    {
        public CybeVan_Core_Input_ARStandInput_PinchEvent_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Pushes the single float and reads nothing back.
		/// </summary>
		public void Call(System.Single param0)
		{
			func.BeginPCall();
			func.Push(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for JoyMoveEvent, with one Vector2 parameter.
    /// </summary>
    public static Delegate CybeVan_Core_Input_ARStandInput_JoyMoveEvent(LuaFunction func)
    {
        if (func == null)
		{
            CybeVan.Core.Input.ARStandInput.JoyMoveEvent fn = delegate(UnityEngine.Vector2 param0)
			{
			};
            return fn;
		}
        else
        {
            CybeVan_Core_Input_ARStandInput_JoyMoveEvent_Event target = new CybeVan_Core_Input_ARStandInput_JoyMoveEvent_Event(func);
            CybeVan.Core.Input.ARStandInput.JoyMoveEvent d = target.Call;
            return d;
        }
    }
    
    private class CybeVan_Core_Input_ARStandInput_JoyMoveEvent_Event : LuaDelegate
    {
        public CybeVan_Core_Input_ARStandInput_JoyMoveEvent_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Forwards the Vector2 as the only Lua argument.
		/// </summary>
		public void Call(UnityEngine.Vector2 param0)
		{
			func.BeginPCall();
			func.Push(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for JoyButtonDownEvent, one of three joystick button types that each take a single
    /// string.
    /// </summary>
    public static Delegate CybeVan_Core_Input_ARStandInput_JoyButtonDownEvent(LuaFunction func)
    {
        if (func == null)
		{
            CybeVan.Core.Input.ARStandInput.JoyButtonDownEvent fn = delegate(System.String param0)
			{
			};
            return fn;
		}
        else
        {
            CybeVan_Core_Input_ARStandInput_JoyButtonDownEvent_Event target = new CybeVan_Core_Input_ARStandInput_JoyButtonDownEvent_Event(func);
            CybeVan.Core.Input.ARStandInput.JoyButtonDownEvent d = target.Call;
            return d;
        }
    }
    
    private class CybeVan_Core_Input_ARStandInput_JoyButtonDownEvent_Event : LuaDelegate
    {
        public CybeVan_Core_Input_ARStandInput_JoyButtonDownEvent_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Pushes the string. A null string is passed on to Push as it is, with no check here.
		/// </summary>
		public void Call(System.String param0)
		{
			func.BeginPCall();
			func.Push(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for JoyButtonClickEvent, whose string-only signature matches the other button
    /// events.
    /// </summary>
    public static Delegate CybeVan_Core_Input_ARStandInput_JoyButtonClickEvent(LuaFunction func)
    {
        if (func == null)
		{
            CybeVan.Core.Input.ARStandInput.JoyButtonClickEvent fn = delegate(System.String param0)
			{
			};
            return fn;
		}
        else
        {
            CybeVan_Core_Input_ARStandInput_JoyButtonClickEvent_Event target = new CybeVan_Core_Input_ARStandInput_JoyButtonClickEvent_Event(func);
            CybeVan.Core.Input.ARStandInput.JoyButtonClickEvent d = target.Call;
            return d;
        }
    }
    
    private class CybeVan_Core_Input_ARStandInput_JoyButtonClickEvent_Event : LuaDelegate
    {
        public CybeVan_Core_Input_ARStandInput_JoyButtonClickEvent_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Single string argument, like the JoyButtonDown wrapper.
		/// </summary>
		public void Call(System.String param0)
		{
			func.BeginPCall();
			func.Push(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for JoyButtonUpEvent, the third string-only button event.
    /// </summary>
    public static Delegate CybeVan_Core_Input_ARStandInput_JoyButtonUpEvent(LuaFunction func)
    {
        if (func == null)
		{
            CybeVan.Core.Input.ARStandInput.JoyButtonUpEvent fn = delegate(System.String param0)
			{
			};
            return fn;
		}
        else
        {
            CybeVan_Core_Input_ARStandInput_JoyButtonUpEvent_Event target = new CybeVan_Core_Input_ARStandInput_JoyButtonUpEvent_Event(func);
            CybeVan.Core.Input.ARStandInput.JoyButtonUpEvent d = target.Call;
            return d;
        }
    }
    
    private class CybeVan_Core_Input_ARStandInput_JoyButtonUpEvent_Event : LuaDelegate
    {
        public CybeVan_Core_Input_ARStandInput_JoyButtonUpEvent_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Single string argument, like the other two button wrappers.
		/// </summary>
		public void Call(System.String param0)
		{
			func.BeginPCall();
			func.Push(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for GyroscopeEvent. It is the only registered type whose wrapper forwards a
    /// Quaternion.
    /// </summary>
    public static Delegate CybeVan_Core_Input_ARStandInput_GyroscopeEvent(LuaFunction func)
    {
        if (func == null)
		{
            CybeVan.Core.Input.ARStandInput.GyroscopeEvent fn = delegate(UnityEngine.Quaternion param0)
			{
			};
            return fn;
		}
        else
        {
            CybeVan_Core_Input_ARStandInput_GyroscopeEvent_Event target = new CybeVan_Core_Input_ARStandInput_GyroscopeEvent_Event(func);
            CybeVan.Core.Input.ARStandInput.GyroscopeEvent d = target.Call;
            return d;
        }
    }
    
    private class CybeVan_Core_Input_ARStandInput_GyroscopeEvent_Event : LuaDelegate
    {
        public CybeVan_Core_Input_ARStandInput_GyroscopeEvent_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Pushes the Quaternion as the one Lua argument.
		/// </summary>
		public void Call(UnityEngine.Quaternion param0)
		{
			func.BeginPCall();
			func.Push(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for FingerGestures.FingerDownEventHandler, which forwards an Int32 and a Vector2.
    /// </summary>
    public static Delegate FingerGestures_FingerDownEventHandler(LuaFunction func)
    {
        if (func == null)
		{
            FingerGestures.FingerDownEventHandler fn = delegate(System.Int32 param0, UnityEngine.Vector2 param1)
			{
			};
            return fn;
		}
        else
        {
            FingerGestures_FingerDownEventHandler_Event target = new FingerGestures_FingerDownEventHandler_Event(func);
            FingerGestures.FingerDownEventHandler d = target.Call;
            return d;
        }
    }
    
    private class FingerGestures_FingerDownEventHandler_Event : LuaDelegate
    {
        public FingerGestures_FingerDownEventHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Int32 first, then the Vector2, so Lua sees (index, position).
		/// </summary>
		public void Call(System.Int32 param0, UnityEngine.Vector2 param1)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for FingerUpEventHandler. Beyond FingerDown's two parameters, it adds a trailing
    /// float.
    /// </summary>
    public static Delegate FingerGestures_FingerUpEventHandler(LuaFunction func)
    {
        if (func == null)
		{
            FingerGestures.FingerUpEventHandler fn = delegate(System.Int32 param0, UnityEngine.Vector2 param1, System.Single param2)
			{
			};
            return fn;
		}
        else
        {
            FingerGestures_FingerUpEventHandler_Event target = new FingerGestures_FingerUpEventHandler_Event(func);
            FingerGestures.FingerUpEventHandler d = target.Call;
            return d;
        }
    }
    
    private class FingerGestures_FingerUpEventHandler_Event : LuaDelegate
    {
        public FingerGestures_FingerUpEventHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Pushes the Int32, the Vector2 and the float in that order: three Lua arguments.
		/// </summary>
		public void Call(System.Int32 param0, UnityEngine.Vector2 param1, System.Single param2)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.Push(param2);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for FingerStationaryBeginEventHandler, with the same two parameters as FingerDown.
    /// </summary>
    public static Delegate FingerGestures_FingerStationaryBeginEventHandler(LuaFunction func)
    {
        if (func == null)
		{
            FingerGestures.FingerStationaryBeginEventHandler fn = delegate(System.Int32 param0, UnityEngine.Vector2 param1)
			{
			};
            return fn;
		}
        else
        {
            FingerGestures_FingerStationaryBeginEventHandler_Event target = new FingerGestures_FingerStationaryBeginEventHandler_Event(func);
            FingerGestures.FingerStationaryBeginEventHandler d = target.Call;
            return d;
        }
    }
    
    private class FingerGestures_FingerStationaryBeginEventHandler_Event : LuaDelegate
    {
        public FingerGestures_FingerStationaryBeginEventHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Two arguments, Int32 then Vector2.
		/// </summary>
		public void Call(System.Int32 param0, UnityEngine.Vector2 param1)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for FingerStationaryEventHandler, which has the three-parameter Int32, Vector2,
    /// float shape.
    /// </summary>
    public static Delegate FingerGestures_FingerStationaryEventHandler(LuaFunction func)
    {
        if (func == null)
		{
            FingerGestures.FingerStationaryEventHandler fn = delegate(System.Int32 param0, UnityEngine.Vector2 param1, System.Single param2)
			{
			};
            return fn;
		}
        else
        {
            FingerGestures_FingerStationaryEventHandler_Event target = new FingerGestures_FingerStationaryEventHandler_Event(func);
            FingerGestures.FingerStationaryEventHandler d = target.Call;
            return d;
        }
    }
    
    private class FingerGestures_FingerStationaryEventHandler_Event : LuaDelegate
    {
        public FingerGestures_FingerStationaryEventHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Three arguments pushed in declaration order, the float last.
		/// </summary>
		public void Call(System.Int32 param0, UnityEngine.Vector2 param1, System.Single param2)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.Push(param2);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for FingerStationaryEndEventHandler, with the same shape as
    /// FingerStationaryEventHandler.
    /// </summary>
    public static Delegate FingerGestures_FingerStationaryEndEventHandler(LuaFunction func)
    {
        if (func == null)
		{
            FingerGestures.FingerStationaryEndEventHandler fn = delegate(System.Int32 param0, UnityEngine.Vector2 param1, System.Single param2)
			{
			};
            return fn;
		}
        else
        {
            FingerGestures_FingerStationaryEndEventHandler_Event target = new FingerGestures_FingerStationaryEndEventHandler_Event(func);
            FingerGestures.FingerStationaryEndEventHandler d = target.Call;
            return d;
        }
    }
    
    private class FingerGestures_FingerStationaryEndEventHandler_Event : LuaDelegate
    {
        public FingerGestures_FingerStationaryEndEventHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Int32, Vector2 and float, pushed in that order.
		/// </summary>
		public void Call(System.Int32 param0, UnityEngine.Vector2 param1, System.Single param2)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.Push(param2);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for FingerMoveEventHandler, with two parameters: Int32 and Vector2.
    /// </summary>
    public static Delegate FingerGestures_FingerMoveEventHandler(LuaFunction func)
    {
        if (func == null)
		{
            FingerGestures.FingerMoveEventHandler fn = delegate(System.Int32 param0, UnityEngine.Vector2 param1)
			{
			};
            return fn;
		}
        else
        {
            FingerGestures_FingerMoveEventHandler_Event target = new FingerGestures_FingerMoveEventHandler_Event(func);
            FingerGestures.FingerMoveEventHandler d = target.Call;
            return d;
        }
    }
    
    private class FingerGestures_FingerMoveEventHandler_Event : LuaDelegate
    {
        public FingerGestures_FingerMoveEventHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Pushes the Int32 and then the Vector2.
		/// </summary>
		public void Call(System.Int32 param0, UnityEngine.Vector2 param1)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for FingerLongPressEventHandler, with two parameters: Int32 and Vector2.
    /// </summary>
    public static Delegate FingerGestures_FingerLongPressEventHandler(LuaFunction func)
    {
        if (func == null)
		{
            FingerGestures.FingerLongPressEventHandler fn = delegate(System.Int32 param0, UnityEngine.Vector2 param1)
			{
			};
            return fn;
		}
        else
        {
            FingerGestures_FingerLongPressEventHandler_Event target = new FingerGestures_FingerLongPressEventHandler_Event(func);
            FingerGestures.FingerLongPressEventHandler d = target.Call;
            return d;
        }
    }
    
    private class FingerGestures_FingerLongPressEventHandler_Event : LuaDelegate
    {
        public FingerGestures_FingerLongPressEventHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Two arguments, Int32 first.
		/// </summary>
		public void Call(System.Int32 param0, UnityEngine.Vector2 param1)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for FingerDragBeginEventHandler, which passes an Int32 followed by two Vector2
    /// values.
    /// </summary>
    public static Delegate FingerGestures_FingerDragBeginEventHandler(LuaFunction func)
    {
        if (func == null)
		{
            FingerGestures.FingerDragBeginEventHandler fn = delegate(System.Int32 param0, UnityEngine.Vector2 param1, UnityEngine.Vector2 param2)
			{
			};
            return fn;
		}
        else
        {
            FingerGestures_FingerDragBeginEventHandler_Event target = new FingerGestures_FingerDragBeginEventHandler_Event(func);
            FingerGestures.FingerDragBeginEventHandler d = target.Call;
            return d;
        }
    }
    
    private class FingerGestures_FingerDragBeginEventHandler_Event : LuaDelegate
    {
        public FingerGestures_FingerDragBeginEventHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Three arguments: the Int32 and then param1 and param2 as Vector2 values, in order.
		/// </summary>
		public void Call(System.Int32 param0, UnityEngine.Vector2 param1, UnityEngine.Vector2 param2)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.Push(param2);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for FingerDragMoveEventHandler, with the same Int32, Vector2, Vector2 shape as
    /// FingerDragBegin.
    /// </summary>
    public static Delegate FingerGestures_FingerDragMoveEventHandler(LuaFunction func)
    {
        if (func == null)
		{
            FingerGestures.FingerDragMoveEventHandler fn = delegate(System.Int32 param0, UnityEngine.Vector2 param1, UnityEngine.Vector2 param2)
			{
			};
            return fn;
		}
        else
        {
            FingerGestures_FingerDragMoveEventHandler_Event target = new FingerGestures_FingerDragMoveEventHandler_Event(func);
            FingerGestures.FingerDragMoveEventHandler d = target.Call;
            return d;
        }
    }
    
    private class FingerGestures_FingerDragMoveEventHandler_Event : LuaDelegate
    {
        public FingerGestures_FingerDragMoveEventHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Pushes the Int32 and both Vector2 values in declaration order.
		/// </summary>
		public void Call(System.Int32 param0, UnityEngine.Vector2 param1, UnityEngine.Vector2 param2)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.Push(param2);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for FingerDragEndEventHandler. Unlike the begin and move handlers, it has only two
    /// parameters.
    /// </summary>
    public static Delegate FingerGestures_FingerDragEndEventHandler(LuaFunction func)
    {
        if (func == null)
		{
            FingerGestures.FingerDragEndEventHandler fn = delegate(System.Int32 param0, UnityEngine.Vector2 param1)
			{
			};
            return fn;
		}
        else
        {
            FingerGestures_FingerDragEndEventHandler_Event target = new FingerGestures_FingerDragEndEventHandler_Event(func);
            FingerGestures.FingerDragEndEventHandler d = target.Call;
            return d;
        }
    }
    
    private class FingerGestures_FingerDragEndEventHandler_Event : LuaDelegate
    {
        public FingerGestures_FingerDragEndEventHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Int32 then a single Vector2.
		/// </summary>
		public void Call(System.Int32 param0, UnityEngine.Vector2 param1)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for FingerTapEventHandler, whose second Int32 follows the Vector2.
    /// </summary>
    public static Delegate FingerGestures_FingerTapEventHandler(LuaFunction func)
    {
        if (func == null)
		{
            FingerGestures.FingerTapEventHandler fn = delegate(System.Int32 param0, UnityEngine.Vector2 param1, System.Int32 param2)
			{
			};
            return fn;
		}
        else
        {
            FingerGestures_FingerTapEventHandler_Event target = new FingerGestures_FingerTapEventHandler_Event(func);
            FingerGestures.FingerTapEventHandler d = target.Call;
            return d;
        }
    }
    
    private class FingerGestures_FingerTapEventHandler_Event : LuaDelegate
    {
        public FingerGestures_FingerTapEventHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Pushes Int32, Vector2, Int32, so the two integers are Lua arguments one and three.
		/// </summary>
		public void Call(System.Int32 param0, UnityEngine.Vector2 param1, System.Int32 param2)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.Push(param2);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for FingerSwipeEventHandler. Its four parameters include a
    /// FingerGestures.SwipeDirection value.
    /// </summary>
    public static Delegate FingerGestures_FingerSwipeEventHandler(LuaFunction func)
    {
        if (func == null)
		{
            FingerGestures.FingerSwipeEventHandler fn = delegate(System.Int32 param0, UnityEngine.Vector2 param1, FingerGestures.SwipeDirection param2, System.Single param3)
			{
			};
            return fn;
		}
        else
        {
            FingerGestures_FingerSwipeEventHandler_Event target = new FingerGestures_FingerSwipeEventHandler_Event(func);
            FingerGestures.FingerSwipeEventHandler d = target.Call;
            return d;
        }
    }
    
    private class FingerGestures_FingerSwipeEventHandler_Event : LuaDelegate
    {
        public FingerGestures_FingerSwipeEventHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Four arguments in declaration order: Int32, Vector2, SwipeDirection, float. The enum
		/// goes through the typed Push like the other values.
		/// </summary>
		public void Call(System.Int32 param0, UnityEngine.Vector2 param1, FingerGestures.SwipeDirection param2, System.Single param3)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.Push(param2);
			func.Push(param3);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for FingerGestures.LongPressEventHandler. It is the non-per-finger form, with only a
    /// Vector2.
    /// </summary>
    public static Delegate FingerGestures_LongPressEventHandler(LuaFunction func)
    {
        if (func == null)
		{
            FingerGestures.LongPressEventHandler fn = delegate(UnityEngine.Vector2 param0)
			{
			};
            return fn;
		}
        else
        {
            FingerGestures_LongPressEventHandler_Event target = new FingerGestures_LongPressEventHandler_Event(func);
            FingerGestures.LongPressEventHandler d = target.Call;
            return d;
        }
    }
    
    private class FingerGestures_LongPressEventHandler_Event : LuaDelegate
    {
        public FingerGestures_LongPressEventHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Single Vector2 argument.
		/// </summary>
		public void Call(UnityEngine.Vector2 param0)
		{
			func.BeginPCall();
			func.Push(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for DragBeginEventHandler, with two Vector2 parameters.
    /// </summary>
    public static Delegate FingerGestures_DragBeginEventHandler(LuaFunction func)
    {
        if (func == null)
		{
            FingerGestures.DragBeginEventHandler fn = delegate(UnityEngine.Vector2 param0, UnityEngine.Vector2 param1)
			{
			};
            return fn;
		}
        else
        {
            FingerGestures_DragBeginEventHandler_Event target = new FingerGestures_DragBeginEventHandler_Event(func);
            FingerGestures.DragBeginEventHandler d = target.Call;
            return d;
        }
    }
    
    private class FingerGestures_DragBeginEventHandler_Event : LuaDelegate
    {
        public FingerGestures_DragBeginEventHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Pushes param0 and then param1, both Vector2.
		/// </summary>
		public void Call(UnityEngine.Vector2 param0, UnityEngine.Vector2 param1)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for DragMoveEventHandler, with the same two-Vector2 shape as DragBegin.
    /// </summary>
    public static Delegate FingerGestures_DragMoveEventHandler(LuaFunction func)
    {
        if (func == null)
		{
            FingerGestures.DragMoveEventHandler fn = delegate(UnityEngine.Vector2 param0, UnityEngine.Vector2 param1)
			{
			};
            return fn;
		}
        else
        {
            FingerGestures_DragMoveEventHandler_Event target = new FingerGestures_DragMoveEventHandler_Event(func);
            FingerGestures.DragMoveEventHandler d = target.Call;
            return d;
        }
    }
    
    private class FingerGestures_DragMoveEventHandler_Event : LuaDelegate
    {
        public FingerGestures_DragMoveEventHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Two Vector2 arguments in order.
		/// </summary>
		public void Call(UnityEngine.Vector2 param0, UnityEngine.Vector2 param1)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for DragEndEventHandler, with just one Vector2.
    /// </summary>
    public static Delegate FingerGestures_DragEndEventHandler(LuaFunction func)
    {
        if (func == null)
		{
            FingerGestures.DragEndEventHandler fn = delegate(UnityEngine.Vector2 param0)
			{
			};
            return fn;
		}
        else
        {
            FingerGestures_DragEndEventHandler_Event target = new FingerGestures_DragEndEventHandler_Event(func);
            FingerGestures.DragEndEventHandler d = target.Call;
            return d;
        }
    }
    
    private class FingerGestures_DragEndEventHandler_Event : LuaDelegate
    {
        public FingerGestures_DragEndEventHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Single Vector2 argument.
		/// </summary>
		public void Call(UnityEngine.Vector2 param0)
		{
			func.BeginPCall();
			func.Push(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for TapEventHandler: a Vector2 followed by an Int32.
    /// </summary>
    public static Delegate FingerGestures_TapEventHandler(LuaFunction func)
    {
        if (func == null)
		{
            FingerGestures.TapEventHandler fn = delegate(UnityEngine.Vector2 param0, System.Int32 param1)
			{
			};
            return fn;
		}
        else
        {
            FingerGestures_TapEventHandler_Event target = new FingerGestures_TapEventHandler_Event(func);
            FingerGestures.TapEventHandler d = target.Call;
            return d;
        }
    }
    
    private class FingerGestures_TapEventHandler_Event : LuaDelegate
    {
        public FingerGestures_TapEventHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Vector2 first, then the Int32.
		/// </summary>
		public void Call(UnityEngine.Vector2 param0, System.Int32 param1)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for SwipeEventHandler, which passes a Vector2, a SwipeDirection and a float.
    /// </summary>
    public static Delegate FingerGestures_SwipeEventHandler(LuaFunction func)
    {
        if (func == null)
		{
            FingerGestures.SwipeEventHandler fn = delegate(UnityEngine.Vector2 param0, FingerGestures.SwipeDirection param1, System.Single param2)
			{
			};
            return fn;
		}
        else
        {
            FingerGestures_SwipeEventHandler_Event target = new FingerGestures_SwipeEventHandler_Event(func);
            FingerGestures.SwipeEventHandler d = target.Call;
            return d;
        }
    }
    
    private class FingerGestures_SwipeEventHandler_Event : LuaDelegate
    {
        public FingerGestures_SwipeEventHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Three arguments: Vector2, then the SwipeDirection enum, then the float.
		/// </summary>
		public void Call(UnityEngine.Vector2 param0, FingerGestures.SwipeDirection param1, System.Single param2)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.Push(param2);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for PinchEventHandler, with two Vector2 parameters.
    /// </summary>
    public static Delegate FingerGestures_PinchEventHandler(LuaFunction func)
    {
        if (func == null)
		{
            FingerGestures.PinchEventHandler fn = delegate(UnityEngine.Vector2 param0, UnityEngine.Vector2 param1)
			{
			};
            return fn;
		}
        else
        {
            FingerGestures_PinchEventHandler_Event target = new FingerGestures_PinchEventHandler_Event(func);
            FingerGestures.PinchEventHandler d = target.Call;
            return d;
        }
    }
    
    private class FingerGestures_PinchEventHandler_Event : LuaDelegate
    {
        public FingerGestures_PinchEventHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Pushes both Vector2 values in declaration order.
		/// </summary>
		public void Call(UnityEngine.Vector2 param0, UnityEngine.Vector2 param1)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for PinchMoveEventHandler, which adds a trailing float to PinchEventHandler's two
    /// Vector2 values.
    /// </summary>
    public static Delegate FingerGestures_PinchMoveEventHandler(LuaFunction func)
    {
        if (func == null)
		{
            FingerGestures.PinchMoveEventHandler fn = delegate(UnityEngine.Vector2 param0, UnityEngine.Vector2 param1, System.Single param2)
			{
			};
            return fn;
		}
        else
        {
            FingerGestures_PinchMoveEventHandler_Event target = new FingerGestures_PinchMoveEventHandler_Event(func);
            FingerGestures.PinchMoveEventHandler d = target.Call;
            return d;
        }
    }
    
    private class FingerGestures_PinchMoveEventHandler_Event : LuaDelegate
    {
        public FingerGestures_PinchMoveEventHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Vector2, Vector2, float, pushed in that order.
		/// </summary>
		public void Call(UnityEngine.Vector2 param0, UnityEngine.Vector2 param1, System.Single param2)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.Push(param2);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for RotationBeginEventHandler, with two Vector2 parameters.
    /// </summary>
    public static Delegate FingerGestures_RotationBeginEventHandler(LuaFunction func)
    {
        if (func == null)
		{
            FingerGestures.RotationBeginEventHandler fn = delegate(UnityEngine.Vector2 param0, UnityEngine.Vector2 param1)
			{
			};
            return fn;
		}
        else
        {
            FingerGestures_RotationBeginEventHandler_Event target = new FingerGestures_RotationBeginEventHandler_Event(func);
            FingerGestures.RotationBeginEventHandler d = target.Call;
            return d;
        }
    }
    
    private class FingerGestures_RotationBeginEventHandler_Event : LuaDelegate
    {
        public FingerGestures_RotationBeginEventHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Two Vector2 arguments.
		/// </summary>
		public void Call(UnityEngine.Vector2 param0, UnityEngine.Vector2 param1)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for RotationMoveEventHandler: two Vector2 values and a float.
    /// </summary>
    public static Delegate FingerGestures_RotationMoveEventHandler(LuaFunction func)
    {
        if (func == null)
		{
            FingerGestures.RotationMoveEventHandler fn = delegate(UnityEngine.Vector2 param0, UnityEngine.Vector2 param1, System.Single param2)
			{
			};
            return fn;
		}
        else
        {
            FingerGestures_RotationMoveEventHandler_Event target = new FingerGestures_RotationMoveEventHandler_Event(func);
            FingerGestures.RotationMoveEventHandler d = target.Call;
            return d;
        }
    }
    
    private class FingerGestures_RotationMoveEventHandler_Event : LuaDelegate
    {
        public FingerGestures_RotationMoveEventHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Three arguments with the float last.
		/// </summary>
		public void Call(UnityEngine.Vector2 param0, UnityEngine.Vector2 param1, System.Single param2)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.Push(param2);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for RotationEndEventHandler, with the same three-parameter shape as RotationMove.
    /// </summary>
    public static Delegate FingerGestures_RotationEndEventHandler(LuaFunction func)
    {
        if (func == null)
		{
            FingerGestures.RotationEndEventHandler fn = delegate(UnityEngine.Vector2 param0, UnityEngine.Vector2 param1, System.Single param2)
			{
			};
            return fn;
		}
        else
        {
            FingerGestures_RotationEndEventHandler_Event target = new FingerGestures_RotationEndEventHandler_Event(func);
            FingerGestures.RotationEndEventHandler d = target.Call;
            return d;
        }
    }
    
    private class FingerGestures_RotationEndEventHandler_Event : LuaDelegate
    {
        public FingerGestures_RotationEndEventHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Vector2, Vector2, float, in declaration order.
		/// </summary>
		public void Call(UnityEngine.Vector2 param0, UnityEngine.Vector2 param1, System.Single param2)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.Push(param2);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for FingersUpdatedEventDelegate. It is the only FingerGestures type here with no
    /// parameters.
    /// </summary>
    public static Delegate FingerGestures_FingersUpdatedEventDelegate(LuaFunction func)
    {
        if (func == null)
		{
            FingerGestures.FingersUpdatedEventDelegate fn = delegate()
			{
			};
            return fn;
		}
        else
        {
            FingerGestures_FingersUpdatedEventDelegate_Event target = new FingerGestures_FingersUpdatedEventDelegate_Event(func);
            FingerGestures.FingersUpdatedEventDelegate d = target.Call;
            return d;
        }
    }
    
    private class FingerGestures_FingersUpdatedEventDelegate_Event : LuaDelegate
    {
        public FingerGestures_FingersUpdatedEventDelegate_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// No arguments, so it uses the single func.Call() form, as the System.Action wrapper does.
		/// </summary>
		public void Call()
		{
			func.Call();
		}
    }
    
    /// <summary>
    /// Factory for EasyTouch.TouchCancelHandler. The fallback must declare the Gesture parameter
    /// that the delegate type requires.
    /// </summary>
    public static Delegate EasyTouch_TouchCancelHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.TouchCancelHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_TouchCancelHandler_Event target = new EasyTouch_TouchCancelHandler_Event(func);
            EasyTouch.TouchCancelHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_TouchCancelHandler_Event : LuaDelegate
    {
        public EasyTouch_TouchCancelHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// The Gesture is pushed with PushObject instead of a typed Push overload, the same way for
		/// every EasyTouch handler with a Gesture.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for Cancel2FingersHandler, which also takes a single Gesture.
    /// </summary>
    public static Delegate EasyTouch_Cancel2FingersHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.Cancel2FingersHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_Cancel2FingersHandler_Event target = new EasyTouch_Cancel2FingersHandler_Event(func);
            EasyTouch.Cancel2FingersHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_Cancel2FingersHandler_Event : LuaDelegate
    {
        public EasyTouch_Cancel2FingersHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// One Gesture argument, pushed with PushObject.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for TouchStartHandler.
    /// </summary>
    public static Delegate EasyTouch_TouchStartHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.TouchStartHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_TouchStartHandler_Event target = new EasyTouch_TouchStartHandler_Event(func);
            EasyTouch.TouchStartHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_TouchStartHandler_Event : LuaDelegate
    {
        public EasyTouch_TouchStartHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Forwards the Gesture as the only Lua argument.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for TouchDownHandler.
    /// </summary>
    public static Delegate EasyTouch_TouchDownHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.TouchDownHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_TouchDownHandler_Event target = new EasyTouch_TouchDownHandler_Event(func);
            EasyTouch.TouchDownHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_TouchDownHandler_Event : LuaDelegate
    {
        public EasyTouch_TouchDownHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// One Gesture argument through PushObject, with nothing read back.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for TouchUpHandler.
    /// </summary>
    public static Delegate EasyTouch_TouchUpHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.TouchUpHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_TouchUpHandler_Event target = new EasyTouch_TouchUpHandler_Event(func);
            EasyTouch.TouchUpHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_TouchUpHandler_Event : LuaDelegate
    {
        public EasyTouch_TouchUpHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Same single-Gesture forwarding as the other touch handlers.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for SimpleTapHandler.
    /// </summary>
    public static Delegate EasyTouch_SimpleTapHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.SimpleTapHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_SimpleTapHandler_Event target = new EasyTouch_SimpleTapHandler_Event(func);
            EasyTouch.SimpleTapHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_SimpleTapHandler_Event : LuaDelegate
    {
        public EasyTouch_SimpleTapHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Pushes the Gesture and runs the function; no return value is read.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for DoubleTapHandler.
    /// </summary>
    public static Delegate EasyTouch_DoubleTapHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.DoubleTapHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_DoubleTapHandler_Event target = new EasyTouch_DoubleTapHandler_Event(func);
            EasyTouch.DoubleTapHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_DoubleTapHandler_Event : LuaDelegate
    {
        public EasyTouch_DoubleTapHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Single Gesture argument via PushObject.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for LongTapStartHandler, the first of three long-tap types that share the
    /// single-Gesture signature.
    /// </summary>
    public static Delegate EasyTouch_LongTapStartHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.LongTapStartHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_LongTapStartHandler_Event target = new EasyTouch_LongTapStartHandler_Event(func);
            EasyTouch.LongTapStartHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_LongTapStartHandler_Event : LuaDelegate
    {
        public EasyTouch_LongTapStartHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Forwards the Gesture with PushObject.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for LongTapHandler.
    /// </summary>
    public static Delegate EasyTouch_LongTapHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.LongTapHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_LongTapHandler_Event target = new EasyTouch_LongTapHandler_Event(func);
            EasyTouch.LongTapHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_LongTapHandler_Event : LuaDelegate
    {
        public EasyTouch_LongTapHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// One Gesture argument.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for LongTapEndHandler.
    /// </summary>
    public static Delegate EasyTouch_LongTapEndHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.LongTapEndHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_LongTapEndHandler_Event target = new EasyTouch_LongTapEndHandler_Event(func);
            EasyTouch.LongTapEndHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_LongTapEndHandler_Event : LuaDelegate
    {
        public EasyTouch_LongTapEndHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// One Gesture argument, with no result read.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for DragStartHandler.
    /// </summary>
    public static Delegate EasyTouch_DragStartHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.DragStartHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_DragStartHandler_Event target = new EasyTouch_DragStartHandler_Event(func);
            EasyTouch.DragStartHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_DragStartHandler_Event : LuaDelegate
    {
        public EasyTouch_DragStartHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Single Gesture via PushObject.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for DragHandler.
    /// </summary>
    public static Delegate EasyTouch_DragHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.DragHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_DragHandler_Event target = new EasyTouch_DragHandler_Event(func);
            EasyTouch.DragHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_DragHandler_Event : LuaDelegate
    {
        public EasyTouch_DragHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Forwards the Gesture as the only argument.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for DragEndHandler.
    /// </summary>
    public static Delegate EasyTouch_DragEndHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.DragEndHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_DragEndHandler_Event target = new EasyTouch_DragEndHandler_Event(func);
            EasyTouch.DragEndHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_DragEndHandler_Event : LuaDelegate
    {
        public EasyTouch_DragEndHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// One Gesture argument.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for SwipeStartHandler.
    /// </summary>
    public static Delegate EasyTouch_SwipeStartHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.SwipeStartHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_SwipeStartHandler_Event target = new EasyTouch_SwipeStartHandler_Event(func);
            EasyTouch.SwipeStartHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_SwipeStartHandler_Event : LuaDelegate
    {
        public EasyTouch_SwipeStartHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Pushes the Gesture with PushObject.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for SwipeHandler.
    /// </summary>
    public static Delegate EasyTouch_SwipeHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.SwipeHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_SwipeHandler_Event target = new EasyTouch_SwipeHandler_Event(func);
            EasyTouch.SwipeHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_SwipeHandler_Event : LuaDelegate
    {
        public EasyTouch_SwipeHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Single Gesture argument.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for SwipeEndHandler.
    /// </summary>
    public static Delegate EasyTouch_SwipeEndHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.SwipeEndHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_SwipeEndHandler_Event target = new EasyTouch_SwipeEndHandler_Event(func);
            EasyTouch.SwipeEndHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_SwipeEndHandler_Event : LuaDelegate
    {
        public EasyTouch_SwipeEndHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// One Gesture argument, with nothing read back.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for TouchStart2FingersHandler, the first of the two-finger types, which still take a
    /// single Gesture.
    /// </summary>
    public static Delegate EasyTouch_TouchStart2FingersHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.TouchStart2FingersHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_TouchStart2FingersHandler_Event target = new EasyTouch_TouchStart2FingersHandler_Event(func);
            EasyTouch.TouchStart2FingersHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_TouchStart2FingersHandler_Event : LuaDelegate
    {
        public EasyTouch_TouchStart2FingersHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Forwards the one Gesture with PushObject.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for TouchDown2FingersHandler.
    /// </summary>
    public static Delegate EasyTouch_TouchDown2FingersHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.TouchDown2FingersHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_TouchDown2FingersHandler_Event target = new EasyTouch_TouchDown2FingersHandler_Event(func);
            EasyTouch.TouchDown2FingersHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_TouchDown2FingersHandler_Event : LuaDelegate
    {
        public EasyTouch_TouchDown2FingersHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Single Gesture argument.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for TouchUp2FingersHandler.
    /// </summary>
    public static Delegate EasyTouch_TouchUp2FingersHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.TouchUp2FingersHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_TouchUp2FingersHandler_Event target = new EasyTouch_TouchUp2FingersHandler_Event(func);
            EasyTouch.TouchUp2FingersHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_TouchUp2FingersHandler_Event : LuaDelegate
    {
        public EasyTouch_TouchUp2FingersHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// One Gesture argument via PushObject.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for SimpleTap2FingersHandler.
    /// </summary>
    public static Delegate EasyTouch_SimpleTap2FingersHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.SimpleTap2FingersHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_SimpleTap2FingersHandler_Event target = new EasyTouch_SimpleTap2FingersHandler_Event(func);
            EasyTouch.SimpleTap2FingersHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_SimpleTap2FingersHandler_Event : LuaDelegate
    {
        public EasyTouch_SimpleTap2FingersHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Forwards the Gesture only.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for DoubleTap2FingersHandler.
    /// </summary>
    public static Delegate EasyTouch_DoubleTap2FingersHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.DoubleTap2FingersHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_DoubleTap2FingersHandler_Event target = new EasyTouch_DoubleTap2FingersHandler_Event(func);
            EasyTouch.DoubleTap2FingersHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_DoubleTap2FingersHandler_Event : LuaDelegate
    {
        public EasyTouch_DoubleTap2FingersHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// One Gesture argument.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for LongTapStart2FingersHandler.
    /// </summary>
    public static Delegate EasyTouch_LongTapStart2FingersHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.LongTapStart2FingersHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_LongTapStart2FingersHandler_Event target = new EasyTouch_LongTapStart2FingersHandler_Event(func);
            EasyTouch.LongTapStart2FingersHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_LongTapStart2FingersHandler_Event : LuaDelegate
    {
        public EasyTouch_LongTapStart2FingersHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Single Gesture via PushObject.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for LongTap2FingersHandler.
    /// </summary>
    public static Delegate EasyTouch_LongTap2FingersHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.LongTap2FingersHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_LongTap2FingersHandler_Event target = new EasyTouch_LongTap2FingersHandler_Event(func);
            EasyTouch.LongTap2FingersHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_LongTap2FingersHandler_Event : LuaDelegate
    {
        public EasyTouch_LongTap2FingersHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// One Gesture argument.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for LongTapEnd2FingersHandler.
    /// </summary>
    public static Delegate EasyTouch_LongTapEnd2FingersHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.LongTapEnd2FingersHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_LongTapEnd2FingersHandler_Event target = new EasyTouch_LongTapEnd2FingersHandler_Event(func);
            EasyTouch.LongTapEnd2FingersHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_LongTapEnd2FingersHandler_Event : LuaDelegate
    {
        public EasyTouch_LongTapEnd2FingersHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Forwards the Gesture with no result read.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for TwistHandler.
    /// </summary>
    public static Delegate EasyTouch_TwistHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.TwistHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_TwistHandler_Event target = new EasyTouch_TwistHandler_Event(func);
            EasyTouch.TwistHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_TwistHandler_Event : LuaDelegate
    {
        public EasyTouch_TwistHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Single Gesture argument.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for TwistEndHandler.
    /// </summary>
    public static Delegate EasyTouch_TwistEndHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.TwistEndHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_TwistEndHandler_Event target = new EasyTouch_TwistEndHandler_Event(func);
            EasyTouch.TwistEndHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_TwistEndHandler_Event : LuaDelegate
    {
        public EasyTouch_TwistEndHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// One Gesture argument via PushObject.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for PinchInHandler.
    /// </summary>
    public static Delegate EasyTouch_PinchInHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.PinchInHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_PinchInHandler_Event target = new EasyTouch_PinchInHandler_Event(func);
            EasyTouch.PinchInHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_PinchInHandler_Event : LuaDelegate
    {
        public EasyTouch_PinchInHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Forwards the Gesture.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for PinchOutHandler.
    /// </summary>
    public static Delegate EasyTouch_PinchOutHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.PinchOutHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_PinchOutHandler_Event target = new EasyTouch_PinchOutHandler_Event(func);
            EasyTouch.PinchOutHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_PinchOutHandler_Event : LuaDelegate
    {
        public EasyTouch_PinchOutHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Single Gesture argument.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for PinchEndHandler.
    /// </summary>
    public static Delegate EasyTouch_PinchEndHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.PinchEndHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_PinchEndHandler_Event target = new EasyTouch_PinchEndHandler_Event(func);
            EasyTouch.PinchEndHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_PinchEndHandler_Event : LuaDelegate
    {
        public EasyTouch_PinchEndHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// One Gesture argument.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for DragStart2FingersHandler.
    /// </summary>
    public static Delegate EasyTouch_DragStart2FingersHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.DragStart2FingersHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_DragStart2FingersHandler_Event target = new EasyTouch_DragStart2FingersHandler_Event(func);
            EasyTouch.DragStart2FingersHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_DragStart2FingersHandler_Event : LuaDelegate
    {
        public EasyTouch_DragStart2FingersHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Pushes the Gesture with PushObject.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for Drag2FingersHandler.
    /// </summary>
    public static Delegate EasyTouch_Drag2FingersHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.Drag2FingersHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_Drag2FingersHandler_Event target = new EasyTouch_Drag2FingersHandler_Event(func);
            EasyTouch.Drag2FingersHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_Drag2FingersHandler_Event : LuaDelegate
    {
        public EasyTouch_Drag2FingersHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Single Gesture argument.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for DragEnd2FingersHandler.
    /// </summary>
    public static Delegate EasyTouch_DragEnd2FingersHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.DragEnd2FingersHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_DragEnd2FingersHandler_Event target = new EasyTouch_DragEnd2FingersHandler_Event(func);
            EasyTouch.DragEnd2FingersHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_DragEnd2FingersHandler_Event : LuaDelegate
    {
        public EasyTouch_DragEnd2FingersHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// One Gesture argument.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for SwipeStart2FingersHandler.
    /// </summary>
    public static Delegate EasyTouch_SwipeStart2FingersHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.SwipeStart2FingersHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_SwipeStart2FingersHandler_Event target = new EasyTouch_SwipeStart2FingersHandler_Event(func);
            EasyTouch.SwipeStart2FingersHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_SwipeStart2FingersHandler_Event : LuaDelegate
    {
        public EasyTouch_SwipeStart2FingersHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Forwards the Gesture.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for Swipe2FingersHandler.
    /// </summary>
    public static Delegate EasyTouch_Swipe2FingersHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.Swipe2FingersHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_Swipe2FingersHandler_Event target = new EasyTouch_Swipe2FingersHandler_Event(func);
            EasyTouch.Swipe2FingersHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_Swipe2FingersHandler_Event : LuaDelegate
    {
        public EasyTouch_Swipe2FingersHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Single Gesture argument.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for SwipeEnd2FingersHandler. It is the last of the EasyTouch types that take a
    /// Gesture.
    /// </summary>
    public static Delegate EasyTouch_SwipeEnd2FingersHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.SwipeEnd2FingersHandler fn = delegate(Gesture param0)
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_SwipeEnd2FingersHandler_Event target = new EasyTouch_SwipeEnd2FingersHandler_Event(func);
            EasyTouch.SwipeEnd2FingersHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_SwipeEnd2FingersHandler_Event : LuaDelegate
    {
        public EasyTouch_SwipeEnd2FingersHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// One Gesture argument via PushObject.
		/// </summary>
		public void Call(Gesture param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for EasyTouchIsReadyHandler. It is the only EasyTouch type here with no parameters.
    /// </summary>
    public static Delegate EasyTouch_EasyTouchIsReadyHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyTouch.EasyTouchIsReadyHandler fn = delegate()
			{
			};
            return fn;
		}
        else
        {
            EasyTouch_EasyTouchIsReadyHandler_Event target = new EasyTouch_EasyTouchIsReadyHandler_Event(func);
            EasyTouch.EasyTouchIsReadyHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyTouch_EasyTouchIsReadyHandler_Event : LuaDelegate
    {
        public EasyTouch_EasyTouchIsReadyHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// No arguments, so it uses the single func.Call() form.
		/// </summary>
		public void Call()
		{
			func.Call();
		}
    }
    
    /// <summary>
    /// Factory for EasyJoystick.JoystickMoveStartHandler. All seven joystick types take one
    /// MovingJoystick.
    /// </summary>
    public static Delegate EasyJoystick_JoystickMoveStartHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyJoystick.JoystickMoveStartHandler fn = delegate(MovingJoystick param0)
			{
			};
            return fn;
		}
        else
        {
            EasyJoystick_JoystickMoveStartHandler_Event target = new EasyJoystick_JoystickMoveStartHandler_Event(func);
            EasyJoystick.JoystickMoveStartHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyJoystick_JoystickMoveStartHandler_Event : LuaDelegate
    {
        public EasyJoystick_JoystickMoveStartHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// The MovingJoystick goes through PushObject, like the EasyTouch Gesture.
		/// </summary>
		public void Call(MovingJoystick param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for JoystickMoveHandler.
    /// </summary>
    public static Delegate EasyJoystick_JoystickMoveHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyJoystick.JoystickMoveHandler fn = delegate(MovingJoystick param0)
			{
			};
            return fn;
		}
        else
        {
            EasyJoystick_JoystickMoveHandler_Event target = new EasyJoystick_JoystickMoveHandler_Event(func);
            EasyJoystick.JoystickMoveHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyJoystick_JoystickMoveHandler_Event : LuaDelegate
    {
        public EasyJoystick_JoystickMoveHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Single MovingJoystick argument.
		/// </summary>
		public void Call(MovingJoystick param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for JoystickMoveEndHandler.
    /// </summary>
    public static Delegate EasyJoystick_JoystickMoveEndHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyJoystick.JoystickMoveEndHandler fn = delegate(MovingJoystick param0)
			{
			};
            return fn;
		}
        else
        {
            EasyJoystick_JoystickMoveEndHandler_Event target = new EasyJoystick_JoystickMoveEndHandler_Event(func);
            EasyJoystick.JoystickMoveEndHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyJoystick_JoystickMoveEndHandler_Event : LuaDelegate
    {
        public EasyJoystick_JoystickMoveEndHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Forwards the MovingJoystick with PushObject.
		/// </summary>
		public void Call(MovingJoystick param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for JoystickTouchStartHandler.
    /// </summary>
    public static Delegate EasyJoystick_JoystickTouchStartHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyJoystick.JoystickTouchStartHandler fn = delegate(MovingJoystick param0)
			{
			};
            return fn;
		}
        else
        {
            EasyJoystick_JoystickTouchStartHandler_Event target = new EasyJoystick_JoystickTouchStartHandler_Event(func);
            EasyJoystick.JoystickTouchStartHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyJoystick_JoystickTouchStartHandler_Event : LuaDelegate
    {
        public EasyJoystick_JoystickTouchStartHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// One MovingJoystick argument.
		/// </summary>
		public void Call(MovingJoystick param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for JoystickTapHandler.
    /// </summary>
    public static Delegate EasyJoystick_JoystickTapHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyJoystick.JoystickTapHandler fn = delegate(MovingJoystick param0)
			{
			};
            return fn;
		}
        else
        {
            EasyJoystick_JoystickTapHandler_Event target = new EasyJoystick_JoystickTapHandler_Event(func);
            EasyJoystick.JoystickTapHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyJoystick_JoystickTapHandler_Event : LuaDelegate
    {
        public EasyJoystick_JoystickTapHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Single MovingJoystick via PushObject.
		/// </summary>
		public void Call(MovingJoystick param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for JoystickDoubleTapHandler.
    /// </summary>
    public static Delegate EasyJoystick_JoystickDoubleTapHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyJoystick.JoystickDoubleTapHandler fn = delegate(MovingJoystick param0)
			{
			};
            return fn;
		}
        else
        {
            EasyJoystick_JoystickDoubleTapHandler_Event target = new EasyJoystick_JoystickDoubleTapHandler_Event(func);
            EasyJoystick.JoystickDoubleTapHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyJoystick_JoystickDoubleTapHandler_Event : LuaDelegate
    {
        public EasyJoystick_JoystickDoubleTapHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// One MovingJoystick argument, with nothing read back.
		/// </summary>
		public void Call(MovingJoystick param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for JoystickTouchUpHandler, the last joystick type.
    /// </summary>
    public static Delegate EasyJoystick_JoystickTouchUpHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyJoystick.JoystickTouchUpHandler fn = delegate(MovingJoystick param0)
			{
			};
            return fn;
		}
        else
        {
            EasyJoystick_JoystickTouchUpHandler_Event target = new EasyJoystick_JoystickTouchUpHandler_Event(func);
            EasyJoystick.JoystickTouchUpHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyJoystick_JoystickTouchUpHandler_Event : LuaDelegate
    {
        public EasyJoystick_JoystickTouchUpHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Forwards the MovingJoystick.
		/// </summary>
		public void Call(MovingJoystick param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for EasyButton.ButtonDownHandler. All three button types take one string.
    /// </summary>
    public static Delegate EasyButton_ButtonDownHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyButton.ButtonDownHandler fn = delegate(System.String param0)
			{
			};
            return fn;
		}
        else
        {
            EasyButton_ButtonDownHandler_Event target = new EasyButton_ButtonDownHandler_Event(func);
            EasyButton.ButtonDownHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyButton_ButtonDownHandler_Event : LuaDelegate
    {
        public EasyButton_ButtonDownHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Unlike the EasyTouch and EasyJoystick wrappers, this one uses the typed Push for its
		/// string argument.
		/// </summary>
		public void Call(System.String param0)
		{
			func.BeginPCall();
			func.Push(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for ButtonPressHandler.
    /// </summary>
    public static Delegate EasyButton_ButtonPressHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyButton.ButtonPressHandler fn = delegate(System.String param0)
			{
			};
            return fn;
		}
        else
        {
            EasyButton_ButtonPressHandler_Event target = new EasyButton_ButtonPressHandler_Event(func);
            EasyButton.ButtonPressHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyButton_ButtonPressHandler_Event : LuaDelegate
    {
        public EasyButton_ButtonPressHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Single string argument.
		/// </summary>
		public void Call(System.String param0)
		{
			func.BeginPCall();
			func.Push(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for ButtonUpHandler.
    /// </summary>
    public static Delegate EasyButton_ButtonUpHandler(LuaFunction func)
    {
        if (func == null)
		{
            EasyButton.ButtonUpHandler fn = delegate(System.String param0)
			{
			};
            return fn;
		}
        else
        {
            EasyButton_ButtonUpHandler_Event target = new EasyButton_ButtonUpHandler_Event(func);
            EasyButton.ButtonUpHandler d = target.Call;
            return d;
        }
    }
    
    private class EasyButton_ButtonUpHandler_Event : LuaDelegate
    {
        public EasyButton_ButtonUpHandler_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// One string argument, with no result read.
		/// </summary>
		public void Call(System.String param0)
		{
			func.BeginPCall();
			func.Push(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for UiEventTrigger.UiPointDelegate, which takes a single GameObject.
    /// </summary>
    public static Delegate Assets_script_ScEngine_UiEventTrigger_UiPointDelegate(LuaFunction func)
    {
        if (func == null)
		{
            Assets.script.ScEngine.UiEventTrigger.UiPointDelegate fn = delegate(UnityEngine.GameObject param0)
			{
			};
            return fn;
		}
        else
        {
            Assets_script_ScEngine_UiEventTrigger_UiPointDelegate_Event target = new Assets_script_ScEngine_UiEventTrigger_UiPointDelegate_Event(func);
            Assets.script.ScEngine.UiEventTrigger.UiPointDelegate d = target.Call;
            return d;
        }
    }
    
    private class Assets_script_ScEngine_UiEventTrigger_UiPointDelegate_Event : LuaDelegate
    {
        public Assets_script_ScEngine_UiEventTrigger_UiPointDelegate_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Pushes the GameObject as the only Lua argument.
		/// </summary>
		public void Call(UnityEngine.GameObject param0)
		{
			func.BeginPCall();
			func.Push(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for UiDragDelegate, with a GameObject and two Vector2 values, the same shape as
    /// DragObjectEvent.
    /// </summary>
    public static Delegate Assets_script_ScEngine_UiEventTrigger_UiDragDelegate(LuaFunction func)
    {
        if (func == null)
		{
            Assets.script.ScEngine.UiEventTrigger.UiDragDelegate fn = delegate(UnityEngine.GameObject param0, UnityEngine.Vector2 param1, UnityEngine.Vector2 param2)
			{
			};
            return fn;
		}
        else
        {
            Assets_script_ScEngine_UiEventTrigger_UiDragDelegate_Event target = new Assets_script_ScEngine_UiEventTrigger_UiDragDelegate_Event(func);
            Assets.script.ScEngine.UiEventTrigger.UiDragDelegate d = target.Call;
            return d;
        }
    }
    
    private class Assets_script_ScEngine_UiEventTrigger_UiDragDelegate_Event : LuaDelegate
    {
        public Assets_script_ScEngine_UiEventTrigger_UiDragDelegate_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// GameObject first, then both Vector2 values in declaration order.
		/// </summary>
		public void Call(UnityEngine.GameObject param0, UnityEngine.Vector2 param1, UnityEngine.Vector2 param2)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.Push(param2);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for Action&lt;int, string, object&gt;. The fallback declares all three parameters.
    /// </summary>
    public static Delegate System_Action_int_string_object(LuaFunction func)
    {
        if (func == null)
		{
            System.Action<System.Int32, System.String, System.Object> fn = delegate(System.Int32 param0, System.String param1, System.Object param2)
			{
			};
            return fn;
		}
        else
        {
            System_Action_int_string_object_Event target = new System_Action_int_string_object_Event(func);
            System.Action<System.Int32, System.String, System.Object> d = target.Call;
            return d;
        }
    }
    
    private class System_Action_int_string_object_Event : LuaDelegate
    {
        public System_Action_int_string_object_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Pushes the Int32, the string and then the value typed as object, so Lua gets three
		/// arguments in that order.
		/// </summary>
		public void Call(System.Int32 param0, System.String param1, System.Object param2)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.Push(param2);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for RectTransform.ReapplyDrivenProperties, where the RectTransform is the one value
    /// forwarded.
    /// </summary>
    public static Delegate UnityEngine_RectTransform_ReapplyDrivenProperties(LuaFunction func)
    {
        if (func == null)
		{
            UnityEngine.RectTransform.ReapplyDrivenProperties fn = delegate(UnityEngine.RectTransform param0)
			{
			};
            return fn;
		}
        else
        {
            UnityEngine_RectTransform_ReapplyDrivenProperties_Event target = new UnityEngine_RectTransform_ReapplyDrivenProperties_Event(func);
            UnityEngine.RectTransform.ReapplyDrivenProperties d = target.Call;
            return d;
        }
    }
    
    private class UnityEngine_RectTransform_ReapplyDrivenProperties_Event : LuaDelegate
    {
        public UnityEngine_RectTransform_ReapplyDrivenProperties_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Passes the RectTransform as the single Lua argument.
		/// </summary>
		public void Call(UnityEngine.RectTransform param0)
		{
			func.BeginPCall();
			func.Push(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for Action&lt;ICallBackBundleNode&gt;, the entry registered under that closed
    /// generic type in Register.
    /// </summary>
    public static Delegate System_Action_Vuforia_AssetBundleDown_ICallBackBundleNode(LuaFunction func)
    {
        if (func == null)
		{
            System.Action<CybeVan.Core.AssetBundleDownNew.ICallBackBundleNode> fn = delegate(CybeVan.Core.AssetBundleDownNew.ICallBackBundleNode param0)
			{
			};
            return fn;
		}
        else
        {
            System_Action_Vuforia_AssetBundleDown_ICallBackBundleNode_Event target = new System_Action_Vuforia_AssetBundleDown_ICallBackBundleNode_Event(func);
            System.Action<CybeVan.Core.AssetBundleDownNew.ICallBackBundleNode> d = target.Call;
            return d;
        }
    }
    
    private class System_Action_Vuforia_AssetBundleDown_ICallBackBundleNode_Event : LuaDelegate
    {
        public System_Action_Vuforia_AssetBundleDown_ICallBackBundleNode_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// The parameter is an interface type and is pushed with PushObject.
		/// </summary>
		public void Call(CybeVan.Core.AssetBundleDownNew.ICallBackBundleNode param0)
		{
			func.BeginPCall();
			func.PushObject(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for a Func taking a ResultMessage and a GameObject and returning an IEnumerator. A
    /// null func yields a delegate that returns null instead of an enumerator, so a caller that
    /// iterates the result must handle null.
    /// </summary>
    public static Delegate System_Func_CybeVan_BinNew_BinNodeManager_ResultMessage_UnityEngine_GameObject_System_Collections_IEnumerator(LuaFunction func)
    {
        if (func == null)
		{
            System.Func<CybeVan.BinNew.BinNodeManager.ResultMessage, UnityEngine.GameObject, System.Collections.IEnumerator> fn = delegate(CybeVan.BinNew.BinNodeManager.ResultMessage param0, UnityEngine.GameObject param1)
			{
			return null;
			};
            return fn;
		}
        else
        {
            System_Func_CybeVan_BinNew_BinNodeManager_ResultMessage_UnityEngine_GameObject_System_Collections_IEnumerator_Event target = new System_Func_CybeVan_BinNew_BinNodeManager_ResultMessage_UnityEngine_GameObject_System_Collections_IEnumerator_Event(func);
            System.Func<CybeVan.BinNew.BinNodeManager.ResultMessage, UnityEngine.GameObject, System.Collections.IEnumerator> d = target.Call;
            return d;
        }
    }
    
    private class System_Func_CybeVan_BinNew_BinNodeManager_ResultMessage_UnityEngine_GameObject_System_Collections_IEnumerator_Event : LuaDelegate
    {
        public System_Func_CybeVan_BinNew_BinNodeManager_ResultMessage_UnityEngine_GameObject_System_Collections_IEnumerator_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// ResultMessage goes through PushValue and the GameObject through Push, in that order. The
		/// Lua result is read with CheckObject against IEnumerator, cast, and returned after
		/// EndPCall.
		/// </summary>
		public System.Collections.IEnumerator Call(CybeVan.BinNew.BinNodeManager.ResultMessage param0, UnityEngine.GameObject param1)
		{
			func.BeginPCall();
			func.PushValue(param0);
			func.Push(param1);
			func.PCall();
			// The cast is needed because CheckObject returns object. The type passed in names the
			// type that the result is checked against.
			System.Collections.IEnumerator _o = (System.Collections.IEnumerator)func.CheckObject(typeof(System.Collections.IEnumerator));
			func.EndPCall();
			return _o;
		}
    }
    
    /// <summary>
    /// Factory for GeneralInput.OnClickDelegate, which takes a GameObject, an InputButton and a
    /// Vector2.
    /// </summary>
    public static Delegate script_input_GeneralInput_OnClickDelegate(LuaFunction func)
    {
        if (func == null)
		{
            script.input.GeneralInput.OnClickDelegate fn = delegate(UnityEngine.GameObject param0, script.input.GeneralInput.InputButton param1, UnityEngine.Vector2 param2)
			{
			};
            return fn;
		}
        else
        {
            script_input_GeneralInput_OnClickDelegate_Event target = new script_input_GeneralInput_OnClickDelegate_Event(func);
            script.input.GeneralInput.OnClickDelegate d = target.Call;
            return d;
        }
    }
    
    private class script_input_GeneralInput_OnClickDelegate_Event : LuaDelegate
    {
        public script_input_GeneralInput_OnClickDelegate_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Pushes the GameObject, then the InputButton, then the Vector2: three Lua arguments.
		/// </summary>
		public void Call(UnityEngine.GameObject param0, script.input.GeneralInput.InputButton param1, UnityEngine.Vector2 param2)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.Push(param2);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for OnDoubleClickDelegate. Its parameter list matches OnClickDelegate, but it is a
    /// separate registered type.
    /// </summary>
    public static Delegate script_input_GeneralInput_OnDoubleClickDelegate(LuaFunction func)
    {
        if (func == null)
		{
            script.input.GeneralInput.OnDoubleClickDelegate fn = delegate(UnityEngine.GameObject param0, script.input.GeneralInput.InputButton param1, UnityEngine.Vector2 param2)
			{
			};
            return fn;
		}
        else
        {
            script_input_GeneralInput_OnDoubleClickDelegate_Event target = new script_input_GeneralInput_OnDoubleClickDelegate_Event(func);
            script.input.GeneralInput.OnDoubleClickDelegate d = target.Call;
            return d;
        }
    }
    
    private class script_input_GeneralInput_OnDoubleClickDelegate_Event : LuaDelegate
    {
        public script_input_GeneralInput_OnDoubleClickDelegate_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// GameObject, InputButton, Vector2, pushed in that order.
		/// </summary>
		public void Call(UnityEngine.GameObject param0, script.input.GeneralInput.InputButton param1, UnityEngine.Vector2 param2)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.Push(param2);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for OnDragDelegate. Its four parameters add a second Vector2 to the click shape.
    /// </summary>
    public static Delegate script_input_GeneralInput_OnDragDelegate(LuaFunction func)
    {
        if (func == null)
		{
            script.input.GeneralInput.OnDragDelegate fn = delegate(UnityEngine.GameObject param0, script.input.GeneralInput.InputButton param1, UnityEngine.Vector2 param2, UnityEngine.Vector2 param3)
			{
			};
            return fn;
		}
        else
        {
            script_input_GeneralInput_OnDragDelegate_Event target = new script_input_GeneralInput_OnDragDelegate_Event(func);
            script.input.GeneralInput.OnDragDelegate d = target.Call;
            return d;
        }
    }
    
    private class script_input_GeneralInput_OnDragDelegate_Event : LuaDelegate
    {
        public script_input_GeneralInput_OnDragDelegate_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Four arguments in declaration order: GameObject, InputButton and two Vector2 values.
		/// </summary>
		public void Call(UnityEngine.GameObject param0, script.input.GeneralInput.InputButton param1, UnityEngine.Vector2 param2, UnityEngine.Vector2 param3)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.Push(param2);
			func.Push(param3);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for OnPinchDelegate. It has no GameObject, only an InputButton and a float.
    /// </summary>
    public static Delegate script_input_GeneralInput_OnPinchDelegate(LuaFunction func)
    {
        if (func == null)
		{
            script.input.GeneralInput.OnPinchDelegate fn = delegate(script.input.GeneralInput.InputButton param0, System.Single param1)
			{
			};
            return fn;
		}
        else
        {
            script_input_GeneralInput_OnPinchDelegate_Event target = new script_input_GeneralInput_OnPinchDelegate_Event(func);
            script.input.GeneralInput.OnPinchDelegate d = target.Call;
            return d;
        }
    }
    
    private class script_input_GeneralInput_OnPinchDelegate_Event : LuaDelegate
    {
        public script_input_GeneralInput_OnPinchDelegate_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// InputButton first, then the float.
		/// </summary>
		public void Call(script.input.GeneralInput.InputButton param0, System.Single param1)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for OnSwipeDelegate: an InputButton and two Vector2 values.
    /// </summary>
    public static Delegate script_input_GeneralInput_OnSwipeDelegate(LuaFunction func)
    {
        if (func == null)
		{
            script.input.GeneralInput.OnSwipeDelegate fn = delegate(script.input.GeneralInput.InputButton param0, UnityEngine.Vector2 param1, UnityEngine.Vector2 param2)
			{
			};
            return fn;
		}
        else
        {
            script_input_GeneralInput_OnSwipeDelegate_Event target = new script_input_GeneralInput_OnSwipeDelegate_Event(func);
            script.input.GeneralInput.OnSwipeDelegate d = target.Call;
            return d;
        }
    }
    
    private class script_input_GeneralInput_OnSwipeDelegate_Event : LuaDelegate
    {
        public script_input_GeneralInput_OnSwipeDelegate_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Pushes the InputButton and then both Vector2 values.
		/// </summary>
		public void Call(script.input.GeneralInput.InputButton param0, UnityEngine.Vector2 param1, UnityEngine.Vector2 param2)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.Push(param2);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for OnLongPressedDelegate, with the same parameters as OnClickDelegate.
    /// </summary>
    public static Delegate script_input_GeneralInput_OnLongPressedDelegate(LuaFunction func)
    {
        if (func == null)
		{
            script.input.GeneralInput.OnLongPressedDelegate fn = delegate(UnityEngine.GameObject param0, script.input.GeneralInput.InputButton param1, UnityEngine.Vector2 param2)
			{
			};
            return fn;
		}
        else
        {
            script_input_GeneralInput_OnLongPressedDelegate_Event target = new script_input_GeneralInput_OnLongPressedDelegate_Event(func);
            script.input.GeneralInput.OnLongPressedDelegate d = target.Call;
            return d;
        }
    }
    
    private class script_input_GeneralInput_OnLongPressedDelegate_Event : LuaDelegate
    {
        public script_input_GeneralInput_OnLongPressedDelegate_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// GameObject, InputButton and Vector2, in that order.
		/// </summary>
		public void Call(UnityEngine.GameObject param0, script.input.GeneralInput.InputButton param1, UnityEngine.Vector2 param2)
		{
			func.BeginPCall();
			func.Push(param0);
			func.Push(param1);
			func.Push(param2);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for Action&lt;VuforiaUnity.InitError&gt;, which forwards a single enum value.
    /// </summary>
    public static Delegate System_Action_Vuforia_VuforiaUnity_InitError(LuaFunction func)
    {
        if (func == null)
		{
            System.Action<Vuforia.VuforiaUnity.InitError> fn = delegate(Vuforia.VuforiaUnity.InitError param0)
			{
			};
            return fn;
		}
        else
        {
            System_Action_Vuforia_VuforiaUnity_InitError_Event target = new System_Action_Vuforia_VuforiaUnity_InitError_Event(func);
            System.Action<Vuforia.VuforiaUnity.InitError> d = target.Call;
            return d;
        }
    }
    
    private class System_Action_Vuforia_VuforiaUnity_InitError_Event : LuaDelegate
    {
        public System_Action_Vuforia_VuforiaUnity_InitError_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Pushes the InitError value as the one Lua argument.
		/// </summary>
		public void Call(Vuforia.VuforiaUnity.InitError param0)
		{
			func.BeginPCall();
			func.Push(param0);
			func.PCall();
			func.EndPCall();
		}
    }
    
    /// <summary>
    /// Factory for Action&lt;bool&gt;. The fallback ignores the flag.
    /// </summary>
    public static Delegate System_Action_bool(LuaFunction func)
    {
        if (func == null)
		{
            System.Action<System.Boolean> fn = delegate(System.Boolean param0)
			{
			};
            return fn;
		}
        else
        {
            System_Action_bool_Event target = new System_Action_bool_Event(func);
            System.Action<System.Boolean> d = target.Call;
            return d;
        }
    }
    
    private class System_Action_bool_Event : LuaDelegate
    {
        public System_Action_bool_Event(LuaFunction func) : base(func) { }
		
		/// <summary>
		/// Pushes the Boolean and runs the function without reading a result.
		/// </summary>
		public void Call(System.Boolean param0)
		{
			func.BeginPCall();
			func.Push(param0);
			func.PCall();
			func.EndPCall();
		}
    }
}
