/*
 * Looks up the name of the active quality level once in Start by indexing QualitySettings.names
 * with QualitySettings.GetQualityLevel().
 */
using UnityEngine;

public class DisableLightIfLowQuality : MonoBehaviour
{
	public DisableLightIfLowQuality()
	{
		
	}
	void Start ()
	{	

	string quality = QualitySettings.names.GetValue (QualitySettings.GetQualityLevel ()).ToString ();
		if(quality == "Low")
		{

		}

	}
	
	
	void Update ()
	{
		
	}
}
