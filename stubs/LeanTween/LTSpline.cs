// Stands in for LeanTween: LTSpline, a smooth curve through points whose first and last only steer it.
using System;
using UnityEngine;

public class LTSpline
{
    /// <summary>The points as given: the curve runs from pts[1] to pts[pts.Length - 2].</summary>
    public Vector3[] pts;

    public LTSpline(params Vector3[] pts)
    {
        if (pts == null || pts.Length < 4)
        {
            throw new ArgumentException("A spline needs at least four points: a steering point, start, end and a steering point.");
        }
        this.pts = (Vector3[])pts.Clone();
    }

    /// <summary>The point at that share of the curve (0 = pts[1], 1 = pts[^2]), each section taking an equal share.</summary>
    internal Vector3 Point(float ratio)
    {
        int sections = pts.Length - 3;
        float u = Mathf.Clamp01(ratio) * sections;
        int i = Math.Min((int)u, sections - 1);
        float t = u - i;
        Vector3 p0 = pts[i], p1 = pts[i + 1], p2 = pts[i + 2], p3 = pts[i + 3];
        // Catmull-Rom: the tangent at each point runs parallel to the line between its neighbours.
        float t2 = t * t, t3 = t2 * t;
        return 0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
    }
}
