using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hand's punch; VrHandController disables it while the hand is overused. While enabled, a hand that moves into a
/// living enemy's body part faster than minPunchVelocity takes it down as the bare hand's attack does (a stun, or a kill
/// once its stun hitpoints are spent), pushed along the hand's velocity, and buzzes with the "Punch" preset. A part is
/// struck once each time the hand enters it.
/// </summary>
public class VRPunch : MonoBehaviour
{
    public float minPunchVelocity = 2.5f;
    public float radius = 0.05f;

    private HashSet<BriraroAiBodyPart> touching = new HashSet<BriraroAiBodyPart>();

    private void Update()
    {
        VrHandController hand = GetComponent<VrHandController>();
        Vector3 velocity = hand.CurrentController.physics.velocity;
        var touched = new HashSet<BriraroAiBodyPart>();
        foreach (Collider collider in Physics.OverlapSphere(transform.position, radius, 1 << LayerMask.NameToLayer("Enemies")))
        {
            BriraroAiBodyPart part = collider.GetComponent<BriraroAiBodyPart>();
            if (part == null || !touched.Add(part) || touching.Contains(part) || velocity.magnitude < minPunchVelocity || part.GetBody().controller.IsDead)
            {
                continue;
            }
            part.TakeDownAttackReaction(velocity);
            VrHapticSystem.SetVibration(hand.Controller, "Punch", 1f);
        }
        touching = touched;
    }
}
