/*
 * Sets the global QualitySettings.shadowDistance to newShadowDistance once, in Start.
 */
using UnityEngine;

public class OverrideShadowDistance : MonoBehaviour
{
	public float newShadowDistance;
	
	void Start ()
	{
		QualitySettings.shadowDistance = newShadowDistance;
	}

	
	void Update ()
	{
		
	}
}
