/*
 * Component whose Start and Update methods do nothing.
 */
using UnityEngine;

public class LeftHandVR : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
