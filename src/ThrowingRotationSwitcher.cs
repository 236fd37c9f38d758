/*
 * Tweens this transform toward targetLocalRotation and targetLocalPosition in parallel, each over
 * 0.5 seconds with OutExpo easing, in a sequence that begins with a 0.2 second interval.
 */
using DG.Tweening;
using UnityEngine;

public class ThrowingRotationSwitcher : MonoBehaviour
{
	public Vector3 targetLocalRotation;

	public Vector3 targetLocalPosition;

	public Vector3 clipboardRotation;

	public Vector3 clipboardPosition;

	public void SwitchToThrowing() {
		Sequence sequence = DOTween.Sequence();
		sequence.PrependInterval(0.2f);
		sequence.Join(base.transform.DOLocalRotate(targetLocalRotation, 0.5f, RotateMode.Fast).SetEase(Ease.OutExpo));
		sequence.Join(base.transform.DOLocalMove(targetLocalPosition, 0.5f).SetEase(Ease.OutExpo));
	}
}
