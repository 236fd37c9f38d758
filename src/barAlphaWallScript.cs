/*
 * Every frame, sets the material's _Phase float from unscaled time, so it keeps moving while game
 * time is slowed; at 100 s it reaches 0.6.
 */
using UnityEngine;

public class barAlphaWallScript : MonoBehaviour
{
	void Start ()
	{
		
	}
	
	
	void Update ()
	{
		gameObject.GetComponent<Renderer>().material.SetFloat ("_Phase", 0.006f*Time.unscaledTime);
	}
}
