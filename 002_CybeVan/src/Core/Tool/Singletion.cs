/*
 * The first read of Instance creates T with its parameterless constructor and runs Init before
 * returning it; every later read returns that same object.
 */
using UnityEngine;

namespace CybeVan.Core.Tool
{
    /// <summary>
    /// 单例模版类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Singletion<T> where T : Singletion<T>, new()
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new T();
                    instance.Init();
                }
                return instance;
            }
        }

        protected virtual void Init() { }

    }


}
