// Stand-in for the DOTween plug-in (DG.Tweening): tweens move their values on the engine's frames, in
// scaled time, and OnComplete fires when they end. Only the members the scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal int loops = 1, loop;
        internal LoopType loopType;
        internal float distance;
        internal TweenCallback onComplete;
        internal Action<float, int> apply;

        /// <summary>Moves the tween on by dt; true when it has ended.</summary>
        internal bool Step(float dt)
        {
            elapsed += dt;
            if (duration <= 0)
            {
                apply(1, 0);
                return true;
            }
            while (elapsed >= duration)
            {
                elapsed -= duration;
                loop++;
                if (loops >= 0 && loop >= loops)
                {
                    apply(loopType == LoopType.Yoyo && loop % 2 == 0 ? 0 : 1, Index(loop - 1));
                    return true;
                }
            }
            float t = elapsed / duration;
            apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t, Index(loop));
            return false;
        }

        private int Index(int l) { return loopType == LoopType.Incremental ? l : 0; }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static GameObject runner;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = getter();
            return Add(null, duration, endValue - start, (t, loop) => setter(start + (endValue - start) * (t + loop)));
        }

        internal static Tweener Add(UnityEngine.Object target, float duration, float distance, Action<float, int> apply)
        {
            if (runner == null)
            {
                runner = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(runner);
                runner.AddComponent<TweenRunner>();
            }
            var tween = new Tweener { target = target, duration = duration, distance = Math.Abs(distance), apply = apply };
            tweens.Add(tween);
            return tween;
        }

        private sealed class TweenRunner : MonoBehaviour
        {
            void Update()
            {
                foreach (var tween in tweens.ToArray())
                {
                    if ((object)tween.target != null && tween.target == null)
                    {
                        tweens.Remove(tween);
                        continue;
                    }
                    if (!tween.Step(Time.deltaTime)) continue;
                    tweens.Remove(tween);
                    tween.onComplete?.Invoke();
                }
            }

            void OnDestroy() { tweens.Clear(); }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float start = target.color.a;
            return DOTween.Add(target, duration, endValue - start, (t, loop) =>
            {
                var c = target.color;
                c.a = start + (endValue - start) * (t + loop);
                target.color = c;
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            var start = target.localPosition;
            return DOTween.Add(target, duration, Vector3.Distance(start, endValue), (t, loop) => target.localPosition = start + (endValue - start) * (t + loop));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var start = target.localScale;
            return DOTween.Add(target, duration, Vector3.Distance(start, endValue), (t, loop) => target.localScale = start + (endValue - start) * (t + loop));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var start = target.localEulerAngles;
            return DOTween.Add(target, duration, Vector3.Distance(start, endValue), (t, loop) => target.localEulerAngles = start + (endValue - start) * (t + loop));
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>-1 loops for ever; Yoyo goes back and forth, Incremental keeps adding the change.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>The duration given was a speed: units (or degrees) per second.</summary>
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            if (isSpeedBased && t.duration > 0) t.duration = t.distance / t.duration;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>The scripts import this namespace without calling into it.</summary>
    internal static class Unused { }
}
