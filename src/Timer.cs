/*
 * Value-type stopwatch that accumulates elapsed seconds against an optional duration. Because it
 * is a struct, Update must be called on the stored field; calling it on a copy advances only the
 * copy.
 */
using UnityEngine;

public struct Timer {

    private float elapsed;
    private float duration;
    private bool ignoreTimeScale;

    public float Elapsed {
        get { return elapsed; }
    }

    public float Duration {
        get { return duration; }
        set { duration = value; }
    }

    public float RemainTime {
        get { return duration - elapsed; }
    }

    public float NormalizedTime {
        // Elapsed divided by duration, clamped to 0–1. For example, 1.5 s of a 3 s duration gives
        // 0.5.
        get { return Mathf.Clamp01(elapsed / duration); }
    }

    public bool IsEnd {
        get { return elapsed >= duration; }
    }

    public Timer(float duration, bool ignoreScale = false) {
        this.elapsed = 0f;
        this.duration = duration;
        this.ignoreTimeScale = ignoreScale;
    }

    public void Update(float deltaTime) {
        elapsed += deltaTime;
    }

    public void Update() {
        // Uses unscaled or scaled frame time according to the constructor flag. A
        // default-constructed Timer uses scaled time.
        elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
    }

    public void Reset() {
        elapsed = 0f;
    }
    public void IncreaseTimer(float time) {
        elapsed += time;
    }

    public bool Exceed(float time) {
        return elapsed >= time;
    }

    public bool NormalizedExceed(float time) {
        // Strictly greater than the threshold, unlike Exceed, which uses >=.
        return NormalizedTime > time;
    }
}
