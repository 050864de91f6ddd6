/*
 * Exposes ModelShow's static loaders and its loadSceneId field to Lua. Register puts each callback
 * in the "ModelShow" table. Each loader wrapper takes a result message and a GameObject, calls the
 * C# method and returns the enumerator to Lua as its only result. Any exception becomes a Lua
 * error.
 */
using System;
using LuaInterface;


/// <summary>
/// Binds the static members of CybeVan.BinNew.ModelShow into Lua under the global table
/// "ModelShow", so scripts call ModelShow.LoadModel(msg, go).
/// </summary>
public class CybeVan_BinNew_ModelShowWrap
{
	public static void Register(LuaState L)
	{
		// Every entry registered between BeginStaticLibs and EndStaticLibs goes into the same
		// table, so this pair must bracket all the RegFunction and RegVar calls.
		L.BeginStaticLibs("ModelShow");
		L.RegFunction("DefaultLoadModelInCaches", DefaultLoadModelInCaches);
		L.RegFunction("NotTrackImageTargetLoadModel", NotTrackImageTargetLoadModel);
		L.RegFunction("LoadModel", LoadModel);
		L.RegVar("loadSceneId", get_loadSceneId, set_loadSceneId);
		L.EndStaticLibs();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int DefaultLoadModelInCaches(IntPtr L)
	{
		try
		{
			// Exactly two arguments are accepted. Argument 1 must be a ResultMessage and argument
			// 2 a GameObject; otherwise the check throws and the catch turns it into a Lua error.
			ToLua.CheckArgsCount(L, 2);
			CybeVan.BinNew.BinNodeManager.ResultMessage arg0 = (CybeVan.BinNew.BinNodeManager.ResultMessage)ToLua.CheckObject(L, 1, typeof(CybeVan.BinNew.BinNodeManager.ResultMessage));
			UnityEngine.GameObject arg1 = (UnityEngine.GameObject)ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			System.Collections.IEnumerator o = CybeVan.BinNew.ModelShow.DefaultLoadModelInCaches(arg0, arg1);
			ToLua.Push(L, o);
			// Tells Lua how many values were pushed, here the single enumerator.
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int NotTrackImageTargetLoadModel(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			CybeVan.BinNew.BinNodeManager.ResultMessage arg0 = (CybeVan.BinNew.BinNodeManager.ResultMessage)ToLua.CheckObject(L, 1, typeof(CybeVan.BinNew.BinNodeManager.ResultMessage));
			UnityEngine.GameObject arg1 = (UnityEngine.GameObject)ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			System.Collections.IEnumerator o = CybeVan.BinNew.ModelShow.NotTrackImageTargetLoadModel(arg0, arg1);
			ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LoadModel(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			CybeVan.BinNew.BinNodeManager.ResultMessage arg0 = (CybeVan.BinNew.BinNodeManager.ResultMessage)ToLua.CheckObject(L, 1, typeof(CybeVan.BinNew.BinNodeManager.ResultMessage));
			UnityEngine.GameObject arg1 = (UnityEngine.GameObject)ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			System.Collections.IEnumerator o = CybeVan.BinNew.ModelShow.LoadModel(arg0, arg1);
			ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_loadSceneId(IntPtr L)
	{
		// The getter reads no arguments, so it needs no checks and has no try block.
		LuaDLL.lua_pushnumber(L, CybeVan.BinNew.ModelShow.loadSceneId);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_loadSceneId(IntPtr L)
	{
		try
		{
			// The assigned value is read from stack position 2. The cast from the Lua number drops
			// any fraction, so 3.7 stores 3.
			System.UInt64 arg0 = (System.UInt64)LuaDLL.luaL_checknumber(L, 2);
			CybeVan.BinNew.ModelShow.loadSceneId = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
