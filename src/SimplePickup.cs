using UnityEngine;

/// <summary>
/// A plain object the hands can hold (not a weapon). A PhysicPickup handles its own release: it
/// leaves the hand, flies on with the hand's velocity, and the hand model shows again.
/// </summary>
public class SimplePickup : Pickup
{
    public bool PhysicPickup;

    private TouchController holder;

    public void Pickup(TouchController controller)
    {
        IsPickedUp = true;
        holder = controller;
    }

    public void Throw()
    {
        IsPickedUp = false;
        TouchController releasingHand = holder;
        holder = null;
        if (!PhysicPickup)
        {
            return;
        }

        transform.SetParent(Folders.Pickups, true);
        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null)
        {
            body.isKinematic = false;
            if (releasingHand != null && releasingHand.physics != null)
            {
                body.velocity = releasingHand.physics.velocity;
                body.angularVelocity = releasingHand.physics.angularVelocity;
            }
        }
        if (releasingHand != null)
        {
            releasingHand.SetHandVisibility(true);
        }
    }
}
