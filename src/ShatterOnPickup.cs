/*
 * Shatters this object's GunPickup when an OnPickupMessage message arrives.
 */
using UnityEngine;

public class ShatterOnPickup : MonoBehaviour
{
    private void OnPickupMessage()
    {
        this.GetComponent<GunPickup>().Shatter(false);
    }
}
