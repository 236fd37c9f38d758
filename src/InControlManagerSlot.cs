/*
 * Holds a prefab reference in a singleton component whose Init does nothing.
 */
using UnityEngine;

public class InControlManagerSlot : MonoBehaviourSingleton<InControlManagerSlot>
{
	public GameObject InControlManagerPrefab;

	public override void Init()
	{
	}
}
