using UnityEngine;

/// <summary>
/// Holds no behaviour; it only marks an object in the scene.
/// </summary>
public class MonitorActivator : MonoBehaviour
{
	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
	}
}
