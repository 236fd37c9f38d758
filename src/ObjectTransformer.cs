using DG.Tweening;
using UnityEngine;

/// <summary>
/// A scripted scene object (a door, a lift): Play moves and turns it by the set amounts over the
/// set time, in game time.
/// </summary>
public class ObjectTransformer : MonoBehaviour
{
    public Vector3 DeltaPosition;

    public Vector3 DeltaRotation;

    public float Duration = 1f;

    public Ease Ease = Ease.InOutExpo;

    public void Play()
    {
        transform.DOLocalMove(transform.localPosition + DeltaPosition, Duration).SetEase(Ease);
        transform.DOLocalRotateQuaternion(transform.localRotation * Quaternion.Euler(DeltaRotation), Duration).SetEase(Ease);
    }

    /// <summary>
    /// Moves and turns it back by the set amounts (Play run backwards).
    /// </summary>
    public void PlayReversed()
    {
        transform.DOLocalMove(transform.localPosition - DeltaPosition, Duration).SetEase(Ease);
        transform.DOLocalRotateQuaternion(transform.localRotation * Quaternion.Inverse(Quaternion.Euler(DeltaRotation)), Duration).SetEase(Ease);
    }
}
