using UnityEngine;

/// <summary>
/// Lets a dead enemy's limb break the glass it falls against: a pane hit faster than MinSpeed
/// breaks and its shards scatter along the limb's motion. It is added disabled and turned on when
/// the enemy dies.
/// </summary>
public class GlassBreaker : MonoBehaviour
{
    public float MinSpeed = 1f;

    private void OnCollisionEnter(Collision collision)
    {
        BreakGlass glass = collision.gameObject.GetComponent<BreakGlass>();
        if (glass == null)
        {
            return;
        }

        // relativeVelocity is the pane's motion relative to the limb, so the limb moves against it.
        Vector3 limbVelocity = -collision.relativeVelocity;
        if (limbVelocity.magnitude < MinSpeed)
        {
            return;
        }

        Vector3 point = collision.contacts.Length > 0 ? collision.contacts[0].point : transform.position;
        glass.Break();
        glass.InitRadialScattering(point, limbVelocity * 0.5f);
    }
}
