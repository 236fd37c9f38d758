using UnityEngine;

/// <summary>
/// An object that can be cut apart: ShatterPlanar replaces it with its shattered version and pushes
/// the pieces away from the cutting plane, each to its own side; ShatterNoForce lets the pieces
/// fall apart where they are.
/// </summary>
public class Shatterable : MonoBehaviour
{
    public GameObject ShatteredPrefab;

    public float SeparationSpeed = 1f;

    private bool shattered;

    public void ShatterPlanar(Plane plane)
    {
        Shatter(plane, SeparationSpeed);
    }

    public void ShatterNoForce()
    {
        Shatter(new Plane(Vector3.up, transform.position), 0f);
    }

    private void Shatter(Plane plane, float separationSpeed)
    {
        if (shattered)
        {
            return;
        }
        shattered = true;

        if (ShatteredPrefab != null)
        {
            GameObject pieces = Instantiate(ShatteredPrefab, transform.position, transform.rotation);
            pieces.transform.localScale = transform.lossyScale;
            Rigidbody ownBody = GetComponent<Rigidbody>();
            Vector3 inheritedVelocity = ownBody != null ? ownBody.velocity : Vector3.zero;
            foreach (Rigidbody piece in pieces.GetComponentsInChildren<Rigidbody>())
            {
                float side = Vector3.Dot(plane.normal, piece.position) + plane.distance;
                piece.velocity = inheritedVelocity + plane.normal * (side >= 0f ? separationSpeed : -separationSpeed);
            }
        }

        Destroy(gameObject);
    }
}
