/*
 * When this component is disabled, turns off isKinematic on fallingObject's Rigidbody so physics
 * can move it; a null fallingObject is skipped.
 */
using UnityEngine;

public class CeilingBrake : MonoBehaviour
{
	public GameObject fallingObject;

	void Start ()
	{
		
	}
	
	
	void Update ()
	{
		
	}

	void OnDisable()
	{
		if (fallingObject != null) 
		{
			fallingObject.GetComponent<Rigidbody> ().isKinematic = false;
		}

	}
}
