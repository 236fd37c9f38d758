/*
 * On its first collision, gives the Rigidbody one random impulse and then removes this script, so
 * later collisions add nothing.
 */
using UnityEngine;

public class DebrisCollisionScript : MonoBehaviour
{
	void Start ()
	{
		
	}

	void OnCollisionEnter(Collision col)
	{
		// Random.value > 0.7 picks the strong sideways kick about 30% of the time. The int Range
		// calls exclude their max, so there x is -12 to -3 and z is -3 to 4; the other branch
		// gives x -1 to 1, z -1 or 0 and a larger upward y.
		if (Random.value > 0.7) {
			GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-12, -2),Random.Range(1.0f, 2.0f),Random.Range(-3, 5)),ForceMode.Impulse);
		} else {
			GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-1, 2),Random.Range(2.0f, 4.0f),Random.Range(-1, 1)),ForceMode.Impulse);
		}
		Destroy(this);
	}
	
	void Update ()
	{
		
	}
}
