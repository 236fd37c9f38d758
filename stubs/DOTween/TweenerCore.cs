// Stand-in for DOTween (DG.Tweening.Core): the getter/setter delegates and the tweener that moves one value between them.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly DOGetter<T> _getter;
        private readonly DOSetter<T> _setter;
        private readonly T _endValue;
        private readonly Func<T, T, float, T> _interpolate;
        private T _startValue;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> interpolate, Object target)
            : base(duration, target)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _interpolate = interpolate;
        }

        internal override void Startup()
        {
            if (!TargetGone)
                _startValue = _getter();
        }

        internal override void Apply(float at)
        {
            if (TargetGone)
                return;
            _setter(_interpolate(_startValue, _endValue, EaseManager.Evaluate(easeType, at, duration)));
        }
    }
}
