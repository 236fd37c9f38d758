/*
 * Rotates the transform by Amount degrees per second, using smoothed frame time.
 */
using UnityEngine;

public class RotateTransformBehaviour : MonoBehaviour
{
	public Vector3 Amount = Vector3.up;

	private void Update()
	{
		base.transform.Rotate(Amount * Time.smoothDeltaTime);
	}
}
