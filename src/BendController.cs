/*
 * Publishes bend settings to three global shader vectors and computes a quadratic bend offset for
 * points on the CPU. EnableBend looks up the property IDs and uploads every value. UpdateShader
 * then re-uploads only the values that differ from its cached last values. DisableBend uploads
 * zeros. UpdateShader relies on the IDs that LoadID stores, so EnableBend or DisableBend has to
 * run before it.
 */
using UnityEngine;

public class BendController : MonoBehaviour
{
    public Vector3 PivotPosition
    {
        // Falls back to the world origin when no pivot transform is assigned.
        get {
            if (pivotPoint != null) {
                return pivotPoint.position;
            }
            return Vector3.zero;
        }
    }

    public Vector2 bendSize;//弯曲强度
    public Vector2 bendBias;//偏移值
    public Transform pivotPoint;//中心点，一般用于物体。

    private int bendSizeID;
    private int bendBiasID;
    private int pivotPositionID;

    Vector2 lastBendSize;
    Vector2 lastBendBias;
    Vector3 lastPivotPosition;

    //弯曲率 大概为等比例缩小
    private const float BendSizeScale = 0.001f;

    /// <summary>
    /// Call this after EnableBend: until LoadID has run, the three ID fields are still 0.
    /// </summary>
    public void UpdateShader()
    {
        Vector3 pivotPosition = PivotPosition;
        if (pivotPosition != lastPivotPosition) {
            Shader.SetGlobalVector(pivotPositionID, pivotPosition);
        }
        if (this.bendSize != lastBendSize) {
           
            // The raw strength is scaled down before upload; for example, a bendSize of (2, 0) is
            // sent as (0.002, 0).
            Shader.SetGlobalVector(bendSizeID, bendSize * BendSizeScale);
        }
        // Clamps each bias component to zero or above before the comparison. A bias of (-3, 5)
        // becomes (0, 5), and the field keeps the clamped value.
        bendBias = Vector3.Max(Vector3.zero, bendBias);
        if(this.bendBias != lastBendBias){
            Shader.SetGlobalVector(bendBiasID, this.bendBias);
        }
        // The cache is written only after every comparison, so each change is uploaded once per
        // call.
        lastBendBias = this.bendBias;
        lastBendSize = this.bendSize;
        lastPivotPosition = pivotPosition;
    }

    private void LoadID() {
        bendSizeID = Shader.PropertyToID("_G_BendSize");
        bendBiasID = Shader.PropertyToID("_G_BendBias");
        pivotPositionID = Shader.PropertyToID("_G_PivotPosition");
    }

    public void EnableBend() {
        LoadID();
        Shader.SetGlobalVector(pivotPositionID, PivotPosition);
        Shader.SetGlobalVector(bendSizeID, bendSize * BendSizeScale);
        Shader.SetGlobalVector(bendBiasID, bendBias);
    }

    public void DisableBend() {
        LoadID();
        Shader.SetGlobalVector(pivotPositionID, Vector3.zero);
        Shader.SetGlobalVector(bendSizeID, Vector3.zero);
        Shader.SetGlobalVector(bendBiasID, Vector3.zero);
    }

    /// <summary>
    /// Offsets x and y by the square of how far the point lies along z past the pivot plus each
    /// bias. With the pivot at the origin, z = 10 and bias.x = 4, z1 is 6 and x grows by bendSize.x
    /// * 36. Points at or before the bias distance are returned unchanged. The unscaled bendSize is
    /// used here.
    /// </summary>
    public Vector3 TransformPoint( Vector3 point) {
        Vector3 originPos = point - PivotPosition;
        float z1 = Mathf.Max(0,originPos.z - bendBias.x);
        float z2 = Mathf.Max(0,originPos.z - bendBias.y);
        float x = z1 * z1;
        float y = z2 * z2;
        return point + new Vector3( bendSize.x * x, bendSize.y * y,0);
    }
}
