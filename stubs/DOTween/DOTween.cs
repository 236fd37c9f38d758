// Stand-in for DOTween (DG.Tweening): creates the tweens the game asks for; they run on the engine's frame loop.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenManager.Add(new TweenerCore<float>(getter, setter, endValue, duration, Interpolation.Lerp, null));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return TweenManager.Add(new TweenerCore<Vector3>(getter, setter, endValue, duration, Interpolation.Lerp, null));
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return TweenManager.Add(new TweenerCore<Color>(getter, setter, endValue, duration, Interpolation.Lerp, null));
        }

        public static Sequence Sequence()
        {
            return TweenManager.Add(new Sequence());
        }
    }
}
