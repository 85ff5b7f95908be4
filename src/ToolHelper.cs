/*
 * Wrappers for a DOTween delayed callback and for Unity's random ranges.
 */
using DG.Tweening;
using UnityEngine;

public class ToolHelper
{
    /// <summary>
    /// The returned sequence runs cb after the given number of seconds; killing the sequence before
    /// then cancels the call.
    /// </summary>
    public static Sequence DelayCallBack(TweenCallback cb, float during = 0.1f)
    {
        var seq = DOTween.Sequence();
        seq.AppendInterval(during);
        seq.AppendCallback(cb);

        return seq;
    }

    public static float Random01()
    {
        return UnityEngine.Random.Range(0f, 1f);
    }

    /// <summary>
    /// Integer overload: max is exclusive, so RandomInt(0, 3) yields 0, 1 or 2.
    /// </summary>
    public static int RandomInt(int min, int max)
    {
        return UnityEngine.Random.Range(min, max);
    }
}
