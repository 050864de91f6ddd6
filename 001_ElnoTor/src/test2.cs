/*
 * Uses reflection to list types and delegate signatures from several Unity, Vuforia and project
 * assemblies and turns them into lines of C# registration code. Create walks six assemblies with
 * getAllLuaBindType, which keeps public, non-generic, non-interface, non-delegate types together
 * with the qualifying parameter and return types of their non-generic methods. It then writes one
 * _GT(typeof(...)) line per type through getLuaBindType. getAllDelegateType gathers delegate
 * types, and createBindstr turns one of them into a RegBind line. procTypeName gives every name
 * its dotted form, and Start only hooks a logging handler to the shared collision event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.script.ScEngine.lshaprp;
using CLRSharp;
using CybeVan.Track;
using UnityEngine;

using UnityEngine.UI;
using Vuforia;

public class test2: MonoBehaviour
{
    void Start()
    {
	    ColiderTriger.OnCollisionEnterEvent += ColiderTrigerOnOnCollisionEnterEvent;
    }

    private void ColiderTrigerOnOnCollisionEnterEvent(GameObject gameObject, GameObject o)
    {
		Debug.Log("sdfasf");
    }

    void Create()
   {
		var t1 = typeof(GameObject).Assembly;
		var t2 = typeof(ARStart).Assembly;
		var t3 =typeof (CameraDevice).Assembly;
	    var t4 = typeof (FingerGestures).Assembly;
	    var t5 = typeof (ARHandle).Assembly;
	    var t6 = typeof (UnityEngine.UI.Image).Assembly;

	    FingerGestures.OnDragBegin += FingerGesturesOnOnDragBegin;

		List<System.Type> types = new List<Type>();
		List<System.Type> typesr = new List<Type>();
	    getAllLuaBindType(t1, typesr);
	    getAllLuaBindType(t2, typesr);
	    getAllLuaBindType(t3, typesr);
	    getAllLuaBindType(t4, typesr);
	    getAllLuaBindType(t5, typesr);
	    getAllLuaBindType(t6, typesr);
		// Each type is written as its _GT line followed by a comma.
		using (var fs = File.OpenWrite("f:\\lua.txt"))
		{
			using (var sw = new StreamWriter(fs))
			{
				foreach (var type in typesr)
				{
					var st = getLuaBindType(type);
					Debug.Log(st+"type is general"+type.IsGenericType);
					sw.WriteLine(st + ",");
				}
			}

		}


   }

    /// <summary>
    /// Picks the line by the Invoke signature: void with no parameters uses bindstr, void with
    /// parameters uses bindstr2, a return value with no parameters uses bindstr4, and one with
    /// parameters uses bindstr3, which lists the return type first. For testsss(int a, int b),
    /// test2+testsss becomes test2.testsss, which has no backtick, and the result is
    /// RegBind(typeof(test2.testsss), new Delegate_BindTool&lt;System.Int32,System.Int32&gt;());.
    /// </summary>
    string createBindstr(Type deletype)
    {
	    var invokeFUnc = deletype.GetMethod("Invoke");
	    string bindstr = "CLRSharp.Delegate_Binder.RegBind(typeof({0}), new Delegate_BindTool());";
		string bindstr2 = "CLRSharp.Delegate_Binder.RegBind(typeof({0}), new Delegate_BindTool<{1}>());";
		string bindstr3 = "CLRSharp.Delegate_Binder.RegBind(typeof({0}),new Delegate_BindTool_Ret<{2},{1}>());";
	    string bindstr4 = "CLRSharp.Delegate_Binder.RegBind(typeof({0}),new Delegate_BindTool_Ret<{1}>());";
		if (invokeFUnc.ReturnType == typeof (void))
	    {
			var ppars = invokeFUnc.GetParameters();
		    var name = procTypeName(deletype);
		    var federateTypeName = string.Empty;
			if(ppars!=null && ppars.Length>=1)
		    federateTypeName = string.Join(",", (from o in ppars select procTypeName(o.ParameterType)).ToArray());
			// A generic delegate's name is cut at its arity backtick and rebuilt with the
			// parameter list, so Action`1 over int becomes System.Action<System.Int32>.
			var tp = name.IndexOf("`");
			if (tp > 0)
			{
				name = name.Substring(0, tp);
				name = string.Format("{0}<{1}>", name, federateTypeName);
			}
			   
			if (ppars!=null && ppars.Length == 0)
		    {
				return string.Format(bindstr, name);
		    }
			else
			{
				return string.Format(bindstr2, name, federateTypeName);
			}
	    }
	    var pars = invokeFUnc.GetParameters();
	    var name2 = procTypeName(deletype);
		var federateTypeName2 = string.Empty;
	    var returntype = procTypeName(invokeFUnc.ReturnType);
		var tp2 = name2.IndexOf("`");
		if(tp2>0)
			name2=name2.Substring(0,tp2);
		if (pars.Length >= 1)
			federateTypeName2 = string.Join(",", (from o in pars select procTypeName(o.ParameterType)).ToArray());
		// Here the type arguments are rebuilt as the parameters followed by the return type, so
		// Func`2 over int and string gives System.Func<System.Int32,System.String>, and bindstr3
		// yields Delegate_BindTool_Ret<System.String,System.Int32>.
		if (tp2 >= 0)
		{
			if (pars.Length >= 1)
			{
				name2 = string.Format("{0}<{1},{2}>", name2, federateTypeName2, returntype);
			}
			else
			{
				name2 = string.Format("{0}<{1}>", name2, returntype);
			}
		}

	    
		if (pars.Length == 0)
	    {
		    return string.Format(bindstr4, name2,returntype);
			
	    }
		else
		{
			return string.Format(bindstr3, name2, federateTypeName2, returntype);
		}


    }

    string procTypeName(Type type)
    {
	    // FullName can be null, for example on a generic parameter, so Name is used instead; the +
	    // that separates nested types becomes a dot, turning test2+testsss into test2.testsss.
	    var name = type.FullName == null ? type.Name : type.FullName;
	    name = name.Replace("+", ".");
	    return name;
    }
    string getLuaBindType(System.Type t)
    {
    
      
        var name = procTypeName(t);
        // Everything from the first [ on is dropped, so System.Int32[] gives
        // _GT(typeof(System.Int32)); a [ at index 0 is kept.
        int co = name.IndexOf("[");
        if (co > 0)
        {
            name = name.Substring(0, co);
        }
        return string.Format("_GT(typeof({0}))", name);

    }
	/// <summary>
	/// 判断类型能否导出
	/// </summary>
    public void getAllLuaBindType(Assembly assembly, List<Type> result)
    {
        // A type is kept only if it passes every filter and is not already listed; after that, the
        // parameter and return types of its public methods go through the same filters.
        foreach (var type in assembly.GetExportedTypes())
        {
            if (!type.IsPublic)
                continue;
            var st = procTypeName(type);
            if (st.IndexOf('<') >= 0)
                continue;
            if (st.IndexOf('`') >= 0)
                continue;
            if (type.IsInterface)
                continue;
            if (type.IsGenericType)
                continue;
            if (type.IsSubclassOf(typeof (Delegate)))
                continue;
            if (type.IsGenericTypeDefinition)
                continue;
            if (type.IsGenericParameter)
                continue;
            if (result.Contains(type))
                continue;

            if (!result.Contains(type))
            {
                result.Add(type);
            }

			var mps = type.GetMethods();
            foreach (var mp in mps)
            {
				// Generic methods are skipped whole, parameters and return type alike.
				if(mp.IsGenericMethod)
					continue;
				var pars = mp.GetParameters();
                foreach (var par in pars)
                {
					// A rejected parameter type skips only that parameter; the method's other
					// parameters are still checked.
					st = procTypeName(par.ParameterType);
					if(!par.ParameterType.IsPublic)
						continue;
					if (st.IndexOf('<') >= 0)
						continue;
					if (st.IndexOf('`') >= 0)
						continue;
					if (par.ParameterType.IsInterface)
						continue;
					if (par.ParameterType.IsGenericType)
						continue;
					if (par.ParameterType.IsSubclassOf(typeof(Delegate)))
						continue;
					if (par.ParameterType.IsGenericTypeDefinition)
						continue;
					if (par.ParameterType.IsGenericParameter)
						continue;
					if (result.Contains(par.ParameterType))
                        continue;
                    if (!result.Contains(par.ParameterType))
                    {
                        result.Add(par.ParameterType);
                    }
                }
                var rt = mp.ReturnType;
				st = procTypeName(rt);
				if (st.IndexOf('<') >= 0)
					continue;
				if (st.IndexOf('`') >= 0)
					continue;
				if (rt.IsInterface)
					continue;
				if (rt.IsGenericType)
					continue;
				if (rt.IsSubclassOf(typeof(Delegate)))
					continue;
				if (rt.IsGenericTypeDefinition)
					continue;
				if (rt.IsGenericParameter)
					continue;
                
                if (result.Contains(rt))
                    continue;
				if (rt.IsSubclassOf(typeof(Delegate)))
					continue;
                if (!result.Contains(rt))
                {
                    result.Add(rt);
                }
            }

        }
    }


    List<Type> getAllDelegateType( Assembly assembly, List<Type> result)
    {
	    // GetTypes includes non-public types, unlike the GetExportedTypes used in
	    // getAllLuaBindType, so non-public delegate types are collected too.
	    var typs = assembly.GetTypes();
	    foreach (var type in from t in typs where t.IsSubclassOf(typeof (Delegate)) select t)
	    {
		    if (result.Contains(type))
		    {
			    continue;
			}
			else
		    {
			    result.Add(type);
		    }
	    }
		// Delegate types used as method parameters are added as well, each only once.
		foreach (var type in typs)
        {
            var mps = type.GetMethods();
            foreach (var mp in mps)
            {
                var pars = mp.GetParameters();
                foreach (var par in pars)
                {
                    if (par.ParameterType.IsSubclassOf(typeof(Delegate)))
                    {
                        if (!result.Contains(par.ParameterType))
                        {
                            result.Add(par.ParameterType);
                        }
                    }


                }
                var rt = mp.ReflectedType;
                if (rt.IsSubclassOf(typeof(Delegate)))
                {
                    if (!result.Contains(rt))
                    {
                        result.Add(rt);
                    }
                }
            }
        }
        return result;
    }

    void FingerGesturesOnOnDragBegin(Vector2 fingerPos, Vector2 startPos)
    {
    }

    /// <summary>
    /// Fits bindstr2: a void delegate with two int parameters.
    /// </summary>
    public delegate void testsss(int a, int b);

    void Update()
    {
	    
    }
}
