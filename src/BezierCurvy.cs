/*
 * Draws a cubic Bezier curve between two transforms as editor gizmos and provides the curve
 * evaluator as a static method that UIFlyItem reuses. The gizmo pass samples the curve in 100
 * steps and joins the samples with lines.
 */
using UnityEngine;

public class BezierCurvy : MonoBehaviour
{
    public Vector3 handleIn;
    public Vector3 handleOut;
    public float handleInScale;
    public Transform target;
    public Transform source;

    void OnDrawGizmos()
    {
        if (target == null || source == null)
        {
            return;
        }

        Vector3 lastPosition = source.position;

        Gizmos.color = Color.cyan;
        // f runs 1..100, so fDivision runs 0.01..1.0 and, starting from the source position, 100
        // segments end exactly at the target.
        for (float f = 1; f <= 100; f += 1)
        {
            float fDivision = f / 100;
            // The inner control points are the handle offsets converted to world space by each
            // end's transform, so they rotate and scale with it.
            Vector3 res = Bezier(source.position + source.TransformVector(handleIn),
                source.position,target.position,
                target.position + target.TransformVector(handleOut),fDivision);
            Gizmos.DrawLine(lastPosition, res);

            Gizmos.DrawLine(source.position, source.position + handleIn);
            Gizmos.DrawLine(target.position, target.position + handleOut);

            lastPosition = res;
        }
    }

    /// <summary>
    /// Cubic Bezier whose points in curve order are P0, T0, T1, P1, so f = 0 gives P0 and f = 1
    /// gives P1; the parameter order differs from the curve order.
    /// </summary>
    public static Vector3 Bezier(Vector3 T0, Vector3 P0, Vector3 P1, Vector3 T1,float f)
    {
        double _3 = 3;
        double N3 = -3;
        double N6 = -6;

        double x0 = P0.x;
        double x1 = -P0.x + _3 * T0.x + N3 * T1.x + P1.x;
        double x2 = _3 * P0.x + N6 * T0.x + _3 * T1.x;
        double x3 = N3 * P0.x + _3 * T0.x;

        double y0 = P0.y;
        double y1 = -P0.y + _3 * T0.y + N3 * T1.y + P1.y;
        double y2 = _3 * P0.y + N6 * T0.y + _3 * T1.y;
        double y3 = N3 * P0.y + _3 * T0.y;

        double z0 = P0.z;
        double z1 = -P0.z + _3 * T0.z + N3 * T1.z + P1.z;
        double z2 = _3 * P0.z + N6 * T0.z + _3 * T1.z;
        double z3 = N3 * P0.z + _3 * T0.z;

        // Horner form of the expanded polynomial: x1 is the cube coefficient, x2 the square, x3
        // the linear, x0 the constant.
        float xf = (float)(((x1 * f + x2) * f + x3) * f + x0);
        float yf = (float)(((y1 * f + y2) * f + y3) * f + y0);
        float zf = (float)(((z1 * f + z2) * f + z3) * f + z0);

        return new Vector3(xf, yf, zf);
    }
}
