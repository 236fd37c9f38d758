// Stand-in for DOTween (DG.Tweening.Core): the running tweens, advanced once a frame by a hidden object that survives scene loads.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening.Core
{
    internal static class TweenManager
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static DOTweenComponent _component;

        internal static T Add<T>(T tween) where T : Tween
        {
            if (_component == null)
            {
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                _component = go.AddComponent<DOTweenComponent>();
            }
            _tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            _tweens.Remove(tween);
        }

        // Tweens made during this update start on the next one. A tween whose target is gone, or whose
        // value setter fails, is killed.
        internal static void Update()
        {
            foreach (Tween t in _tweens.ToArray())
            {
                if (!t.active || !t.isPlaying || t.sequenceParent != null)
                    continue;
                try
                {
                    if (t.TargetGone)
                    {
                        t.Kill(false);
                        continue;
                    }
                    t.Advance((t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime) * t.timeScale);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween failed and was killed: " + e.Message);
                    t.Kill(false);
                }
            }
        }

        internal static void KillAll()
        {
            foreach (Tween t in _tweens.ToArray())
                t.Kill(false);
            _tweens.Clear();
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            TweenManager.Update();
        }

        private void OnDestroy()
        {
            TweenManager.KillAll();
        }
    }
}
