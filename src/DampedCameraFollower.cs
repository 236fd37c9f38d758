using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes its transform trail a target's position and rotation with damping (in real time), so a
/// camera hung on it smooths out the player's jolts. SnapInstant puts every follower onto its
/// target at once, for moves that must not be smoothed, like a hotswitch into another body.
/// </summary>
public class DampedCameraFollower : MonoBehaviour
{
    private static readonly List<DampedCameraFollower> followers = new List<DampedCameraFollower>();

    public Transform target;

    public float positionDamping = 20f;

    public float rotationDamping = 20f;

    public static void SnapInstant()
    {
        for (int i = 0; i < followers.Count; i++)
        {
            followers[i].Snap();
        }
    }

    private void OnEnable()
    {
        followers.Add(this);
        Snap();
    }

    private void OnDisable()
    {
        followers.Remove(this);
    }

    private void LateUpdate()
    {
        if (target == null)
        {
            return;
        }
        float dt = Time.unscaledDeltaTime;
        transform.position = Vector3.Lerp(transform.position, target.position, Mathf.Clamp01(positionDamping * dt));
        transform.rotation = Quaternion.Lerp(transform.rotation, target.rotation, Mathf.Clamp01(rotationDamping * dt));
    }

    private void Snap()
    {
        if (target == null)
        {
            return;
        }
        transform.position = target.position;
        transform.rotation = target.rotation;
    }
}
