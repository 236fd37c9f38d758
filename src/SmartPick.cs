using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds what a hand or head points at: of the candidates within angleThreshold of the direction
/// and within maxDistance (each aimed at its position plus offset), the nearest one, ties going to
/// the smaller angle; any other priority ranks by angle first.
/// </summary>
public static class SmartPick
{
    public static bool SmartCast<T>(out T target, IList<T> candidates, HashSet<Component> exclude, Vector3 direction, Vector3 origin, float angleThreshold, float maxDistance, Vector3 offset, CheckPriority priority = CheckPriority.DistanceOverAngle) where T : Component
    {
        target = null;
        float bestDistance = float.PositiveInfinity;
        float bestAngle = float.PositiveInfinity;
        for (int i = 0; i < candidates.Count; i++)
        {
            T candidate = candidates[i];
            if (candidate == null || (exclude != null && exclude.Contains(candidate)))
            {
                continue;
            }

            Vector3 toCandidate = candidate.transform.position + offset - origin;
            float distance = toCandidate.magnitude;
            float angle = Vector3.Angle(direction, toCandidate);
            if (angle > angleThreshold || distance > maxDistance)
            {
                continue;
            }

            bool better = priority == CheckPriority.DistanceOverAngle
                ? distance < bestDistance || (distance == bestDistance && angle < bestAngle)
                : angle < bestAngle || (angle == bestAngle && distance < bestDistance);
            if (better)
            {
                target = candidate;
                bestDistance = distance;
                bestAngle = angle;
            }
        }
        return target != null;
    }
}
