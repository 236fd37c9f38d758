/*
 * Holds a serialized AnimationCurve and a shake time, and on each trigger entry compares the other
 * collider's layer with the Debris layer.
 */
using UnityEngine;

[AddComponentMenu("SUPERHOT/Player/Player Debris Reaction")]
[RequireComponent(typeof(CapsuleCollider))]
public class PlayerDebrisReaction : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve curve;
    private float lastShakeGlowTime;

    void Start()
    {
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.layer == LayerMask.NameToLayer("Debris"))
        {
        }
    }
}
