/*
 * Generic MonoBehaviour singleton: Instance returns the cached component, else one found in the
 * scene, else a new GameObject named after the type with T added and Init called. Awake registers
 * the first instance, and OnDestroy and OnApplicationQuit call Quit and clear the field.
 */
using UnityEngine;

namespace CybeVan.Core.Tool {
    /// <summary>
    /// 单例Unity3d单例类
    /// </summary>
    public class SingletionUnity3d<T> : ARMonoBehaviour where T : SingletionUnity3d<T> {
        protected static T instance;

        /// <summary>
        /// 单例对象.
        /// </summary>
        public static T Instance {
            get {
                if (instance == null) {
                    // Init runs only for a newly created component, never for one found here.
                    instance = FindObjectOfType<T>();
                    if (instance == null) {
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                        instance.Init();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// 初始化对象
        /// </summary>
        protected virtual void Init() {
        }

        /// <summary>
        /// 关闭对象
        /// </summary>
        protected virtual void Quit() {
        }

        protected virtual void Awake() {
            // A second component's Awake leaves instance pointing at the first.
            if (instance == null)
                instance = this as T;

        }

        protected virtual void OnDestroy() {
            if (instance != null && instance == this) {
                instance.Quit();
                instance = null;
            }
        }

        protected virtual void OnApplicationQuit() {
            if (instance != null) {
                instance.Quit();
                Destroy(instance.gameObject);
                instance = null;
            }
        }
    }
}
