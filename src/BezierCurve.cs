using System;
using UnityEngine;

/// <summary>
/// A Bezier curve from P0 to P1 shaped by any number of control points in between.
/// </summary>
[Serializable]
public class BezierCurve
{
    public Vector3 P0;
    public Vector3 P1;
    public Vector3[] Controls = new Vector3[0];

    /// <summary>
    /// Returns count points from P0 to P1. With Distribution.Even they are spaced by length along
    /// the curve, measured on a polyline of the given number of samples.
    /// </summary>
    public Vector3[] GetPoints(int count, Distribution distribution, int samples)
    {
        Vector3[] points = new Vector3[Mathf.Max(count, 0)];
        if (count == 0)
        {
            return points;
        }
        if (count == 1)
        {
            points[0] = P0;
            return points;
        }

        int sampleCount = Mathf.Max(samples, 2);
        Vector3[] sampled = new Vector3[sampleCount];
        float[] lengths = new float[sampleCount];
        for (int i = 0; i < sampleCount; i++)
        {
            sampled[i] = Evaluate((float)i / (sampleCount - 1));
            lengths[i] = i == 0 ? 0f : lengths[i - 1] + Vector3.Distance(sampled[i - 1], sampled[i]);
        }

        float totalLength = lengths[sampleCount - 1];
        int segment = 1;
        for (int i = 0; i < count; i++)
        {
            float wantedLength = totalLength * i / (count - 1);
            while (segment < sampleCount - 1 && lengths[segment] < wantedLength)
            {
                segment++;
            }
            float segmentLength = lengths[segment] - lengths[segment - 1];
            float t = segmentLength > 0f ? (wantedLength - lengths[segment - 1]) / segmentLength : 0f;
            points[i] = Vector3.Lerp(sampled[segment - 1], sampled[segment], t);
        }
        return points;
    }

    private Vector3 Evaluate(float t)
    {
        int controlCount = Controls != null ? Controls.Length : 0;
        Vector3[] work = new Vector3[controlCount + 2];
        work[0] = P0;
        for (int i = 0; i < controlCount; i++)
        {
            work[i + 1] = Controls[i];
        }
        work[work.Length - 1] = P1;
        for (int level = work.Length - 1; level > 0; level--)
        {
            for (int i = 0; i < level; i++)
            {
                work[i] = Vector3.Lerp(work[i], work[i + 1], t);
            }
        }
        return work[0];
    }
}
