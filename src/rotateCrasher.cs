/*
 * Spins the object about its own up axis through its position at 90 × rotationSpeed degrees per
 * second of scaled time; a speed of 2 gives 180° per second.
 */
using UnityEngine;

public class rotateCrasher : MonoBehaviour
{
	public float rotationSpeed;


	void Start ()
	{
	}


	void Update ()
	{
		transform.RotateAround (transform.position, transform.up, Time.deltaTime * 90f * rotationSpeed);
	}
}
