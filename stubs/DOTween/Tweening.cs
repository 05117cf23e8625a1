// Stand-in for DOTween (DG.Tweening): tweens of a transform's position, scale and rotation, and
// rotation shakes, that move over time, frame by frame, updated by a hidden object kept across scene
// loads. The default ease is OutQuad, as in DOTween.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// DORotate and DOLocalRotate ignore the mode here. Each Euler angle moves straight from its
    /// current value, which Unity gives between 0 and 360, to the end value. Going from 350 to 10
    /// therefore turns back 340 degrees, where DOTween's Fast takes the shortest route of 20.
    /// </summary>
    public enum RotateMode { Fast }

    /// <summary>
    /// DOTween's Incremental loop type is not defined in this stub.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    public enum Ease { OutQuad, InQuad, InOutQuad, Linear, InOutCubic, OutBack, OutExpo }

    public abstract class Tween
    {
        internal object target;
        internal float duration, elapsed, delay;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative, isSpeedBased, started, paused, killed, backwards;
        internal TweenCallback onComplete, onUpdate, onStepComplete;

        internal abstract void Startup();
        internal abstract void Apply(float eased);

        /// <summary>Sets the value at a fraction t of the tween's time, eased; a yoyo loop runs backwards.</summary>
        internal void Goto(float t)
        {
            if (backwards) t = 1f - t;
            Apply(Evaluate(ease, t));
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.OutBack:
                    const float s = 1.70158f;
                    float u = t - 1f;
                    return u * u * ((s + 1f) * u + s) + 1f;
                default: return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Vector3> getter;
        internal readonly Action<Vector3> setter;
        readonly Vector3 endValue;
        internal Vector3 start;
        Vector3 change;

        internal Tweener(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            TweenManager.Add(this);
        }

        internal override void Startup()
        {
            start = getter();
            change = isRelative ? endValue : endValue - start;
            if (isSpeedBased) duration = duration <= 0 ? 0 : Vector3.Magnitude(change) / duration;
        }

        internal override void Apply(float eased)
        {
            setter(start + change * eased);
        }
    }

    /// <summary>
    /// A shake: the value swings to offsets around its start, one after another, each smaller than
    /// the last (DOTween's fadeOut), and ends where it began. The swings go back and forth along the
    /// strength, each shortened as if turned by up to randomness degrees off it; vibrato gives the
    /// swings a second.
    /// </summary>
    internal class Shaker : Tweener
    {
        readonly Vector3[] offsets;

        internal Shaker(object target, Func<Vector3> getter, Action<Vector3> setter, float duration, Vector3 strength, int vibrato, float randomness)
            : base(target, getter, setter, Vector3.zero, duration)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            offsets = new Vector3[n];
            for (int i = 0; i < n - 1; i++)
            {
                double turn = UnityEngine.Random.Range(-randomness, randomness) * Math.PI / 180;
                offsets[i] = strength * ((i % 2 == 0 ? 1f : -1f) * (n - 1 - i) / (n - 1) * (float)Math.Cos(turn));
            }
        }

        internal override void Apply(float eased)
        {
            float p = eased * offsets.Length;
            int i = Math.Min((int)p, offsets.Length - 1);
            Vector3 from = i == 0 ? Vector3.zero : offsets[i - 1];
            setter(start + from + (offsets[i] - from) * (p - i));
        }
    }

    /// <summary>The hidden object whose Update moves every tween by one frame.</summary>
    internal class TweenManager : MonoBehaviour
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenManager instance;

        internal static void Add(Tween tween)
        {
            if (instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenManager>();
            }
            tweens.Add(tween);
        }

        internal static List<Tween> Of(object target)
        {
            return tweens.Where(t => !t.killed && ReferenceEquals(t.target, target)).ToList();
        }

        static void Fire(TweenCallback callback)
        {
            try { callback?.Invoke(); }
            catch (Exception e) { Host.LogException(e); }
        }

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || t.paused) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.killed = true; continue; }
                if (t.delay > 0) { t.delay -= Time.deltaTime; continue; }
                if (!t.started) { t.Startup(); t.started = true; }
                t.elapsed += Time.deltaTime;
                t.Goto(t.duration <= 0 ? 1f : Math.Min(t.elapsed / t.duration, 1f));
                Fire(t.onUpdate);
                if (t.elapsed < t.duration - 0.0001f) continue;
                Fire(t.onStepComplete);
                if (t.loops < 0 || ++t.completedLoops < t.loops)
                {
                    t.elapsed = 0;
                    if (t.loopType == LoopType.Yoyo) t.backwards = !t.backwards;
                    continue;
                }
                t.killed = true;
                Fire(t.onComplete);
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored by every move here, so positions are never rounded, unlike DOTween,
        /// which rounds them to whole numbers when snapping is on.
        /// </summary>
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, () => new Vector3(target.localPosition.x, 0, 0),
                v => target.localPosition = new Vector3(v.x, target.localPosition.y, target.localPosition.z), new Vector3(endValue, 0, 0), duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, () => new Vector3(0, target.localPosition.y, 0),
                v => target.localPosition = new Vector3(target.localPosition.x, v.y, target.localPosition.z), new Vector3(0, endValue, 0), duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, () => new Vector3(0, target.position.y, 0),
                v => target.position = new Vector3(target.position.x, v.y, target.position.z), new Vector3(0, endValue, 0), duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.localScale.x, 0, 0),
                v => target.localScale = new Vector3(v.x, target.localScale.y, target.localScale.z), new Vector3(endValue, 0, 0), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScaleZ(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(0, 0, target.localScale.z),
                v => target.localScale = new Vector3(target.localScale.x, target.localScale.y, v.z), new Vector3(0, 0, endValue), duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90)
        {
            return new Shaker(target, () => target.localEulerAngles, v => target.localEulerAngles = v, duration, strength, vibrato, randomness);
        }

        /// <summary>Kills the target's tweens without calling their callbacks (the game never asks to complete them).</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            var found = TweenManager.Of(target);
            foreach (Tween t in found) t.killed = true;
            return found.Count;
        }

        public static int DOPause(this Component target)
        {
            var found = TweenManager.Of(target);
            foreach (Tween t in found) t.paused = true;
            return found.Count;
        }

        public static int DOPlay(this Component target)
        {
            var found = TweenManager.Of(target);
            foreach (Tween t in found) t.paused = false;
            return found.Count;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.isRelative = isRelative; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>With speed-based on, the duration given is a speed in units a second.</summary>
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.isSpeedBased = isSpeedBased; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
    }
}
