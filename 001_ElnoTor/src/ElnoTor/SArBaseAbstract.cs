using UnityEngine;

namespace ElnoTor
{
	/// <summary>
	/// syroren node base ,anyone node can dericv this then have some laod method 
	/// </summary>
	public class SArBaseAbstract : MonoBehaviour
	{
		
		
		/// <summary>
		/// Empty virtual hooks so subclasses can override Unity messages and call base
		/// consistently.
		/// </summary>
		protected virtual void OnDestroy()
		{
			
		}
		protected virtual void OnDisable()
		{
			
		}
		protected virtual void OnEnable()
		{
			
		}

		protected virtual void Start()
		{
			
		}

		protected virtual void Awake()
		{
			
		}
	}
}
