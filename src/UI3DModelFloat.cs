/*
 * Loops the object's local x position along an AnimationCurve scaled by xOffset, restarting the
 * Timer whenever it ends. The y and z positions are left as they are.
 */
using UnityEngine;

public class UI3DModelFloat : MonoBehaviour
{
    public AnimationCurve curve;
    public float duration = 0.5f;
    public float xOffset = 1.0f;

    private Timer timer;

    private void Start()
    {
        timer = new Timer(duration, false);
    }

    private void Update()
    {
        timer.Update();
        if (timer.IsEnd)
        {
            timer.Reset();
        }

        Vector3 vector = transform.localPosition;
        vector.x = curve.Evaluate(timer.NormalizedTime) * xOffset;
        transform.localPosition = vector;
    }
}
