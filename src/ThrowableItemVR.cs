using UnityEngine;

/// <summary>
/// Throw settings of an item held in a VR hand: with DisableRigidbody the item's body stays
/// kinematic when the hand lets it go.
/// </summary>
public class ThrowableItemVR : MonoBehaviour
{
    public bool DisableRigidbody;
}
