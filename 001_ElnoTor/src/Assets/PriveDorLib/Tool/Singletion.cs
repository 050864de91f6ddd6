/*
 * Gives each subclass T one shared component: Instance caches the first one found in the scene, or
 * creates one on a new GameObject named after T. Awake registers the first instance, and OnDestroy
 * and OnApplicationQuit destroy its GameObject and clear the cache.
 */
using UnityEngine;
namespace Assets.PriveDorLib.Tool
{
	public class Singletion<T>:MonoBehaviour where T:Singletion<T>
	{
		protected static T component;
		protected virtual void init()
		{
		}
		public static T Instance
		{
			get 
			{
				if (component == null) {
					component = FindObjectOfType<T>();
					Debug.Log("Find type... result is "+component==null);
					if (component == null) {
						// init runs only for instances created here, not for one found in the
						// scene.
						component = new GameObject(typeof(T).Name).AddComponent<T>();
						component.init();
					}
				}
				
				
				return component;
			}
			
		}
		protected virtual void Awake()
		{
			if (component == null) {
				component=this as T;
			}
		}
		protected virtual void OnDestroy()
		{
			if (component != null) {
				GameObject.Destroy(component.gameObject);
				component = null;
			}
			Debug.Log ("destory...............");
		}
		protected virtual void OnApplicationQuit()
		{
			if (component != null) {
				GameObject.Destroy(component.gameObject);
				component = null;
			}
			Debug.Log ("on quit......,.");
		}
	}
	
}
