/*
 * Assigns each material on this object's renderer the render queue at the same index, stopping at
 * the shorter array.
 */
using UnityEngine;
[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{	
	[SerializeField]	protected int[] m_queues = new int[]{3000};

	protected void Awake()
	{	var materials = GetComponent<Renderer>().materials;
		for (var i = 0; i < materials.Length && i < m_queues.Length; ++i)
			materials[i].renderQueue = m_queues[i];
	}
}
