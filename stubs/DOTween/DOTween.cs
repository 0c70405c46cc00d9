// Stand-in for DOTween (DG.Tweening): DOTween, DOVirtual, the settings extension methods and the runner that drives tweens.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        internal static DOTweenRunner runner;

        internal static void Add(Tween t)
        {
            // == null is also true once the runner has been destroyed with its scene.
            if (runner == null) runner = new GameObject("[DOTween]").AddComponent<DOTweenRunner>();
            tweens.Add(t);
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Add(s);
            return s;
        }

        /// <summary>Kills (or completes, then kills) the tweens with this id; returns how many it reached.</summary>
        public static int Kill(object id, bool complete = false)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                if (t.killed || !Equals(t.id, id)) continue;
                n++;
                if (complete) t.Finish(); else t.Remove();
            }
            return n;
        }

        /// <summary>Completes the tweens with this id; returns how many it reached.</summary>
        public static int Complete(object id)
        {
            return Kill(id, true);
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            // A copy: callbacks make and kill tweens. Tweens made now begin on the next update.
            foreach (var t in tweens.ToArray())
                if (!t.killed) t.Step(t.unscaled ? unscaledDeltaTime : deltaTime);
        }

        internal static void KillAll()
        {
            foreach (var t in tweens.ToArray()) t.MarkKilled();
            tweens.Clear();
        }
    }

    /// <summary>Drives every tween in its Update; lives in the current scene and kills all tweens when destroyed with it.</summary>
    public class DOTweenRunner : MonoBehaviour
    {
        void Update()
        {
            if (ReferenceEquals(DOTween.runner, this)) DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }

        void OnDestroy()
        {
            if (ReferenceEquals(DOTween.runner, this)) DOTween.KillAll();
        }
    }

    public static class DOVirtual
    {
        /// <summary>Calls back after delay seconds; on unscaled time unless ignoreTimeScale is false.</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var t = new Tweener(delay, null, null);
            t.unscaled = ignoreTimeScale;
            t.onComplete = callback;
            return t;
        }

        /// <summary>Sends the value going from from to to on each update.</summary>
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return Tweener.To(() => from, v => onVirtualUpdate(v), _ => to, (a, b, p) => a + (b - a) * p, duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            t.loopType = loopType;
            return t;
        }
    }

    /// <summary>Control of one tween; on a null tween these do nothing.</summary>
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            if (complete) t.Finish(); else t.Remove();
        }

        public static void Complete(this Tween t)
        {
            if (t != null) t.Finish();
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && !t.killed;
        }
    }
}
