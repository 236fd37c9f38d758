using UnityEngine;

/// <summary>
/// Turns an enemy's head toward what its mind looks at (_lookAtTarget), or along the body with no
/// target. The look direction follows at the mind's LookSpeed and stays within MaxAngle of the
/// body's facing; the turn is laid over the animated head pose at Weight.
/// </summary>
public class BriraroAiLookAtController : MonoBehaviour
{
    public float MaxAngle = 70f;

    [Range(0f, 1f)]
    public float Weight = 1f;

    private BriraroAiAnimator owner;

    private Vector3 lookDirection;

    private bool hasLookDirection;

    private bool killed;

    private Quaternion animatedHeadRotation = Quaternion.identity;

    private Quaternion appliedHeadRotation = Quaternion.identity;

    private bool headTurned;

    private void Awake()
    {
        owner = GetComponentInParent<BriraroAiAnimator>();
    }

    public void UpdateIK()
    {
        if (killed || owner == null || owner.mind == null || owner.Head == null)
        {
            return;
        }

        Transform head = owner.Head;
        // The animator poses the head every frame; if nothing posed it since the last turn, the
        // turn starts again from the pose it was laid over.
        if (!headTurned || Quaternion.Angle(head.localRotation, appliedHeadRotation) > 0.01f)
        {
            animatedHeadRotation = head.localRotation;
        }

        Vector3 bodyForward = owner.mind.GetBodyRotation() * Vector3.forward;
        Vector3 desired = GetDesiredDirection(head, bodyForward);
        if (hasLookDirection)
        {
            lookDirection = Vector3.Lerp(lookDirection, desired, Mathf.Clamp01(owner.mind.LookSpeed * Time.deltaTime)).normalized;
        }
        else
        {
            lookDirection = desired;
            hasLookDirection = true;
        }

        Quaternion turn = Quaternion.Lerp(Quaternion.identity, Quaternion.FromToRotation(bodyForward, lookDirection), Weight);
        head.localRotation = animatedHeadRotation;
        head.rotation = turn * head.rotation;
        appliedHeadRotation = head.localRotation;
        headTurned = true;
    }

    /// <summary>
    /// The head looks at its target at once on the next update, without following at LookSpeed.
    /// </summary>
    public void ForceInstantLook()
    {
        if (owner == null || owner.mind == null || owner.Head == null)
        {
            hasLookDirection = false;
            return;
        }
        lookDirection = GetDesiredDirection(owner.Head, owner.mind.GetBodyRotation() * Vector3.forward);
        hasLookDirection = true;
    }

    public void OnKill()
    {
        killed = true;
    }

    private Vector3 GetDesiredDirection(Transform head, Vector3 bodyForward)
    {
        Transform target = owner.mind._lookAtTarget;
        if (target == null)
        {
            return bodyForward.normalized;
        }

        Vector3 direction = target.position - head.position;
        if (direction.sqrMagnitude <= 0f)
        {
            return bodyForward.normalized;
        }

        if (Vector3.Angle(bodyForward, direction) > MaxAngle)
        {
            direction = Quaternion.AngleAxis(MaxAngle, Vector3.Cross(bodyForward, direction)) * bodyForward;
        }
        return direction.normalized;
    }
}
