// Stand-in for DOTween (DG.Tweening): the tween shortcuts on engine objects (Transform moves, rotations, scale; AudioSource volume).
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenManager.Add(new TweenerCore<Vector3>(() => target.position, x => target.position = Snap(x, snapping), endValue, duration, Interpolation.Lerp, target));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenManager.Add(new TweenerCore<Vector3>(() => target.localPosition, x => target.localPosition = Snap(x, snapping), endValue, duration, Interpolation.Lerp, target));
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return TweenManager.Add(new TweenerCore<Quaternion>(() => target.rotation, x => target.rotation = x, endValue, duration, Interpolation.Lerp, target));
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return TweenManager.Add(new TweenerCore<Quaternion>(() => target.localRotation, x => target.localRotation = x, endValue, duration, Interpolation.Lerp, target));
        }

        // Fast: turns along the shortest way to the rotation the angles give.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return target.DOLocalRotateQuaternion(Quaternion.Euler(endValue), duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return TweenManager.Add(new TweenerCore<Vector3>(() => target.localScale, x => target.localScale = x, new Vector3(endValue, endValue, endValue), duration, Interpolation.Lerp, target));
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return TweenManager.Add(new TweenerCore<float>(() => target.volume, x => target.volume = x, Mathf.Clamp01(endValue), duration, Interpolation.Lerp, target));
        }

        private static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        }
    }
}
