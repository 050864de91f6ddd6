/*
 * Exposes the static members of StaticValue to Lua as a library named "StaticValue", with two
 * callable functions and eight fields that Lua can read and assign. Register binds each name to a
 * callback on the given LuaState. Each callback reads its arguments from the Lua stack, calls or
 * assigns the matching StaticValue member, pushes any result and returns how many values it
 * pushed. The function wrappers and setters catch exceptions and hand them to toluaL_exception so
 * they reach Lua as errors.
 */
using System;
using LuaInterface;

public class StaticValueWrap {
	public static void Register(LuaState L) {
		// All registrations must sit between BeginStaticLibs and EndStaticLibs so they land in the
		// same "StaticValue" table.
		L.BeginStaticLibs("StaticValue");
		L.RegFunction("sendMsg", new LuaCSFunction(sendMsg));
		L.RegFunction("getAugmentationPath", new LuaCSFunction(getAugmentationPath));
		// RegVar pairs a getter with a setter, so Lua code reading or assigning StaticValue.isLock
		// runs get_isLock or set_isLock instead of touching a plain table field.
		L.RegVar("isLock", new LuaCSFunction(get_isLock), new LuaCSFunction(set_isLock));
		L.RegVar("trakingNumber", new LuaCSFunction(get_trakingNumber), new LuaCSFunction(set_trakingNumber));
		L.RegVar("dataSetPath", new LuaCSFunction(get_dataSetPath), new LuaCSFunction(set_dataSetPath));
		L.RegVar("packagePath", new LuaCSFunction(get_packagePath), new LuaCSFunction(set_packagePath));
		L.RegVar("targets", new LuaCSFunction(get_targets), new LuaCSFunction(set_targets));
		L.RegVar("importBinId", new LuaCSFunction(get_importBinId), new LuaCSFunction(set_importBinId));
		L.RegVar("importBindPath", new LuaCSFunction(get_importBindPath), new LuaCSFunction(set_importBindPath));
		L.RegVar("uiResBindId", new LuaCSFunction(get_uiResBindId), new LuaCSFunction(set_uiResBindId));
		L.EndStaticLibs();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int sendMsg(IntPtr L) {
		try {
			// Requires exactly one argument, so StaticValue.sendMsg("a") passes and a call with
			// zero or two arguments is rejected.
			ToLua.CheckArgsCount(L, 1);
			string arg0 = ToLua.CheckString(L, 1);
			StaticValue.sendMsg(arg0);
			// Returning 0 tells Lua the call produced no values.
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int getAugmentationPath(IntPtr L) {
		try {
			ToLua.CheckArgsCount(L, 1);
			string arg0 = ToLua.CheckString(L, 1);
			string o = StaticValue.getAugmentationPath(arg0);
			LuaDLL.lua_pushstring(L, o);
			// Returning 1 tells Lua that the one string pushed above is the call's result.
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_isLock(IntPtr L) {
		LuaDLL.lua_pushboolean(L, StaticValue.isLock);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_trakingNumber(IntPtr L) {
		// The int goes to Lua as an integer; set_trakingNumber reads it back as a Lua number.
		LuaDLL.lua_pushinteger(L, StaticValue.trakingNumber);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_dataSetPath(IntPtr L) {
		// The list is pushed as a wrapped C# object, not as a Lua table, so Lua works with it
		// through its bound members.
		ToLua.PushObject(L, StaticValue.dataSetPath);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_packagePath(IntPtr L) {
		LuaDLL.lua_pushstring(L, StaticValue.packagePath);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_targets(IntPtr L) {
		ToLua.PushObject(L, StaticValue.targets);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_importBinId(IntPtr L) {
		// The ulong is pushed as a Lua number, and set_importBinId reads it back the same way.
		LuaDLL.lua_pushnumber(L, StaticValue.importBinId);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_importBindPath(IntPtr L) {
		LuaDLL.lua_pushstring(L, StaticValue.importBindPath);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_uiResBindId(IntPtr L) {
		LuaDLL.lua_pushnumber(L, StaticValue.uiResBindId);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_isLock(IntPtr L) {
		try {
			// Like every setter here, the new value is read from stack slot 2; slot 1 is never
			// read.
			bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
			StaticValue.isLock = arg0;
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_trakingNumber(IntPtr L) {
		try {
			// The cast drops any fraction, so assigning 2.9 from Lua stores 2.
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			StaticValue.trakingNumber = arg0;
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_dataSetPath(IntPtr L) {
		try {
			// CheckObject rejects an argument that is not a List<string> before anything is
			// assigned.
			System.Collections.Generic.List<string> arg0 = (System.Collections.Generic.List<string>)ToLua.CheckObject(L, 2, typeof(System.Collections.Generic.List<string>));
			StaticValue.dataSetPath = arg0;
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_packagePath(IntPtr L) {
		try {
			string arg0 = ToLua.CheckString(L, 2);
			StaticValue.packagePath = arg0;
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_targets(IntPtr L) {
		try {
			// Only a Dictionary<string,Target> passes this check; any other object leaves targets
			// unchanged.
			System.Collections.Generic.Dictionary<string,Target> arg0 = (System.Collections.Generic.Dictionary<string,Target>)ToLua.CheckObject(L, 2, typeof(System.Collections.Generic.Dictionary<string,Target>));
			StaticValue.targets = arg0;
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_importBinId(IntPtr L) {
		try {
			// As with the int setter, the fraction is dropped, so 7.5 stores 7.
			ulong arg0 = (ulong)LuaDLL.luaL_checknumber(L, 2);
			StaticValue.importBinId = arg0;
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_importBindPath(IntPtr L) {
		try {
			string arg0 = ToLua.CheckString(L, 2);
			StaticValue.importBindPath = arg0;
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_uiResBindId(IntPtr L) {
		try {
			// Same conversion as set_importBinId: the Lua number is cast to ulong before it is
			// stored.
			ulong arg0 = (ulong)LuaDLL.luaL_checknumber(L, 2);
			StaticValue.uiResBindId = arg0;
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
