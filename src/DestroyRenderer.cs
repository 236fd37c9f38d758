/*
 * Removes this GameObject's Renderer at startup, leaving the object itself.
 */
using UnityEngine;

public class DestroyRenderer : MonoBehaviour {

	void Start ()
    {
        Destroy(GetComponent<Renderer>());
	}
}
