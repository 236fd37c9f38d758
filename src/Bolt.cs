using UnityEngine;

/// <summary>
/// A crossbow bolt. It reports its flight velocity and sticks in the body part it hits: it stops,
/// stops colliding and is carried along by that part.
/// </summary>
public class Bolt : MonoBehaviour
{
    private Rigidbody body;

    private void Awake()
    {
        body = GetComponent<Rigidbody>();
    }

    public Vector3 GetVelocity()
    {
        return body != null ? body.velocity : Vector3.zero;
    }

    public void AttachKatanaToBodyPart(GameObject bodyPart)
    {
        if (body != null)
        {
            body.velocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
            body.isKinematic = true;
        }

        foreach (Collider boltCollider in GetComponents<Collider>())
        {
            boltCollider.enabled = false;
        }

        transform.SetParent(bodyPart.transform, true);
    }
}
