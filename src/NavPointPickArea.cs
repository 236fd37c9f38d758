/*
 * Picks a random point inside an ellipsoid of the given Size around the object, snaps it to the
 * nearest NavMesh point within Margin, and draws Size as a yellow gizmo box.
 */
using System;
using UnityEngine;

public class NavPointPickArea : MonoBehaviour
{
	public Vector3 Size = Vector3.one;

	public float Margin = 1f;

	public Vector3 GetRandomPoint()
	{
		var point = UnityEngine.Random.insideUnitSphere;

		// insideUnitSphere spans -1 to 1, so halving Size scales it to the box extents; e.g.
		// Size.x 4 keeps x within 2 of the centre.
		point.x = point.x * Size.x * 0.5f + transform.position.x;
		point.y = point.y * Size.y * 0.5f + transform.position.y;
		point.z = point.z * Size.z * 0.5f + transform.position.z;

		UnityEngine.AI.NavMeshHit hit;
		UnityEngine.AI.NavMesh.SamplePosition(point, out hit, Margin, UnityEngine.AI.NavMesh.AllAreas);

		point = hit.position;

		return point;
	}

	public void OnDrawGizmos()
	{
		Gizmos.color = new Color(0.75f, 0.75f, 0f);
		Gizmos.DrawWireCube(this.transform.position, Size);
	}
}
