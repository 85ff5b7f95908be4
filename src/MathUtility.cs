/*
 * Small numeric helpers: a tolerance compare, clamping for long values, an in-place shuffle
 * extension, a swap and a point-in-triangle test.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MathUtility
{
    /// <summary>
    /// The compare is strictly less than epsilon, so a difference of exactly 0.001 with the default
    /// counts as not equal.
    /// </summary>
    public static bool Approximately(float a, float b, float epsilon = 0.001f)
    {
        return Mathf.Abs(a - b) < epsilon;
    }

    public static long ClampLong(long value, long min, long max)
    {
        if (value < min)
        {
            return min;
        }
        else if (value > max)
        {
            return max;
        }

        return value;
    }

    /// <summary>
    /// Fisher Yates
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        // Random.Range with ints excludes the upper bound, so k runs from 0 to n. For 3 items, the
        // first pass swaps index 2 with any of 0..2 and the next pass swaps index 1 with 0 or 1.
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            T temp = list[k];
            list[k] = list[n];
            list[n] = temp;
        }
    }

    public static void Swap<T>(ref T lhs, ref T rhs)
    {
        T temp = lhs;
        lhs = rhs;
        rhs = temp;
    }

    /// <summary>
    /// Barycentric test: u and v weight the edges a to c and a to b, and the point is inside when
    /// both lie in 0..1 and u + v &lt;= 1, so points on an edge count. Example: a (0,0,0), b
    /// (1,0,0), c (0,1,0) and point (0.2,0.2,0) give u 0.2 and v 0.2, which returns true.
    /// </summary>
    public static bool CheckPointInTriangle(Vector3 point, Vector3 a, Vector3 b, Vector3 c)
    {
        Vector3 v0 = c - a;
        Vector3 v1 = b - a;
        Vector3 v2 = point - a;
        
        var dot00 = Vector3.Dot(v0, v0);
        var dot01 = Vector3.Dot(v0, v1);
        var dot02 = Vector3.Dot(v0, v2);
        var dot11 = Vector3.Dot(v1, v1);
        var dot12 = Vector3.Dot(v1, v2);

        float invDenom = 1f / (dot00 * dot11 - dot01 * dot01);
        float u = (dot11 * dot02 - dot01 * dot12) * invDenom;
        if (u < 0 || u > 1) // if u out of range, return directly
        {
            return false;
        }

        float v = (dot00 * dot12 - dot01 * dot02) * invDenom;
        if (v < 0 || v > 1) // if v out of range, return directly
        {
            return false;
        }

        return u + v <= 1;
    }
}
