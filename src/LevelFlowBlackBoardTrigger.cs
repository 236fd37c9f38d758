/*
 * Sets a named Boolean on the Blackboard of the scene's LevelFlowControl, found in Start, when a
 * collider on a selected layer enters, then destroys this object.
 */
using NodeCanvas.Framework;
using UnityEngine;

public class LevelFlowBlackBoardTrigger : MonoBehaviour
{
	private LevelFlowControl flow;

	public LayerMask CollidableLayers;

	public string VariableName = string.Empty;

	public bool Value = true;

	private void Start()
	{
		flow = Object.FindObjectOfType<LevelFlowControl>();
	}

	private void Update()
	{
	}

	private void OnTriggerEnter(Collider col)
	{
		// The entering object's layer bit must be set in the mask; for example, layer 8 tests bit
		// value 256.
		if (((int)CollidableLayers & (1 << col.gameObject.layer)) != 0)
		{
			Blackboard blackboard = flow.GetComponent<Blackboard>();
			blackboard.SetValue(VariableName, Value);
			Object.Destroy(base.gameObject);
		}
	}
}
