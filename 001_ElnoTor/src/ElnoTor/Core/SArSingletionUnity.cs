using UnityEngine;

namespace ElnoTor.Core
{
    /// <summary>
    /// MonoBehaviour singleton: Instance is the object of T in the scene, or a new object made for
    /// it; pInit runs once for the object that becomes the instance.
    /// </summary>
    public class SArSingletionUnity<T> : MonoBehaviour where T : SArSingletionUnity<T>
    {
        static T instance;
        bool isInit;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                    instance.init();
                }
                return instance;
            }
        }

        void init()
        {
            if (!isInit)
            {
                isInit = true;
                pInit();
            }
        }

        /// <summary>
        /// Init hook of the object that becomes the instance.
        /// </summary>
        protected virtual void pInit()
        {
        }

        protected virtual void Awake()
        {
            if (instance == null)
            {
                instance = this as T;
                init();
            }
        }

        protected virtual void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
