// Stand-in for DOTween (DG.Tweening.Core): the ease curves and the interpolation of the animated value types.
using UnityEngine;

namespace DG.Tweening.Core
{
    internal static class EaseManager
    {
        private const float Overshoot = 1.70158f;

        // Eased progress from 0 to 1 (Back eases overshoot) at the given time of the given duration.
        internal static float Evaluate(Ease ease, float time, float duration)
        {
            if (duration <= 0f)
                return 1f;
            float t = Mathf.Clamp01(time / duration);
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutSine:
                    return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.InOutQuad:
                    t *= 2f;
                    if (t < 1f)
                        return 0.5f * t * t;
                    t -= 1f;
                    return -0.5f * (t * (t - 2f) - 1f);
                case Ease.InExpo:
                    return t == 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
                case Ease.OutExpo:
                    return t == 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
                case Ease.InOutExpo:
                    if (t == 0f || t == 1f)
                        return t;
                    t *= 2f;
                    if (t < 1f)
                        return 0.5f * Mathf.Pow(2f, 10f * (t - 1f));
                    return 0.5f * (2f - Mathf.Pow(2f, -10f * (t - 1f)));
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
                case Ease.InOutBack:
                    float s = Overshoot * 1.525f;
                    t *= 2f;
                    if (t < 1f)
                        return 0.5f * (t * t * ((s + 1f) * t - s));
                    t -= 2f;
                    return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
                case Ease.InOutBounce:
                    return t < 0.5f ? (1f - OutBounce(1f - t * 2f)) * 0.5f : OutBounce(t * 2f - 1f) * 0.5f + 0.5f;
                default:
                    return t;
            }
        }

        private static float OutBounce(float t)
        {
            if (t < 1f / 2.75f)
                return 7.5625f * t * t;
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }

    // Interpolation without clamping, so overshooting eases go past the end value and come back.
    internal static class Interpolation
    {
        internal static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Color Lerp(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        // Spherical interpolation along the shorter arc; t outside [0, 1] continues along the same arc.
        internal static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (dot < 0f)
            {
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                dot = -dot;
            }
            float wa, wb;
            if (dot > 0.9995f)
            {
                wa = 1f - t;
                wb = t;
            }
            else
            {
                float theta = (float)System.Math.Acos(dot);
                float sin = (float)System.Math.Sin(theta);
                wa = (float)System.Math.Sin((1f - t) * theta) / sin;
                wb = (float)System.Math.Sin(t * theta) / sin;
            }
            var q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
            float m = (float)System.Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return m > 0f ? new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m) : b;
        }
    }
}
