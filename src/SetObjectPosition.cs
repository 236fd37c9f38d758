/*
 * Moves the object to FinalObjectPosition in world space on Start. Apply can be called again to
 * reapply it.
 */
using UnityEngine;

public class SetObjectPosition : MonoBehaviour
{
	public Vector3 FinalObjectPosition;
	
	private void Start() { Apply(); }
	private void Update() { }
	
	public void Apply()
	{
		transform.position = FinalObjectPosition;
	}
}
