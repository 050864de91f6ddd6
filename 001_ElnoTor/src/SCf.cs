/*
 * Static Guo flag and Step counter shared by the tracking handlers.
 */
using UnityEngine;

public class SCf : MonoBehaviour {
    public static bool Guo;
    public static int Step = 0;

	void Start () {
	
	}
	
	void Update () {
	
	}
}
