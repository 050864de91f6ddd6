/*
 * Exposes the ARStandInput input class to Lua scripts through the tolua binding. Register builds
 * the Lua class table and binds each name to one of the static callbacks below. Method callbacks
 * check the Lua argument count and types, then forward to the ARStandInput object in stack slot 1,
 * and return how many values they pushed; a C# exception is turned into a Lua error by
 * toluaL_exception. Each event has a getter that hands Lua an EventObject tagged with the event's
 * name, and a setter that reads an EventObject's op and func to add or remove a Lua-backed
 * delegate on the instance. The twelve functions named after the delegate types each turn a Lua
 * function into a typed delegate and return it to Lua.
 */
using System;
using LuaInterface;
using CybeVan.Core.Input;

/// <summary>
/// Holds only static callbacks and no fields, so nothing carries over between calls; each callback
/// works only with the Lua stack passed in as L and the objects found on it.
/// </summary>
public class CybeVan_Core_Input_ARStandInputWrap
{
	/// <summary>
	/// RegFunction names are called from Lua as functions. RegVar names are read and assigned like
	/// fields: reading runs the first callback and assignment runs the second.
	/// </summary>
	public static void Register(LuaState L)
	{
		// Every RegFunction and RegVar must sit between this call and EndClass so that it lands
		// in the ARStandInput table, whose vars are the members of the ARStandInput instance.
		L.BeginClass(typeof(ARStandInput), typeof(object));
		// All seven methods expect the ARStandInput object as their first argument, which Lua's
		// colon syntax supplies, so a script writes input:OpenTouch() and not input.OpenTouch().
		L.RegFunction("Set", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.Set));
		L.RegFunction("OpenJoystick", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.OpenJoystick));
		L.RegFunction("CloseJoystick", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.CloseJoystick));
		L.RegFunction("OpenJoy", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.OpenJoy));
		L.RegFunction("CloseJoy", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.CloseJoy));
		L.RegFunction("OpenTouch", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.OpenTouch));
		L.RegFunction("CloseTouch", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.CloseTouch));
		// Stop has both a getter and a setter, so scripts can read it and assign a boolean to it.
		L.RegVar("Stop", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.get_Stop), new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.set_Stop));
		// No setter is registered for JoystickState or Instance, so Lua has no assignment path for
		// these two names.
		L.RegVar("JoystickState", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.get_JoystickState), null);
		L.RegVar("Instance", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.get_Instance), null);
		// Each event name gets both callbacks. The setter only acts on an EventObject value and
		// reads its op and func, so from Lua these names are used with += and -= rather than plain
		// assignment.
		L.RegVar("OnClick", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.get_OnClick), new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.set_OnClick));
		L.RegVar("OnClickObject", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.get_OnClickObject), new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.set_OnClickObject));
		L.RegVar("OnDoubleClick", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.get_OnDoubleClick), new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.set_OnDoubleClick));
		L.RegVar("OnDoubleClickObject", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.get_OnDoubleClickObject), new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.set_OnDoubleClickObject));
		L.RegVar("OnDragObject", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.get_OnDragObject), new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.set_OnDragObject));
		L.RegVar("OnSwipe", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.get_OnSwipe), new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.set_OnSwipe));
		L.RegVar("OnPinch", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.get_OnPinch), new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.set_OnPinch));
		L.RegVar("OnJoyMove", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.get_OnJoyMove), new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.set_OnJoyMove));
		L.RegVar("OnJoyButtonDown", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.get_OnJoyButtonDown), new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.set_OnJoyButtonDown));
		L.RegVar("OnJoyButtonClick", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.get_OnJoyButtonClick), new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.set_OnJoyButtonClick));
		L.RegVar("OnJoyButtonUp", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.get_OnJoyButtonUp), new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.set_OnJoyButtonUp));
		L.RegVar("OnGyroscopeChanged", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.get_OnGyroscopeChanged), new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.set_OnGyroscopeChanged));
		// These names belong to the delegate types, not to the events. Each one takes a Lua
		// function and returns a delegate of that type, which Lua can keep and pass to any C#
		// member that expects that delegate.
		L.RegFunction("GyroscopeEvent", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.CybeVan_Core_Input_ARStandInput_GyroscopeEvent));
		L.RegFunction("JoyButtonUpEvent", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.CybeVan_Core_Input_ARStandInput_JoyButtonUpEvent));
		L.RegFunction("JoyButtonClickEvent", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.CybeVan_Core_Input_ARStandInput_JoyButtonClickEvent));
		L.RegFunction("JoyButtonDownEvent", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.CybeVan_Core_Input_ARStandInput_JoyButtonDownEvent));
		L.RegFunction("JoyMoveEvent", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.CybeVan_Core_Input_ARStandInput_JoyMoveEvent));
		L.RegFunction("PinchEvent", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.CybeVan_Core_Input_ARStandInput_PinchEvent));
		L.RegFunction("SwipeEvent", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.CybeVan_Core_Input_ARStandInput_SwipeEvent));
		L.RegFunction("DragObjectEvent", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.CybeVan_Core_Input_ARStandInput_DragObjectEvent));
		L.RegFunction("DoubleClickObjectEvent", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.CybeVan_Core_Input_ARStandInput_DoubleClickObjectEvent));
		L.RegFunction("DoubleClickEvent", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.CybeVan_Core_Input_ARStandInput_DoubleClickEvent));
		L.RegFunction("ClickObjectEvent", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.CybeVan_Core_Input_ARStandInput_ClickObjectEvent));
		L.RegFunction("ClickEvent", new LuaCSFunction(CybeVan_Core_Input_ARStandInputWrap.CybeVan_Core_Input_ARStandInput_ClickEvent));
		// This closes the table opened by BeginClass, and no registration may follow it.
		L.EndClass();
	}

	/// <summary>
	/// MonoPInvokeCallback marks each of these static methods as a LuaCSFunction that native Lua
	/// calls back into, which ahead-of-time builds need. This getter reads no argument and pushes
	/// the static ARStandInput.Instance, so it gives the same result whether it is called on the
	/// class table or on an instance.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_Instance(IntPtr L)
	{
		ToLua.PushObject(L, ARStandInput.Instance);
		// One value was pushed, so Lua receives one result.
		return 1;
	}

	/// <summary>
	/// For a Lua call input:Set(adapter), slot 1 holds input and slot 2 holds adapter. Exactly two
	/// arguments are required, so input.Set(adapter) written with a dot passes only one and fails
	/// the count check before anything is cast.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Set(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			// CheckObject checks the value in each slot against the given type before the cast.
			// The adapter is checked against the interface, so any object whose class implements
			// IARStandAdapter is accepted.
			ARStandInput aRStandInput = (ARStandInput)ToLua.CheckObject(L, 1, typeof(ARStandInput));
			IARStandAdapter adapter = (IARStandAdapter)ToLua.CheckObject(L, 2, typeof(IARStandAdapter));
			aRStandInput.Set(adapter);
			// Zero tells Lua that the call returned no values.
			result = 0;
		}
		catch (Exception e)
		{
			// The exception is raised as a Lua error in the calling script, and the value
			// toluaL_exception returns is passed back as this callback's result.
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int OpenJoystick(IntPtr L)
	{
		int result;
		try
		{
			// A count of 1 means the receiver alone. Any extra argument is an error; it is not
			// ignored.
			ToLua.CheckArgsCount(L, 1);
			ARStandInput aRStandInput = (ARStandInput)ToLua.CheckObject(L, 1, typeof(ARStandInput));
			// The call is forwarded as it stands. The wrapper does not check whether the joystick
			// is already open; it only forwards the call.
			aRStandInput.OpenJoystick();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int CloseJoystick(IntPtr L)
	{
		int result;
		try
		{
			// Same checks as OpenJoystick, forwarding to CloseJoystick. Open and close are
			// separate entries, and nothing here pairs or orders them.
			ToLua.CheckArgsCount(L, 1);
			ARStandInput aRStandInput = (ARStandInput)ToLua.CheckObject(L, 1, typeof(ARStandInput));
			aRStandInput.CloseJoystick();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int OpenJoy(IntPtr L)
	{
		int result;
		try
		{
			// Receiver-only call again. OpenJoy and OpenJoystick are distinct members of
			// ARStandInput, each bound under its own Lua name.
			ToLua.CheckArgsCount(L, 1);
			ARStandInput aRStandInput = (ARStandInput)ToLua.CheckObject(L, 1, typeof(ARStandInput));
			aRStandInput.OpenJoy();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int CloseJoy(IntPtr L)
	{
		int result;
		try
		{
			// Receiver-only call that forwards to CloseJoy. Errors from inside CloseJoy reach Lua
			// through the catch below.
			ToLua.CheckArgsCount(L, 1);
			ARStandInput aRStandInput = (ARStandInput)ToLua.CheckObject(L, 1, typeof(ARStandInput));
			aRStandInput.CloseJoy();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int OpenTouch(IntPtr L)
	{
		int result;
		try
		{
			// A wrong count or a non-ARStandInput in slot 1 is rejected before OpenTouch runs.
			ToLua.CheckArgsCount(L, 1);
			ARStandInput aRStandInput = (ARStandInput)ToLua.CheckObject(L, 1, typeof(ARStandInput));
			aRStandInput.OpenTouch();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int CloseTouch(IntPtr L)
	{
		int result;
		try
		{
			// Forwards to CloseTouch with the same one-argument rule as the other open and close
			// calls.
			ToLua.CheckArgsCount(L, 1);
			ARStandInput aRStandInput = (ARStandInput)ToLua.CheckObject(L, 1, typeof(ARStandInput));
			aRStandInput.CloseTouch();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_Stop(IntPtr L)
	{
		// obj is declared outside the try so that the catch can tell a nil receiver from other
		// failures.
		object obj = null;
		int result;
		try
		{
			// ToObject does no type check; the cast on the next line does. If slot 1 holds nil,
			// obj is null, the cast lets null through, and reading Stop throws. The catch then
			// reports "attempt to index Stop on a nil value", which matches Lua's own wording,
			// instead of the .NET message. A value of the wrong type makes the cast throw with obj
			// non-null, so e.Message is used.
			obj = ToLua.ToObject(L, 1);
			ARStandInput aRStandInput = (ARStandInput)obj;
			bool stop = aRStandInput.Stop;
			// Pushes one Lua boolean and reports one result.
			LuaDLL.lua_pushboolean(L, stop);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, (obj == null) ? "attempt to index Stop on a nil value" : e.Message);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_JoystickState(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			// Same nil-or-cast handling as get_Stop. Only a getter exists for JoystickState, so
			// this is its sole Lua access.
			obj = ToLua.ToObject(L, 1);
			ARStandInput aRStandInput = (ARStandInput)obj;
			bool joystickState = aRStandInput.JoystickState;
			// The bool is passed to Lua as a native boolean, not as a boxed object.
			LuaDLL.lua_pushboolean(L, joystickState);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, (obj == null) ? "attempt to index JoystickState on a nil value" : e.Message);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_OnClick(IntPtr L)
	{
		// Reading an event from Lua does not read the instance or its handlers. A new EventObject
		// is created on every read and carries only the event's full name. The setter later reads
		// op and func from the EventObject it receives.
		ToLua.Push(L, new EventObject("CybeVan.Core.Input.ARStandInput.OnClick"));
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_OnClickObject(IntPtr L)
	{
		// Same as get_OnClick; the tag names the OnClickObject event.
		ToLua.Push(L, new EventObject("CybeVan.Core.Input.ARStandInput.OnClickObject"));
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_OnDoubleClick(IntPtr L)
	{
		// New EventObject per read, tagged with the OnDoubleClick name; no argument is read.
		ToLua.Push(L, new EventObject("CybeVan.Core.Input.ARStandInput.OnDoubleClick"));
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_OnDoubleClickObject(IntPtr L)
	{
		// Tag for OnDoubleClickObject; the receiver in slot 1 is not touched.
		ToLua.Push(L, new EventObject("CybeVan.Core.Input.ARStandInput.OnDoubleClickObject"));
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_OnDragObject(IntPtr L)
	{
		// Tag for OnDragObject, built fresh on each read.
		ToLua.Push(L, new EventObject("CybeVan.Core.Input.ARStandInput.OnDragObject"));
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_OnSwipe(IntPtr L)
	{
		// Tag for OnSwipe; only the name string differs from the other event getters.
		ToLua.Push(L, new EventObject("CybeVan.Core.Input.ARStandInput.OnSwipe"));
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_OnPinch(IntPtr L)
	{
		// Tag for OnPinch; one value pushed.
		ToLua.Push(L, new EventObject("CybeVan.Core.Input.ARStandInput.OnPinch"));
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_OnJoyMove(IntPtr L)
	{
		// Tag for OnJoyMove; the handler list is not exposed to Lua through this getter.
		ToLua.Push(L, new EventObject("CybeVan.Core.Input.ARStandInput.OnJoyMove"));
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_OnJoyButtonDown(IntPtr L)
	{
		// Tag for OnJoyButtonDown.
		ToLua.Push(L, new EventObject("CybeVan.Core.Input.ARStandInput.OnJoyButtonDown"));
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_OnJoyButtonClick(IntPtr L)
	{
		// Tag for OnJoyButtonClick.
		ToLua.Push(L, new EventObject("CybeVan.Core.Input.ARStandInput.OnJoyButtonClick"));
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_OnJoyButtonUp(IntPtr L)
	{
		// Tag for OnJoyButtonUp.
		ToLua.Push(L, new EventObject("CybeVan.Core.Input.ARStandInput.OnJoyButtonUp"));
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_OnGyroscopeChanged(IntPtr L)
	{
		// Tag for OnGyroscopeChanged. This event name differs from its delegate type,
		// GyroscopeEvent, which the setter uses.
		ToLua.Push(L, new EventObject("CybeVan.Core.Input.ARStandInput.OnGyroscopeChanged"));
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_Stop(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			// When Lua assigns input.Stop = value, the receiver is in slot 1 and the value in slot
			// 2. A nil receiver gives the same "attempt to index" message as in get_Stop.
			obj = ToLua.ToObject(L, 1);
			ARStandInput aRStandInput = (ARStandInput)obj;
			// luaL_checkboolean raises a Lua error unless slot 2 holds a boolean, so assigning a
			// number or nil fails and is not coerced.
			bool flag = LuaDLL.luaL_checkboolean(L, 2);
			aRStandInput.Stop = flag;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, (obj == null) ? "attempt to index Stop on a nil value" : e.Message);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_OnClick(IntPtr L)
	{
		int result;
		try
		{
			// Handles += and -= on OnClick from Lua. Unlike get_Stop, the receiver is type-checked
			// with CheckObject before anything else.
			ARStandInput aRStandInput = (ARStandInput)ToLua.CheckObject(L, 1, typeof(ARStandInput));
			EventObject eventObject = null;
			// Only userdata is accepted in slot 2. A plain function, nil or a number goes to the
			// else branch.
			if (LuaDLL.lua_isuserdata(L, 2) != 0)
			{
				eventObject = (EventObject)ToLua.ToObject(L, 2);
			}
			else
			{
				// This returns straight from inside the try, with the value luaL_throw gives back,
				// and nothing is subscribed or removed.
				result = LuaDLL.luaL_throw(L, "The event 'CybeVan.Core.Input.ARStandInput.OnClick' can only appear on the left hand side of += or -= when used outside of the type 'CybeVan.Core.Input.ARStandInput'");
				return result;
			}
			if (eventObject.op == EventOp.Add)
			{
				// DelegateFactory wraps the Lua function in a typed ClickEvent delegate before it
				// is subscribed. Adding the same Lua function twice subscribes two delegates, and
				// both fire.
				ARStandInput.ClickEvent d = (ARStandInput.ClickEvent)DelegateFactory.CreateDelegate(typeof(ARStandInput.ClickEvent), eventObject.func);
				aRStandInput.OnClick += d;
			}
			else if (eventObject.op == EventOp.Sub)
			{
				// The delegate created at Add time is a different object from anything that can be
				// built now, so -= cannot use eventObject.func directly. The current combined
				// handler is fetched by event name, and its invocation list is searched for the
				// matching entry.
				ARStandInput.ClickEvent value = (ARStandInput.ClickEvent)LuaMisc.GetEventHandler(aRStandInput, typeof(ARStandInput), "OnClick");
				Delegate[] invocationList = value.GetInvocationList();
				LuaState luaState = LuaState.Get(L);
				for (int i = 0; i < invocationList.Length; i++)
				{
					value = (ARStandInput.ClickEvent)invocationList[i];
					LuaDelegate luaDelegate = value.Target as LuaDelegate;
					// Entries whose target is not a LuaDelegate, such as handlers added from C#,
					// are skipped. A Lua entry matches when its function equals the one passed to
					// -=.
					if (luaDelegate != null && luaDelegate.func == eventObject.func)
					{
						// The entry is removed with the delegate taken from the list, so -= is
						// given the delegate that was actually subscribed. Because of the break,
						// each -= removes one entry: with a function added twice, one -= leaves
						// one copy subscribed.
						aRStandInput.OnClick -= value;
						// The matched delegate's function is released through DelayDispose, not at
						// once, and only after the delegate has been unsubscribed.
						luaState.DelayDispose(luaDelegate.func);
						break;
					}
				}
				// The function that came in with this call is disposed whether or not a match was
				// found. In this branch nothing here keeps it.
				eventObject.func.Dispose();
			}
			// An op that is neither Add nor Sub falls through with no change and no error.
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_OnClickObject(IntPtr L)
	{
		int result;
		try
		{
			// Same add and remove logic as set_OnClick, applied to OnClickObject with the
			// ClickObjectEvent delegate type.
			ARStandInput aRStandInput = (ARStandInput)ToLua.CheckObject(L, 1, typeof(ARStandInput));
			EventObject eventObject = null;
			if (LuaDLL.lua_isuserdata(L, 2) != 0)
			{
				eventObject = (EventObject)ToLua.ToObject(L, 2);
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "The event 'CybeVan.Core.Input.ARStandInput.OnClickObject' can only appear on the left hand side of += or -= when used outside of the type 'CybeVan.Core.Input.ARStandInput'");
				return result;
			}
			if (eventObject.op == EventOp.Add)
			{
				// The delegate type must match the event's declared type, because the cast and the
				// += both depend on it.
				ARStandInput.ClickObjectEvent d = (ARStandInput.ClickObjectEvent)DelegateFactory.CreateDelegate(typeof(ARStandInput.ClickObjectEvent), eventObject.func);
				aRStandInput.OnClickObject += d;
			}
			else if (eventObject.op == EventOp.Sub)
			{
				// The handler is looked up by the string "OnClickObject". This string has to stay
				// in step with the event's name in ARStandInput.
				ARStandInput.ClickObjectEvent value = (ARStandInput.ClickObjectEvent)LuaMisc.GetEventHandler(aRStandInput, typeof(ARStandInput), "OnClickObject");
				Delegate[] invocationList = value.GetInvocationList();
				LuaState luaState = LuaState.Get(L);
				for (int i = 0; i < invocationList.Length; i++)
				{
					value = (ARStandInput.ClickObjectEvent)invocationList[i];
					LuaDelegate luaDelegate = value.Target as LuaDelegate;
					// The match test compares Lua functions, so the same Lua function in Lua
					// matches the entry it created on +=.
					if (luaDelegate != null && luaDelegate.func == eventObject.func)
					{
						aRStandInput.OnClickObject -= value;
						luaState.DelayDispose(luaDelegate.func);
						break;
					}
				}
				// Disposed even after a successful removal. The subscribed copy was already handed
				// to DelayDispose.
				eventObject.func.Dispose();
			}
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_OnDoubleClick(IntPtr L)
	{
		int result;
		try
		{
			// OnDoubleClick follows the set_OnClick pattern with DoubleClickEvent delegates.
			ARStandInput aRStandInput = (ARStandInput)ToLua.CheckObject(L, 1, typeof(ARStandInput));
			EventObject eventObject = null;
			if (LuaDLL.lua_isuserdata(L, 2) != 0)
			{
				eventObject = (EventObject)ToLua.ToObject(L, 2);
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "The event 'CybeVan.Core.Input.ARStandInput.OnDoubleClick' can only appear on the left hand side of += or -= when used outside of the type 'CybeVan.Core.Input.ARStandInput'");
				return result;
			}
			if (eventObject.op == EventOp.Add)
			{
				// Each += builds a new DoubleClickEvent around the Lua function, so repeated adds
				// stack up.
				ARStandInput.DoubleClickEvent d = (ARStandInput.DoubleClickEvent)DelegateFactory.CreateDelegate(typeof(ARStandInput.DoubleClickEvent), eventObject.func);
				aRStandInput.OnDoubleClick += d;
			}
			else if (eventObject.op == EventOp.Sub)
			{
				// The reflective lookup uses the event name, not the delegate type name.
				ARStandInput.DoubleClickEvent value = (ARStandInput.DoubleClickEvent)LuaMisc.GetEventHandler(aRStandInput, typeof(ARStandInput), "OnDoubleClick");
				Delegate[] invocationList = value.GetInvocationList();
				LuaState luaState = LuaState.Get(L);
				for (int i = 0; i < invocationList.Length; i++)
				{
					value = (ARStandInput.DoubleClickEvent)invocationList[i];
					LuaDelegate luaDelegate = value.Target as LuaDelegate;
					if (luaDelegate != null && luaDelegate.func == eventObject.func)
					{
						// Only the first Lua entry with an equal function is removed. Handlers
						// added from C# stay in place.
						aRStandInput.OnDoubleClick -= value;
						luaState.DelayDispose(luaDelegate.func);
						break;
					}
				}
				eventObject.func.Dispose();
			}
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_OnDoubleClickObject(IntPtr L)
	{
		int result;
		try
		{
			// OnDoubleClickObject setter. The event name and the delegate type
			// DoubleClickObjectEvent both appear in this method and in the thrown message.
			ARStandInput aRStandInput = (ARStandInput)ToLua.CheckObject(L, 1, typeof(ARStandInput));
			EventObject eventObject = null;
			if (LuaDLL.lua_isuserdata(L, 2) != 0)
			{
				eventObject = (EventObject)ToLua.ToObject(L, 2);
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "The event 'CybeVan.Core.Input.ARStandInput.OnDoubleClickObject' can only appear on the left hand side of += or -= when used outside of the type 'CybeVan.Core.Input.ARStandInput'");
				return result;
			}
			if (eventObject.op == EventOp.Add)
			{
				// The Lua function is converted with the DoubleClickObjectEvent type so the +=
				// matches the event's signature.
				ARStandInput.DoubleClickObjectEvent d = (ARStandInput.DoubleClickObjectEvent)DelegateFactory.CreateDelegate(typeof(ARStandInput.DoubleClickObjectEvent), eventObject.func);
				aRStandInput.OnDoubleClickObject += d;
			}
			else if (eventObject.op == EventOp.Sub)
			{
				// The current handler is read back by name before it is searched, so the removal
				// sees every handler subscribed so far.
				ARStandInput.DoubleClickObjectEvent value = (ARStandInput.DoubleClickObjectEvent)LuaMisc.GetEventHandler(aRStandInput, typeof(ARStandInput), "OnDoubleClickObject");
				Delegate[] invocationList = value.GetInvocationList();
				LuaState luaState = LuaState.Get(L);
				for (int i = 0; i < invocationList.Length; i++)
				{
					value = (ARStandInput.DoubleClickObjectEvent)invocationList[i];
					LuaDelegate luaDelegate = value.Target as LuaDelegate;
					if (luaDelegate != null && luaDelegate.func == eventObject.func)
					{
						aRStandInput.OnDoubleClickObject -= value;
						luaState.DelayDispose(luaDelegate.func);
						break;
					}
				}
				// The incoming function reference is released here in every Sub case.
				eventObject.func.Dispose();
			}
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_OnDragObject(IntPtr L)
	{
		int result;
		try
		{
			// OnDragObject setter, same flow: type-check the receiver, require an EventObject,
			// then add or remove.
			ARStandInput aRStandInput = (ARStandInput)ToLua.CheckObject(L, 1, typeof(ARStandInput));
			EventObject eventObject = null;
			if (LuaDLL.lua_isuserdata(L, 2) != 0)
			{
				eventObject = (EventObject)ToLua.ToObject(L, 2);
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "The event 'CybeVan.Core.Input.ARStandInput.OnDragObject' can only appear on the left hand side of += or -= when used outside of the type 'CybeVan.Core.Input.ARStandInput'");
				return result;
			}
			if (eventObject.op == EventOp.Add)
			{
				// DragObjectEvent wrapper around the Lua function. The wrapper, not the raw
				// function, is what the event holds.
				ARStandInput.DragObjectEvent d = (ARStandInput.DragObjectEvent)DelegateFactory.CreateDelegate(typeof(ARStandInput.DragObjectEvent), eventObject.func);
				aRStandInput.OnDragObject += d;
			}
			else if (eventObject.op == EventOp.Sub)
			{
				// Removal searches the OnDragObject invocation list by function equality, as in
				// the other setters.
				ARStandInput.DragObjectEvent value = (ARStandInput.DragObjectEvent)LuaMisc.GetEventHandler(aRStandInput, typeof(ARStandInput), "OnDragObject");
				Delegate[] invocationList = value.GetInvocationList();
				LuaState luaState = LuaState.Get(L);
				for (int i = 0; i < invocationList.Length; i++)
				{
					value = (ARStandInput.DragObjectEvent)invocationList[i];
					LuaDelegate luaDelegate = value.Target as LuaDelegate;
					if (luaDelegate != null && luaDelegate.func == eventObject.func)
					{
						// Unsubscribes the matched DragObjectEvent entry, and the break stops
						// after one entry.
						aRStandInput.OnDragObject -= value;
						luaState.DelayDispose(luaDelegate.func);
						break;
					}
				}
				eventObject.func.Dispose();
			}
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_OnSwipe(IntPtr L)
	{
		int result;
		try
		{
			// OnSwipe setter. A receiver that is not an ARStandInput fails in CheckObject before
			// slot 2 is looked at.
			ARStandInput aRStandInput = (ARStandInput)ToLua.CheckObject(L, 1, typeof(ARStandInput));
			EventObject eventObject = null;
			if (LuaDLL.lua_isuserdata(L, 2) != 0)
			{
				eventObject = (EventObject)ToLua.ToObject(L, 2);
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "The event 'CybeVan.Core.Input.ARStandInput.OnSwipe' can only appear on the left hand side of += or -= when used outside of the type 'CybeVan.Core.Input.ARStandInput'");
				return result;
			}
			if (eventObject.op == EventOp.Add)
			{
				// Adds a SwipeEvent wrapper. Subscribing the same function twice makes it fire
				// twice per swipe event.
				ARStandInput.SwipeEvent d = (ARStandInput.SwipeEvent)DelegateFactory.CreateDelegate(typeof(ARStandInput.SwipeEvent), eventObject.func);
				aRStandInput.OnSwipe += d;
			}
			else if (eventObject.op == EventOp.Sub)
			{
				// Fetches the combined OnSwipe handler by name so its entries can be compared one
				// by one.
				ARStandInput.SwipeEvent value = (ARStandInput.SwipeEvent)LuaMisc.GetEventHandler(aRStandInput, typeof(ARStandInput), "OnSwipe");
				Delegate[] invocationList = value.GetInvocationList();
				LuaState luaState = LuaState.Get(L);
				for (int i = 0; i < invocationList.Length; i++)
				{
					value = (ARStandInput.SwipeEvent)invocationList[i];
					LuaDelegate luaDelegate = value.Target as LuaDelegate;
					if (luaDelegate != null && luaDelegate.func == eventObject.func)
					{
						// Removes the one matched entry; any later equal entries stay subscribed.
						aRStandInput.OnSwipe -= value;
						luaState.DelayDispose(luaDelegate.func);
						break;
					}
				}
				eventObject.func.Dispose();
			}
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_OnPinch(IntPtr L)
	{
		int result;
		try
		{
			// OnPinch setter; this method differs from set_OnClick only in names and the delegate
			// type PinchEvent.
			ARStandInput aRStandInput = (ARStandInput)ToLua.CheckObject(L, 1, typeof(ARStandInput));
			EventObject eventObject = null;
			if (LuaDLL.lua_isuserdata(L, 2) != 0)
			{
				eventObject = (EventObject)ToLua.ToObject(L, 2);
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "The event 'CybeVan.Core.Input.ARStandInput.OnPinch' can only appear on the left hand side of += or -= when used outside of the type 'CybeVan.Core.Input.ARStandInput'");
				return result;
			}
			if (eventObject.op == EventOp.Add)
			{
				// The Lua function is wrapped as a PinchEvent so it can be combined with the
				// event's other handlers.
				ARStandInput.PinchEvent d = (ARStandInput.PinchEvent)DelegateFactory.CreateDelegate(typeof(ARStandInput.PinchEvent), eventObject.func);
				aRStandInput.OnPinch += d;
			}
			else if (eventObject.op == EventOp.Sub)
			{
				// Reads the current OnPinch handler for the removal search.
				ARStandInput.PinchEvent value = (ARStandInput.PinchEvent)LuaMisc.GetEventHandler(aRStandInput, typeof(ARStandInput), "OnPinch");
				Delegate[] invocationList = value.GetInvocationList();
				LuaState luaState = LuaState.Get(L);
				for (int i = 0; i < invocationList.Length; i++)
				{
					value = (ARStandInput.PinchEvent)invocationList[i];
					LuaDelegate luaDelegate = value.Target as LuaDelegate;
					if (luaDelegate != null && luaDelegate.func == eventObject.func)
					{
						// Unsubscribes the matched entry and then defers release of its function.
						aRStandInput.OnPinch -= value;
						luaState.DelayDispose(luaDelegate.func);
						break;
					}
				}
				eventObject.func.Dispose();
			}
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_OnJoyMove(IntPtr L)
	{
		int result;
		try
		{
			// OnJoyMove setter, using the JoyMoveEvent delegate type.
			ARStandInput aRStandInput = (ARStandInput)ToLua.CheckObject(L, 1, typeof(ARStandInput));
			EventObject eventObject = null;
			if (LuaDLL.lua_isuserdata(L, 2) != 0)
			{
				eventObject = (EventObject)ToLua.ToObject(L, 2);
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "The event 'CybeVan.Core.Input.ARStandInput.OnJoyMove' can only appear on the left hand side of += or -= when used outside of the type 'CybeVan.Core.Input.ARStandInput'");
				return result;
			}
			if (eventObject.op == EventOp.Add)
			{
				// Wraps the Lua function as a JoyMoveEvent and subscribes it to OnJoyMove.
				ARStandInput.JoyMoveEvent d = (ARStandInput.JoyMoveEvent)DelegateFactory.CreateDelegate(typeof(ARStandInput.JoyMoveEvent), eventObject.func);
				aRStandInput.OnJoyMove += d;
			}
			else if (eventObject.op == EventOp.Sub)
			{
				// Looks up the OnJoyMove handler by name for the removal search.
				ARStandInput.JoyMoveEvent value = (ARStandInput.JoyMoveEvent)LuaMisc.GetEventHandler(aRStandInput, typeof(ARStandInput), "OnJoyMove");
				Delegate[] invocationList = value.GetInvocationList();
				LuaState luaState = LuaState.Get(L);
				for (int i = 0; i < invocationList.Length; i++)
				{
					value = (ARStandInput.JoyMoveEvent)invocationList[i];
					LuaDelegate luaDelegate = value.Target as LuaDelegate;
					if (luaDelegate != null && luaDelegate.func == eventObject.func)
					{
						// One matched entry is removed per -=.
						aRStandInput.OnJoyMove -= value;
						luaState.DelayDispose(luaDelegate.func);
						break;
					}
				}
				eventObject.func.Dispose();
			}
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_OnJoyButtonDown(IntPtr L)
	{
		int result;
		try
		{
			// OnJoyButtonDown setter, using the JoyButtonDownEvent delegate type.
			ARStandInput aRStandInput = (ARStandInput)ToLua.CheckObject(L, 1, typeof(ARStandInput));
			EventObject eventObject = null;
			if (LuaDLL.lua_isuserdata(L, 2) != 0)
			{
				eventObject = (EventObject)ToLua.ToObject(L, 2);
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "The event 'CybeVan.Core.Input.ARStandInput.OnJoyButtonDown' can only appear on the left hand side of += or -= when used outside of the type 'CybeVan.Core.Input.ARStandInput'");
				return result;
			}
			if (eventObject.op == EventOp.Add)
			{
				// Adds a JoyButtonDownEvent wrapper. The Down, Click and Up events each keep their
				// own handler list.
				ARStandInput.JoyButtonDownEvent d = (ARStandInput.JoyButtonDownEvent)DelegateFactory.CreateDelegate(typeof(ARStandInput.JoyButtonDownEvent), eventObject.func);
				aRStandInput.OnJoyButtonDown += d;
			}
			else if (eventObject.op == EventOp.Sub)
			{
				// Reads the OnJoyButtonDown handler by name; the other button events are not
				// searched.
				ARStandInput.JoyButtonDownEvent value = (ARStandInput.JoyButtonDownEvent)LuaMisc.GetEventHandler(aRStandInput, typeof(ARStandInput), "OnJoyButtonDown");
				Delegate[] invocationList = value.GetInvocationList();
				LuaState luaState = LuaState.Get(L);
				for (int i = 0; i < invocationList.Length; i++)
				{
					value = (ARStandInput.JoyButtonDownEvent)invocationList[i];
					LuaDelegate luaDelegate = value.Target as LuaDelegate;
					if (luaDelegate != null && luaDelegate.func == eventObject.func)
					{
						// Unsubscribes the first match and defers release of its function.
						aRStandInput.OnJoyButtonDown -= value;
						luaState.DelayDispose(luaDelegate.func);
						break;
					}
				}
				eventObject.func.Dispose();
			}
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_OnJoyButtonClick(IntPtr L)
	{
		int result;
		try
		{
			// OnJoyButtonClick setter, following the same pattern with JoyButtonClickEvent.
			ARStandInput aRStandInput = (ARStandInput)ToLua.CheckObject(L, 1, typeof(ARStandInput));
			EventObject eventObject = null;
			if (LuaDLL.lua_isuserdata(L, 2) != 0)
			{
				eventObject = (EventObject)ToLua.ToObject(L, 2);
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "The event 'CybeVan.Core.Input.ARStandInput.OnJoyButtonClick' can only appear on the left hand side of += or -= when used outside of the type 'CybeVan.Core.Input.ARStandInput'");
				return result;
			}
			if (eventObject.op == EventOp.Add)
			{
				// Wraps and subscribes the Lua function to OnJoyButtonClick.
				ARStandInput.JoyButtonClickEvent d = (ARStandInput.JoyButtonClickEvent)DelegateFactory.CreateDelegate(typeof(ARStandInput.JoyButtonClickEvent), eventObject.func);
				aRStandInput.OnJoyButtonClick += d;
			}
			else if (eventObject.op == EventOp.Sub)
			{
				// The removal search covers only the OnJoyButtonClick handler list.
				ARStandInput.JoyButtonClickEvent value = (ARStandInput.JoyButtonClickEvent)LuaMisc.GetEventHandler(aRStandInput, typeof(ARStandInput), "OnJoyButtonClick");
				Delegate[] invocationList = value.GetInvocationList();
				LuaState luaState = LuaState.Get(L);
				for (int i = 0; i < invocationList.Length; i++)
				{
					value = (ARStandInput.JoyButtonClickEvent)invocationList[i];
					LuaDelegate luaDelegate = value.Target as LuaDelegate;
					if (luaDelegate != null && luaDelegate.func == eventObject.func)
					{
						// Removes one matching entry from OnJoyButtonClick.
						aRStandInput.OnJoyButtonClick -= value;
						luaState.DelayDispose(luaDelegate.func);
						break;
					}
				}
				eventObject.func.Dispose();
			}
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_OnJoyButtonUp(IntPtr L)
	{
		int result;
		try
		{
			// OnJoyButtonUp setter, using the JoyButtonUpEvent delegate type.
			ARStandInput aRStandInput = (ARStandInput)ToLua.CheckObject(L, 1, typeof(ARStandInput));
			EventObject eventObject = null;
			if (LuaDLL.lua_isuserdata(L, 2) != 0)
			{
				eventObject = (EventObject)ToLua.ToObject(L, 2);
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "The event 'CybeVan.Core.Input.ARStandInput.OnJoyButtonUp' can only appear on the left hand side of += or -= when used outside of the type 'CybeVan.Core.Input.ARStandInput'");
				return result;
			}
			if (eventObject.op == EventOp.Add)
			{
				// Subscribes a JoyButtonUpEvent wrapper around the Lua function.
				ARStandInput.JoyButtonUpEvent d = (ARStandInput.JoyButtonUpEvent)DelegateFactory.CreateDelegate(typeof(ARStandInput.JoyButtonUpEvent), eventObject.func);
				aRStandInput.OnJoyButtonUp += d;
			}
			else if (eventObject.op == EventOp.Sub)
			{
				// Reads the OnJoyButtonUp handler by name for the removal search.
				ARStandInput.JoyButtonUpEvent value = (ARStandInput.JoyButtonUpEvent)LuaMisc.GetEventHandler(aRStandInput, typeof(ARStandInput), "OnJoyButtonUp");
				Delegate[] invocationList = value.GetInvocationList();
				LuaState luaState = LuaState.Get(L);
				for (int i = 0; i < invocationList.Length; i++)
				{
					value = (ARStandInput.JoyButtonUpEvent)invocationList[i];
					LuaDelegate luaDelegate = value.Target as LuaDelegate;
					if (luaDelegate != null && luaDelegate.func == eventObject.func)
					{
						// Removes the first Lua entry that matches and leaves the rest.
						aRStandInput.OnJoyButtonUp -= value;
						luaState.DelayDispose(luaDelegate.func);
						break;
					}
				}
				eventObject.func.Dispose();
			}
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_OnGyroscopeChanged(IntPtr L)
	{
		int result;
		try
		{
			// OnGyroscopeChanged setter. Here the event name and the delegate type name differ.
			ARStandInput aRStandInput = (ARStandInput)ToLua.CheckObject(L, 1, typeof(ARStandInput));
			EventObject eventObject = null;
			if (LuaDLL.lua_isuserdata(L, 2) != 0)
			{
				eventObject = (EventObject)ToLua.ToObject(L, 2);
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "The event 'CybeVan.Core.Input.ARStandInput.OnGyroscopeChanged' can only appear on the left hand side of += or -= when used outside of the type 'CybeVan.Core.Input.ARStandInput'");
				return result;
			}
			if (eventObject.op == EventOp.Add)
			{
				// The delegate type is GyroscopeEvent, while the event it joins is
				// OnGyroscopeChanged.
				ARStandInput.GyroscopeEvent d = (ARStandInput.GyroscopeEvent)DelegateFactory.CreateDelegate(typeof(ARStandInput.GyroscopeEvent), eventObject.func);
				aRStandInput.OnGyroscopeChanged += d;
			}
			else if (eventObject.op == EventOp.Sub)
			{
				// The lookup string is the event name "OnGyroscopeChanged", not the delegate type
				// name.
				ARStandInput.GyroscopeEvent value = (ARStandInput.GyroscopeEvent)LuaMisc.GetEventHandler(aRStandInput, typeof(ARStandInput), "OnGyroscopeChanged");
				Delegate[] invocationList = value.GetInvocationList();
				LuaState luaState = LuaState.Get(L);
				for (int i = 0; i < invocationList.Length; i++)
				{
					value = (ARStandInput.GyroscopeEvent)invocationList[i];
					LuaDelegate luaDelegate = value.Target as LuaDelegate;
					if (luaDelegate != null && luaDelegate.func == eventObject.func)
					{
						// Unsubscribes the matched GyroscopeEvent entry, then defers release of
						// its function.
						aRStandInput.OnGyroscopeChanged -= value;
						luaState.DelayDispose(luaDelegate.func);
						break;
					}
				}
				eventObject.func.Dispose();
			}
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int CybeVan_Core_Input_ARStandInput_GyroscopeEvent(IntPtr L)
	{
		int result;
		try
		{
			// Slot 1 must hold a Lua function; CheckLuaFunction raises a Lua error for anything
			// else.
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			// The resulting GyroscopeEvent delegate is not attached to any event here; subscribing
			// it is left to whoever receives it.
			Delegate d = DelegateFactory.CreateDelegate(typeof(ARStandInput.GyroscopeEvent), func);
			// Pushes the delegate back to Lua as one result, so scripts can keep it or pass it to
			// a C# member that takes this delegate type.
			ToLua.Push(L, d);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int CybeVan_Core_Input_ARStandInput_JoyButtonUpEvent(IntPtr L)
	{
		int result;
		try
		{
			// Builds a JoyButtonUpEvent from the Lua function in slot 1 and returns it unattached.
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate d = DelegateFactory.CreateDelegate(typeof(ARStandInput.JoyButtonUpEvent), func);
			ToLua.Push(L, d);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int CybeVan_Core_Input_ARStandInput_JoyButtonClickEvent(IntPtr L)
	{
		int result;
		try
		{
			// Builds a JoyButtonClickEvent from the Lua function. A non-function in slot 1 ends in
			// the catch as a Lua error.
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate d = DelegateFactory.CreateDelegate(typeof(ARStandInput.JoyButtonClickEvent), func);
			ToLua.Push(L, d);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int CybeVan_Core_Input_ARStandInput_JoyButtonDownEvent(IntPtr L)
	{
		int result;
		try
		{
			// Builds a JoyButtonDownEvent from slot 1 and returns one value.
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate d = DelegateFactory.CreateDelegate(typeof(ARStandInput.JoyButtonDownEvent), func);
			ToLua.Push(L, d);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int CybeVan_Core_Input_ARStandInput_JoyMoveEvent(IntPtr L)
	{
		int result;
		try
		{
			// Builds a JoyMoveEvent around the Lua function in slot 1.
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate d = DelegateFactory.CreateDelegate(typeof(ARStandInput.JoyMoveEvent), func);
			ToLua.Push(L, d);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int CybeVan_Core_Input_ARStandInput_PinchEvent(IntPtr L)
	{
		int result;
		try
		{
			// Builds a PinchEvent. Like the others, it reads only slot 1.
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate d = DelegateFactory.CreateDelegate(typeof(ARStandInput.PinchEvent), func);
			ToLua.Push(L, d);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int CybeVan_Core_Input_ARStandInput_SwipeEvent(IntPtr L)
	{
		int result;
		try
		{
			// Builds a SwipeEvent from the Lua function and pushes it as the single result.
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate d = DelegateFactory.CreateDelegate(typeof(ARStandInput.SwipeEvent), func);
			ToLua.Push(L, d);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int CybeVan_Core_Input_ARStandInput_DragObjectEvent(IntPtr L)
	{
		int result;
		try
		{
			// Builds a DragObjectEvent and returns it without subscribing it.
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate d = DelegateFactory.CreateDelegate(typeof(ARStandInput.DragObjectEvent), func);
			ToLua.Push(L, d);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int CybeVan_Core_Input_ARStandInput_DoubleClickObjectEvent(IntPtr L)
	{
		int result;
		try
		{
			// Builds a DoubleClickObjectEvent from the Lua function in slot 1.
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate d = DelegateFactory.CreateDelegate(typeof(ARStandInput.DoubleClickObjectEvent), func);
			ToLua.Push(L, d);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int CybeVan_Core_Input_ARStandInput_DoubleClickEvent(IntPtr L)
	{
		int result;
		try
		{
			// Builds a DoubleClickEvent and returns it to Lua.
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate d = DelegateFactory.CreateDelegate(typeof(ARStandInput.DoubleClickEvent), func);
			ToLua.Push(L, d);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int CybeVan_Core_Input_ARStandInput_ClickObjectEvent(IntPtr L)
	{
		int result;
		try
		{
			// Builds a ClickObjectEvent from slot 1. Failures go through toluaL_exception like
			// every other callback here.
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate d = DelegateFactory.CreateDelegate(typeof(ARStandInput.ClickObjectEvent), func);
			ToLua.Push(L, d);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int CybeVan_Core_Input_ARStandInput_ClickEvent(IntPtr L)
	{
		int result;
		try
		{
			// Builds a ClickEvent around the Lua function and pushes one result. It is the
			// delegate type the OnClick setter uses on +=.
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			Delegate d = DelegateFactory.CreateDelegate(typeof(ARStandInput.ClickEvent), func);
			ToLua.Push(L, d);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
}
