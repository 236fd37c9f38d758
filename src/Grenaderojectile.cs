using UnityEngine;

/// <summary>
/// This component has no behaviour yet.
/// </summary>
public class Grenaderojectile : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
