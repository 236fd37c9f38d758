using UnityEngine;

/// <summary>
/// An object that can be cut apart: ShatterPlanar replaces it with its shattered version and pushes
/// the pieces away from the cutting plane, each to its own side.
/// </summary>
public class Shatterable : MonoBehaviour
{
    public GameObject ShatteredPrefab;

    public float SeparationSpeed = 1f;

    private bool shattered;

    public void ShatterPlanar(Plane plane)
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
                piece.velocity = inheritedVelocity + plane.normal * (side >= 0f ? SeparationSpeed : -SeparationSpeed);
            }
        }

        Destroy(gameObject);
    }
}
