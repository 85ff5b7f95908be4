// Stand-in of DOTween (DG.Tweening): the shortcut, settings and control extensions that src calls.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float f) => a + (b - a) * f;
        static Vector3 Lerp(Vector3 a, Vector3 b, float f) => new Vector3(Lerp(a.x, b.x, f), Lerp(a.y, b.y, f), Lerp(a.z, b.z, f));

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, duration, () => { var s = t.localPosition; return f => t.localPosition = Lerp(s, endValue, f); });

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) =>
            new Tweener(t, duration, () => { var s = t.localPosition.x; return f => { var p = t.localPosition; p.x = Lerp(s, endValue, f); t.localPosition = p; }; });

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
            new Tweener(t, duration, () => { var s = t.localPosition.y; return f => { var p = t.localPosition; p.y = Lerp(s, endValue, f); t.localPosition = p; }; });

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, duration, () => { var s = t.position; return f => t.position = Lerp(s, endValue, f); });

        public static Tweener DOMoveX(this Transform t, float endValue, float duration) =>
            new Tweener(t, duration, () => { var s = t.position.x; return f => { var p = t.position; p.x = Lerp(s, endValue, f); t.position = p; }; });

        public static Tweener DOMoveY(this Transform t, float endValue, float duration) =>
            new Tweener(t, duration, () => { var s = t.position.y; return f => { var p = t.position; p.y = Lerp(s, endValue, f); t.position = p; }; });

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, duration, () => { var s = t.localScale; return f => t.localScale = Lerp(s, endValue, f); });

        // Fast: each angle turns the short way round from the current one.
        static Vector3 Shortest(Vector3 s, Vector3 e)
        {
            float Near(float a, float b) { var d = (b - a) % 360f; if (d > 180f) d -= 360f; else if (d < -180f) d += 360f; return a + d; }
            return new Vector3(Near(s.x, e.x), Near(s.y, e.y), Near(s.z, e.z));
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            new Tweener(t, duration, () =>
            {
                var s = t.localEulerAngles; var e = Shortest(s, endValue);
                return f => { var v = Lerp(s, e, f); t.localRotation = Quaternion.Euler(v.x, v.y, v.z); };
            });

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            new Tweener(t, duration, () =>
            {
                var s = t.eulerAngles; var e = Shortest(s, endValue);
                return f => { var v = Lerp(s, e, f); t.rotation = Quaternion.Euler(v.x, v.y, v.z); };
            });

        // Moves in a straight line while rising and falling numJumps times, each arc jumpPower high.
        public static Sequence DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            var jump = new Tweener(t, duration, () =>
            {
                var s = t.localPosition;
                return f =>
                {
                    var p = Lerp(s, endValue, f);
                    var arc = f * Math.Max(numJumps, 1) % 1f;
                    if (f < 1f) p.y += jumpPower * 4f * arc * (1f - arc);
                    t.localPosition = p;
                };
            }) { ease = Ease.Linear };
            return DOTween.Sequence().Append(jump);
        }

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) =>
            new Tweener(r, duration, () => { var s = r.color.a; return f => { var c = r.color; c.a = Lerp(s, endValue, f); r.color = c; }; });

        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration) =>
            new Tweener(r, duration, () =>
            {
                var s = r.color;
                return f => r.color = new Color(Lerp(s.r, endValue.r, f), Lerp(s.g, endValue.g, f), Lerp(s.b, endValue.b, f), Lerp(s.a, endValue.a, f));
            });
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t) { s.Add(s.duration, t, null); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(atPosition, t, null); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.Extend(interval); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.Add(s.duration, null, callback); return s; }
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { s.Add(atPosition, null, callback); return s; }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>
        /// Zero becomes one, as in DOTween. This stub has no loop type, so each loop restarts from
        /// the start values. It also still takes the call after the tween has started, where
        /// DOTween ignores it.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
    }

    public static class TweenExtensions
    {
        // complete: jump to the end first (firing what lies on the way); a nested tween is its sequence's to kill.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.alive || t.owner != null) return;
            if (complete && !t.completed && t.loops > 0) t.Goto(t.FullDuration);
            t.alive = false;
            DOTween.Remove(t);
            (t as Sequence)?.KillNested();
            Tween.Fire(t.onKill);
        }

        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.playing = false; return t; }
    }
}
