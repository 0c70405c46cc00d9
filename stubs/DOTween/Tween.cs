// Stand-in for DOTween (DG.Tweening): the tween types, eases, loops and sequences that the game's scripts use.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum Ease { Linear, OutQuad, OutCubic }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    /// <summary>Base of tweens and sequences. Time moves forward only; a finished tween is killed.</summary>
    public abstract class Tween
    {
        internal object id;
        internal Ease ease;
        internal int loops = 1;            // -1: for ever
        internal LoopType loopType;
        internal bool unscaled, started, killed;
        internal TweenCallback onComplete;
        internal double elapsed;           // time run so far, when driven by the runner

        internal abstract float Duration { get; }                // one loop
        internal abstract void Goto(float time);                  // time from the start, over all loops
        internal virtual int CurrentLoop { get { return (int)(elapsed / Duration); } }
        internal float Total { get { return Duration <= 0f ? 0f : loops < 0 ? float.PositiveInfinity : Duration * loops; } }

        internal void Step(float dt)
        {
            elapsed += dt;
            if (elapsed + 1e-5 >= Total) Finish(); else Goto((float)elapsed);
        }

        /// <summary>Jumps to the end (of the current loop when looping for ever), fires what it passes and OnComplete, kills.</summary>
        internal void Finish()
        {
            if (killed) return;
            if (loops < 0) loops = Duration <= 0f ? 1 : CurrentLoop + 1;
            Goto(Total);
            if (killed) return;            // a callback killed it
            Remove();
            if (onComplete != null) onComplete();
        }

        internal virtual void MarkKilled() { killed = true; }

        internal void Remove()
        {
            MarkKilled();
            DOTween.tweens.Remove(this);
        }

        internal static float Evaluate(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.OutQuad: return 1f - (1f - p) * (1f - p);
                case Ease.OutCubic: return 1f - (1f - p) * (1f - p) * (1f - p);
                default: return p;
            }
        }
    }

    /// <summary>A tween of one value: reads its start on the first update, then sets eased values, the end value itself at the end.</summary>
    public class Tweener : Tween
    {
        readonly float duration;
        readonly Action begin;
        readonly Action<float> apply;      // gets 0 (start), 1 (end) or the eased progress between

        internal Tweener(float duration, Action begin, Action<float> apply)
        {
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
            ease = Ease.OutQuad;
            DOTween.Add(this);
        }

        internal override float Duration { get { return duration; } }

        internal override void Goto(float time)
        {
            if (!started) { started = true; if (begin != null) begin(); }
            int loop;
            float p;
            if (duration <= 0f || time >= Total) { loop = loops < 0 ? 0 : Math.Max(loops, 1) - 1; p = 1f; }
            else { loop = (int)(time / duration); p = Math.Min(1f, (time - loop * duration) / duration); }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            if (apply != null) apply(p >= 1f ? 1f : p <= 0f ? 0f : Evaluate(ease, p));
        }

        /// <summary>A tween from get() to end(start).</summary>
        internal static Tweener To<T>(Func<T> get, Action<T> set, Func<T, T> end, Func<T, T, float, T> lerp, float duration)
        {
            T from = default(T), to = default(T);
            return new Tweener(duration, () => { from = get(); to = end(from); },
                p => set(p >= 1f ? to : p <= 0f ? from : lerp(from, to, p)));
        }

        /// <summary>A blendable tween: adds its share of diff(start) on each update, so other tweens may change the value too.</summary>
        internal static Tweener By<T>(Func<T> get, Action<T> set, Func<T, T> diff, Func<T, T, float, T> addScaled, float duration)
        {
            T d = default(T);
            float last = 0f;
            return new Tweener(duration, () => d = diff(get()), p => { set(addScaled(get(), d, p - last)); last = p; });
        }
    }

    /// <summary>Tweens and callbacks placed on a timeline. Loops restart (Yoyo is played as Restart).</summary>
    public class Sequence : Tween
    {
        class Item { public float at; public Tween tween; public TweenCallback callback; }

        readonly List<Item> items = new List<Item>();
        float duration, lastAppendAt;
        int loop;
        float local = -1f;                 // time of this loop already played; -1: nothing yet

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal override float Duration { get { return duration; } }
        internal override int CurrentLoop { get { return loop; } }

        public Sequence Append(Tween t)
        {
            lastAppendAt = duration;
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(lastAppendAt, t);
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { at = duration, callback = callback });
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        Sequence Insert(float at, Tween t)
        {
            DOTween.tweens.Remove(t);      // driven by this sequence only
            items.Add(new Item { at = at, tween = t });
            duration = Math.Max(duration, at + Span(t));
            return this;
        }

        static float Span(Tween t)
        {
            return t.loops < 0 ? t.Duration : t.Total;
        }

        internal override void MarkKilled()
        {
            base.MarkKilled();
            foreach (var it in items) if (it.tween != null) it.tween.MarkKilled();
        }

        internal override void Goto(float time)
        {
            started = true;
            bool toEnd = loops >= 0 && time >= Total;
            while (true)
            {
                bool last = duration <= 0f || (loops >= 0 && loop >= loops - 1);
                float end = toEnd && last ? duration : Math.Min(time - loop * duration, duration);
                if (end > local) { Play(Map(local), Map(end)); local = end; }
                if (killed || last || local < duration || (!toEnd && time <= (loop + 1) * duration)) return;
                loop++;
                local = -1f;
            }
        }

        float Map(float t)
        {
            if (ease == Ease.Linear || t <= 0f || t >= duration) return t;
            return Evaluate(ease, t / duration) * duration;
        }

        /// <summary>Plays the part (a, b] of one loop, in the order things were added; a &lt; 0 takes in what sits at 0.</summary>
        void Play(float a, float b)
        {
            foreach (var it in items)
            {
                if (killed) return;
                if (it.callback != null)
                {
                    if (a < it.at && it.at <= b) it.callback();
                    continue;
                }
                var t = it.tween;
                float span = Span(t), end = it.at + span;
                if (t.killed || !(a < end && it.at <= b)) continue;
                t.Goto(Math.Min(b - it.at, span));
                if (end <= b && t.onComplete != null) t.onComplete();
            }
        }
    }
}
