/*
 * Builds C# source for wrapper classes by reflection. Start passes a one-type list to
 * wariteTypeMethodToFile, which calls writeAllMethods per type to append a "Bind" class deriving
 * from BindClass<T>. Each public method and property in that class forwards to _this. It then
 * appends one RegFunc registration line per type and writes all the text to a file. typeName
 * formats the type names, recursing into generic arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using ElnoTor.Action;
using ElnoTor.Attribute;
using ElnoTor.Core;
using LitJson;
using UnityEngine;

namespace ElnoTor.zpTest
{
    public class TestScript : MonoBehaviour
    {
        [SArActionPamramDraw(true, true)]
        public SArActionPamram[] pams;

        /// <summary>
        /// The index goes unchanged to SArFramework.Instance.LoadPrefab.
        /// </summary>
        public void SwapSyroRenApp(int index)
        {
            SArFramework.Instance.LoadPrefab(index);           
        }

        private Rect testRect;
        public void Start()
        {
           List<Type> canSelects =new List<Type>();
            canSelects.Add(typeof(WWW));
            wariteTypeMethodToFile(canSelects);
            
        }
        /// <summary>
        /// Two passes, so every class body precedes the block of registration lines. For WWW the
        /// registration line reads "RegUseSelfDefineFunc.RegFunc(typeof(UnityEngine.WWW), new
        /// WWWBind());".
        /// </summary>
        private void wariteTypeMethodToFile(List<Type> canSelects)
        {
            var stb = new StringBuilder();
            foreach (Type t in canSelects)
            {
               writeAllMethods(t, stb);         
               SArLog.Log(t.FullName + "set over");
            }
            stb.AppendLine();
            stb.AppendLine();
            stb.AppendLine();
            foreach (Type t in canSelects)
            {
                stb.AppendFormat("RegUseSelfDefineFunc.RegFunc(typeof({0}), new {1}Bind());\n", t.FullName, t.Name);
            }
            // WriteAllText replaces any earlier content of the file.
            System.IO.File.WriteAllText("D:\\debug.txt", stb.ToString());
            SArLog.Log("run over...");
        }
        private void writeAllMethods(Type type, StringBuilder stb)
        {
            // Inherited public instance methods, such as ToString from object, are included and
            // emitted as well.
            MethodInfo[] metofInfos = type.GetMethods(BindingFlags.Public | BindingFlags.Instance);


            stb.Append(" public class ");
            stb.Append(type.Name + "Bind: BindClass<");
            stb.Append(type.FullName);
            stb.AppendLine("> {");
            foreach (MethodInfo mi in metofInfos)
            {
                if (mi.GetCustomAttributes(typeof(ObsoleteAttribute), false).Any()) continue; //后续代码不执行  
                // IndexOf matches anywhere in the name, so any method whose name contains "get_"
                // or "set_" is skipped, not just accessors.
                if (mi.Name.IndexOf("get_") >= 0) continue; //后续代码不执行  
                if (mi.Name.IndexOf("set_") >= 0) continue; //后续代码不执行  

                var t = mi.ReturnType;
                string funcName = mi.Name;
                // Generic argument names are appended to the call name, so GetComponent<T> is
                // emitted as "GetComponent<T>".
                if (mi.IsGenericMethod)
                {
                    Type[] genens = mi.GetGenericArguments();
                    funcName = funcName + "<" + string.Join(",", genens.Select(o => o.Name).ToArray()) + ">";
                }

               
                // 参数列表【摘要】  



                ParameterInfo[] parameters = mi.GetParameters();

              

               

                // Declaration text is built as "type name". A generic parameter type uses its
                // definition name without the backtick arity, plus short argument names. For
                // example, List`1 of String gives "System.Collections.Generic.List<String> items".
                string[] paramlist = parameters.Select(o =>
                {

                    string s;

                    if (o.ParameterType.IsGenericType)
                    {
                        s = o.ParameterType.GetGenericTypeDefinition().FullName;
                        s = s.Substring(0, s.IndexOf("`"));
                        s = s + "<" + string.Join(",", o.ParameterType.GetGenericArguments().Select(oo => oo.Name).ToArray()) + ">";
                        s = s + " " + o.Name;
                     
                    }
                    else
                    {
                        s = typeName(o.ParameterType) + " " + o.Name;
                    }

                    // A by-ref type's name ends in '&', as in "System.Int32&". Removing it leaves
                    // "System.Int32 x", ready for the keyword prefix.
                    s = s.Replace("&", string.Empty);
                    // A by-ref parameter is written as ref unless it is flagged Out only, which
                    // gives out.
                    if (o.ParameterType.IsByRef && (!o.IsOut || o.IsIn))
                    {
                        s = "ref " + s;
                    }
                    else if (o.IsOut)
                    {
                        s = "out " + s;
                    }
                    return s;
                }).ToArray();
                // The call-site argument list uses the same ref/out keywords, so the forwarded
                // call matches the declaration.
                string[] paramlist2 = parameters.Select(o =>
                {

                    string s = o.Name;


                    if (o.ParameterType.IsByRef && (!o.IsOut || o.IsIn))
                    {
                        s = "ref " + s;
                    }
                    else if (o.IsOut)
                    {
                        s = "out " + s;
                    }
                    return s;
                }).ToArray();
                string parameter = paramlist.Length == 0 ? string.Empty : string.Join(",", paramlist);

                string parameter2 = paramlist2.Length == 0 ? string.Empty : string.Join(",", paramlist2);

                


                //组合方法定义  
                string function = $"{(t == typeof(void) ? "void" : typeName(t))} {funcName}({parameter})";
                //组合方法实现  


                string function2 = string.Format("{0} _this.{1}({2});", 
                    t == typeof(void) ? string.Empty : "return",
                    funcName,
                    parameter2);
               

                // Doubled braces in the interpolation are literal, giving "...Foo(System.String
                // a){return _this.Foo(a);}".
                string methodInfo = $"{function}{{{function2}}}";
                stb.Append("public ");
                stb.AppendLine(methodInfo);
            }
            //遍历属性及属性名
            PropertyInfo[] rperties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo mi in rperties)
            {
                if (mi.GetCustomAttributes(typeof(ObsoleteAttribute), false).Any()) continue; //后续代码不执行  

                string name = mi.Name;
                // Indexer properties are skipped, since they cannot be forwarded as plain
                // properties.
                if (mi.GetIndexParameters().Length > 0) continue;
                // An accessor is emitted only where the property has it. A read-only string text
                // gives "public System.String text{get {return _this.text;}}".
                name = "public " + typeName(mi.PropertyType) + " " + name + "{";
                if (mi.CanRead)
                {
                    name = name + "get {return _this." + mi.Name + ";}";
                }
                if (mi.CanWrite)
                {
                    name = name + "set {_this." + mi.Name + " = value;}";
                }
                name += "}";
                stb.AppendLine(name);
            }
            // Closes the class opened with "> {" above.
            stb.AppendLine("}");
        }
        

        /// <summary>
        /// Generic parameters have no FullName, so T falls back to "T". Generic types recurse, so
        /// Dictionary&lt;string,List&lt;int&gt;&gt; becomes
        /// "System.Collections.Generic.Dictionary&lt;System.String,System.Collections.Generic.List&lt;System.Int32&gt;&gt;".
        /// </summary>
        private static string typeName(Type t)
        {
            if (t.IsGenericParameter || !t.IsGenericType) return t.FullName ?? t.Name;
            string n = t.GetGenericTypeDefinition().FullName;
            n = n.Substring(0, n.IndexOf("`"));
            return n + "<" + string.Join(",", t.GetGenericArguments().Select(a => typeName(a)).ToArray()) + ">";
        }

        public void OnDrawGizmos()
        {
        }

        [ExecuteInEditMode]
        public void OnGUI()
        {
            GUI.Box(testRect, "aaa");
            }
    }
}
