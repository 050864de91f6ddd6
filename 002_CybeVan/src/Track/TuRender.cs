/*
 * Holds the render objects that receive the captured camera texture.
 */
using UnityEngine;

namespace CybeVan.Track
{
	public class TuRender : MonoBehaviour {

		public GameObject[] mRenders = null;

	}
}
