// Stand-in of DOTween (DG.Tweening): tweens, sequences and their manager, advanced once per frame by the
// engine stand-in's clock (UnityEngine.EngineLoop.Tick, scaled Time.deltaTime). Only what src calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only five of DOTween's eases exist in this stub.
    /// </summary>
    public enum Ease { Linear, InSine, OutSine, InQuad, OutQuad }

    /// <summary>
    /// DOTween also offers FastBeyond360, WorldAxisAdd and LocalAxisAdd. This stub has only Fast,
    /// and the rotate shortcuts never read the mode argument.
    /// </summary>
    public enum RotateMode { Fast }

    public abstract class Tween
    {
        internal float duration;          // one loop
        internal int loops = 1;           // -1: infinite
        internal Ease ease;
        internal TweenCallback onComplete, onKill, onUpdate;
        internal Sequence owner;          // a nested tween is run by its sequence only
        internal bool alive = true, playing = true, started, completed;
        internal float elapsed;           // top-level: time played so far
        internal float pos = -1;          // last position inside the current loop (-1: nothing applied yet)
        internal int loop;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal virtual bool TargetGone => false;
        internal virtual void Startup() { }
        internal abstract void Apply(float from, float to);
        internal virtual void Rewind() { pos = -1; loop = 0; completed = false; }

        // Moves the tween to time p (from its start, loops included), firing its callbacks on the way.
        internal void Goto(float p)
        {
            if (!started) { started = true; Startup(); }
            float total = FullDuration;
            if (p > total) p = total;
            int target = duration > 0 ? (int)Math.Min(p / duration, loops < 0 ? int.MaxValue : loops - 1) : 0;
            while (loop < target)
            {
                Apply(pos, duration);
                int next = loop + 1;
                Rewind();
                loop = next;
            }
            float inLoop = duration > 0 ? Math.Min(p - loop * duration, duration) : 0;
            if (inLoop > pos) { Apply(pos, inLoop); pos = inLoop; }
            Fire(onUpdate);
            if (p >= total && !completed)
            {
                completed = true;
                Fire(onComplete);
            }
        }

        // An error in a callback is logged and the tween goes on (as DOTween's safe mode does).
        internal static void Fire(TweenCallback callback)
        {
            try { callback?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static float Evaluate(Ease e, float t)
        {
            switch (e)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2f - t);
                default: return t;
            }
        }
    }

    // A value tween: its start value is read when it first plays; each step sets the eased fraction.
    public class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly Func<Action<float>> setup;
        Action<float> set;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
            ease = Ease.OutQuad;
            DOTween.Add(this);
        }

        internal override bool TargetGone => target == null;
        internal override void Startup() { if (!TargetGone) set = setup(); }

        internal override void Apply(float from, float to)
        {
            if (set == null || TargetGone) return;
            set(Evaluate(ease, duration > 0 ? to / duration : 1f));
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item { public float at; public Tween tween; public TweenCallback callback; }
        readonly List<Item> items = new List<Item>();

        internal Sequence() { ease = Ease.Linear; DOTween.Add(this); }

        internal void Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                DOTween.Remove(tween);
                tween.owner = this;
                duration = Math.Max(duration, at + tween.FullDuration);
            }
            else duration = Math.Max(duration, at);
            items.Add(new Item { at = at, tween = tween, callback = callback });
        }

        internal void Extend(float interval) { duration += interval; }

        internal override void Startup()
        {
            var sorted = new List<Item>(items);
            items.Clear();
            items.AddRange(System.Linq.Enumerable.OrderBy(sorted, i => i.at));
        }

        // Plays the part of the sequence between the positions from (excluded) and to (included).
        internal override void Apply(float from, float to)
        {
            if (ease != Ease.Linear && duration > 0)
            {
                from = from < 0 ? from : Evaluate(ease, from / duration) * duration;
                to = Evaluate(ease, to / duration) * duration;
            }
            foreach (var i in items)
            {
                if (!alive) return;
                if (i.tween == null)
                {
                    if (from < i.at && i.at <= to) Fire(i.callback);
                }
                else if (to >= i.at && from < i.at + i.tween.FullDuration && !i.tween.completed)
                    i.tween.Goto(to - i.at);
            }
        }

        internal override void Rewind()
        {
            base.Rewind();
            foreach (var i in items) i.tween?.Rewind();
        }

        internal void KillNested()
        {
            foreach (var i in items)
                if (i.tween != null && i.tween.alive)
                {
                    i.tween.alive = false;
                    (i.tween as Sequence)?.KillNested();
                    Fire(i.tween.onKill);
                }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();
        static readonly List<Tween> fresh = new List<Tween>();   // created this frame: they play from the next one

        static DOTween()
        {
            EngineLoop.Tick += Update;
            EngineLoop.Resetting += () => { running.Clear(); fresh.Clear(); };
        }

        public static Sequence Sequence() => new Sequence();

        internal static void Add(Tween t) => fresh.Add(t);

        internal static void Remove(Tween t)
        {
            running.Remove(t);
            fresh.Remove(t);
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (var t in running.ToArray())
            {
                if (!t.alive) continue;
                if (t.TargetGone) { t.alive = false; Remove(t); continue; }
                if (!t.playing) continue;
                t.elapsed += dt;
                t.Goto(t.elapsed);
                if (t.completed) t.Kill();
            }
            running.AddRange(fresh);
            fresh.Clear();
        }
    }
}
