// Stand-in for DOTween's Tween, Tweener and Sequence (the plug-in is absent): tweens that really run frame by frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public object id;
        /// <summary>
        /// Internal in this stub, while DOTween's Tween exposes target as a public field; outside
        /// this assembly only SetTarget and the shortcut methods set it.
        /// </summary>
        internal object target;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.Linear;
        internal AnimationCurve easeCurve;
        internal bool isIndependentUpdate;
        internal bool autoKill;
        internal bool isRelative;
        /// <summary>
        /// Only onComplete and onKill exist here, as internal fields; DOTween's Tween has public
        /// fields for these and for other callbacks such as onUpdate and onStepComplete.
        /// </summary>
        internal TweenCallback onComplete;
        internal TweenCallback onKill;

        internal Sequence parent;
        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool rendered;
        // The playhead stands before position 0, so items at 0 are still pending.
        internal bool fresh = true;
        internal int completedLoops;
        internal float loopPos;
        // Bumped by every outside jump or kill of a root tween; a render that sees it change stops.
        internal int version;

        internal Tween()
        {
            autoKill = DOTween.defaultAutoKill;
            DOTween.Register(this);
        }

        internal abstract float LoopDuration { get; }

        // Renders one loop's timeline moving from one position to another.
        internal abstract void Render(float from, float to, int increments, bool silent);

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : LoopDuration * Math.Max(1, loops); }
        }

        internal Tween Root
        {
            get
            {
                Tween t = this;
                while (t.parent != null)
                {
                    t = t.parent;
                }
                return t;
            }
        }

        internal bool Alive(int rootVersion)
        {
            Tween root = Root;
            return root.active && root.version == rootVersion;
        }

        internal bool TargetDestroyed()
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return (object)o != null && o == null;
        }

        /// <summary>
        /// Catches and logs every callback exception whatever the safe-mode setting is, since Init
        /// ignores that setting; DOTween catches callback exceptions only in safe mode.
        /// </summary>
        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }

        internal float Eased(float t)
        {
            return easeCurve != null ? easeCurve.Evaluate(t) : EaseMath.Evaluate(ease, t);
        }

        // Root tween: one frame of time.
        internal void Advance(float dt)
        {
            if (isComplete)
            {
                return;
            }
            float d = LoopDuration;
            if (loops < 0 && d <= 0f)
            {
                StepEmptyLoop();
                return;
            }
            GotoTotal((double)completedLoops * d + loopPos + dt, 0, false);
            FinishIfComplete();
        }

        void StepEmptyLoop()
        {
            int rv = Root.version;
            RenderLoop(completedLoops, 0f, 0f, 0, false);
            if (!Alive(rv)) return;
            completedLoops++;
            BeginLoop(0);
        }

        internal void FinishIfComplete()
        {
            if (active && isComplete && parent == null)
            {
                isPlaying = false;
                if (autoKill)
                {
                    DoKill();
                }
            }
        }

        // Moves to a time since the start (loops included), firing what it passes unless silent.
        internal void GotoTotal(double to, int parentIncrements, bool silent)
        {
            int rv = Root.version;
            float d = LoopDuration;
            int n = loops < 0 ? int.MaxValue : Math.Max(1, loops);
            double full = loops < 0 ? double.PositiveInfinity : (double)d * n;
            if (to < 0)
            {
                to = 0;
            }
            bool reachEnd = to >= full;
            int targetLoop;
            float targetPos;
            if (reachEnd)
            {
                targetLoop = n - 1;
                targetPos = d;
            }
            else
            {
                targetLoop = d > 0f ? (int)Math.Floor(to / d) : 0;
                targetPos = Math.Min(d, (float)(to - (double)targetLoop * d));
            }
            while (completedLoops < targetLoop)
            {
                RenderLoop(completedLoops, loopPos, d, parentIncrements, silent);
                if (!Alive(rv)) return;
                completedLoops++;
                loopPos = 0f;
                BeginLoop(parentIncrements);
                if (!Alive(rv)) return;
            }
            while (completedLoops > targetLoop)
            {
                RenderLoop(completedLoops, loopPos, 0f, parentIncrements, silent);
                if (!Alive(rv)) return;
                completedLoops--;
                loopPos = d;
            }
            RenderLoop(completedLoops, loopPos, targetPos, parentIncrements, silent);
            if (!Alive(rv)) return;
            if (!reachEnd)
            {
                isComplete = false;
                return;
            }
            if (isComplete)
            {
                return;
            }
            isComplete = true;
            if (!silent)
            {
                Fire(onComplete);
            }
        }

        int Increments(int loop, int parentIncrements)
        {
            return loopType == LoopType.Incremental ? loop + parentIncrements * Math.Max(1, loops) : parentIncrements;
        }

        void RenderLoop(int loop, float from, float to, int parentIncrements, bool silent)
        {
            loopPos = to;
            rendered = true;
            Render(from, to, Increments(loop, parentIncrements), silent);
        }

        // A new Restart or Incremental cycle: the playhead goes back to 0 silently.
        void BeginLoop(int parentIncrements)
        {
            Render(LoopDuration, 0f, Increments(completedLoops, parentIncrements), true);
            fresh = true;
        }

        internal void DoComplete()
        {
            if (!active || parent != null || isComplete)
            {
                return;
            }
            version++;
            int rv = version;
            if (loops >= 0)
            {
                GotoTotal(FullDuration, 0, false);
                FinishIfComplete();
                return;
            }
            // Infinite loops: to the end of the current loop, then killed.
            RenderLoop(completedLoops, loopPos, LoopDuration, 0, false);
            if (!Alive(rv)) return;
            isComplete = true;
            isPlaying = false;
            Fire(onComplete);
            DoKill();
        }

        internal void DoKill()
        {
            if (!active)
            {
                return;
            }
            active = false;
            isPlaying = false;
            version++;
            Fire(onKill);
            Sequence s = this as Sequence;
            if (s != null)
            {
                foreach (Sequence.Item item in s.items)
                {
                    if (item.tween != null)
                    {
                        item.tween.DoKill();
                    }
                }
            }
        }
    }

    public class Tweener : Tween
    {
        internal float duration;
        internal Action startup;
        internal Action<float, int> apply;
        bool startupDone;

        internal Tweener(float duration, object target)
        {
            this.duration = Math.Max(0f, duration);
            this.target = target;
            ease = DOTween.defaultEaseType;
        }

        internal override float LoopDuration
        {
            get { return duration; }
        }

        internal override void Render(float from, float to, int increments, bool silent)
        {
            if (TargetDestroyed())
            {
                return;
            }
            if (!startupDone)
            {
                startupDone = true;
                startup();
            }
            float t = duration > 0f ? Math.Max(0f, Math.Min(1f, to / duration)) : 1f;
            apply(t >= 1f && easeCurve == null ? 1f : Eased(t), increments);
        }

        // A tween of any value with +, - and * float: value = start + (end - start) * (eased + increments).
        internal static Tweener Make<T>(Ops<T> ops, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            object target = null, Func<T, T, T> adjustEnd = null)
        {
            Tweener tween = new Tweener(duration, target);
            T start = default(T);
            T end = default(T);
            T change = default(T);
            tween.startup = () =>
            {
                start = getter();
                end = tween.isRelative ? ops.Add(start, endValue) : endValue;
                if (adjustEnd != null && !tween.isRelative)
                {
                    end = adjustEnd(start, end);
                }
                change = ops.Sub(end, start);
            };
            tween.apply = (e, increments) =>
            {
                if (e == 1f)
                {
                    setter(increments == 0 ? end : ops.Add(end, ops.Mul(change, increments)));
                }
                else
                {
                    setter(ops.Add(start, ops.Mul(change, e + increments)));
                }
            };
            return tween;
        }
    }

    public sealed class Sequence : Tween
    {
        internal sealed class Item
        {
            internal float start;
            internal float length;
            internal Tween tween;
            internal TweenCallback callback;
        }

        internal readonly List<Item> items = new List<Item>();
        internal float duration;
        internal float lastInsertTime;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal override float LoopDuration
        {
            get { return duration; }
        }

        static bool CanNest(Sequence s, Tween t)
        {
            return t != null && t.active && t.parent == null && t != s && !t.rendered;
        }

        internal void Add(float at, Tween t)
        {
            if (!CanNest(this, t))
            {
                return;
            }
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            t.parent = this;
            Item item = new Item { start = at, length = t.FullDuration, tween = t };
            Place(item);
        }

        internal void AddCallback(float at, TweenCallback callback)
        {
            Place(new Item { start = at, callback = callback });
        }

        void Place(Item item)
        {
            int i = items.Count;
            while (i > 0 && items[i - 1].start > item.start)
            {
                i--;
            }
            items.Insert(i, item);
            duration = Math.Max(duration, item.start + item.length);
        }

        internal override void Render(float from, float to, int increments, bool silent)
        {
            int rv = Root.version;
            float d = duration;
            if (d > 0f && (easeCurve != null || (ease != Ease.Linear && ease != Ease.Unset)))
            {
                from = Eased(from / d) * d;
                to = Eased(to / d) * d;
            }
            bool forward = to >= from;
            if (fresh && forward)
            {
                from = -1f;
            }
            fresh = false;
            if (forward)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    Item item = items[i];
                    if (item.tween == null)
                    {
                        if (!silent && from < item.start && item.start <= to)
                        {
                            Fire(item.callback);
                        }
                    }
                    else if (to >= item.start && from < item.start + item.length)
                    {
                        item.tween.GotoTotal(Math.Min(item.length, to - item.start), increments, silent);
                    }
                    if (!Alive(rv)) return;
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    Item item = items[i];
                    if (item.tween == null)
                    {
                        if (!silent && to <= item.start && item.start < from)
                        {
                            Fire(item.callback);
                        }
                    }
                    else if (item.tween.rendered && to <= item.start + item.length && from > item.start)
                    {
                        item.tween.GotoTotal(Math.Max(0f, to - item.start), increments, silent);
                    }
                    if (!Alive(rv)) return;
                }
                if (silent && to <= 0f)
                {
                    fresh = true;
                }
            }
        }
    }

    internal sealed class Ops<T>
    {
        internal readonly Func<T, T, T> Add;
        internal readonly Func<T, T, T> Sub;
        internal readonly Func<T, float, T> Mul;

        internal Ops(Func<T, T, T> add, Func<T, T, T> sub, Func<T, float, T> mul)
        {
            Add = add;
            Sub = sub;
            Mul = mul;
        }
    }

    internal static class Ops
    {
        internal static readonly Ops<float> Float = new Ops<float>((a, b) => a + b, (a, b) => a - b, (a, k) => a * k);
        internal static readonly Ops<Vector3> Vector3 = new Ops<Vector3>((a, b) => a + b, (a, b) => a - b, (a, k) => a * k);
        internal static readonly Ops<Color> Color = new Ops<Color>((a, b) => a + b, (a, b) => a - b, (a, k) => a * k);
    }

    internal static class EaseMath
    {
        /// <summary>
        /// Fixed in this stub; DOTween lets SetEase pass an overshoot, or an amplitude and period,
        /// for each tween, and this stub has no parameter for them.
        /// </summary>
        const float Overshoot = 1.70158f;
        const float Pi = (float)Math.PI;

        internal static float Evaluate(Ease ease, float t)
        {
            if (ease == Ease.Unset)
            {
                ease = DOTween.defaultEaseType == Ease.Unset ? Ease.OutQuad : DOTween.defaultEaseType;
            }
            switch (ease)
            {
                case Ease.InSine: return 1f - Cos(t * Pi / 2f);
                case Ease.OutSine: return Sin(t * Pi / 2f);
                case Ease.InOutSine: return -(Cos(Pi * t) - 1f) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad: return InOutPow(t, 2);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - Pow(1f - t, 3);
                case Ease.InOutCubic: return InOutPow(t, 3);
                case Ease.InQuart: return Pow(t, 4);
                case Ease.OutQuart: return 1f - Pow(1f - t, 4);
                case Ease.InOutQuart: return InOutPow(t, 4);
                case Ease.InQuint: return Pow(t, 5);
                case Ease.OutQuint: return 1f - Pow(1f - t, 5);
                case Ease.InOutQuint: return InOutPow(t, 5);
                case Ease.InExpo: return t <= 0f ? 0f : Pow(2f, 10f * t - 10f);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - Pow(2f, -10f * t);
                case Ease.InOutExpo:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return t < 0.5f ? Pow(2f, 20f * t - 10f) / 2f : (2f - Pow(2f, -20f * t + 10f)) / 2f;
                case Ease.InCirc: return 1f - Sqrt(1f - t * t);
                case Ease.OutCirc: return Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc:
                    return t < 0.5f ? (1f - Sqrt(1f - 4f * t * t)) / 2f : (Sqrt(1f - Pow(-2f * t + 2f, 2)) + 1f) / 2f;
                case Ease.InElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return -Pow(2f, 10f * t - 10f) * Sin((10f * t - 10.75f) * 2f * Pi / 3f);
                case Ease.OutElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return Pow(2f, -10f * t) * Sin((10f * t - 0.75f) * 2f * Pi / 3f) + 1f;
                case Ease.InOutElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    float c5 = 2f * Pi / 4.5f;
                    return t < 0.5f
                        ? -(Pow(2f, 20f * t - 10f) * Sin((20f * t - 11.125f) * c5)) / 2f
                        : Pow(2f, -20f * t + 10f) * Sin((20f * t - 11.125f) * c5) / 2f + 1f;
                case Ease.InBack: return (Overshoot + 1f) * t * t * t - Overshoot * t * t;
                case Ease.OutBack: return 1f + (Overshoot + 1f) * Pow(t - 1f, 3) + Overshoot * Pow(t - 1f, 2);
                case Ease.InOutBack:
                    float s = Overshoot * 1.525f;
                    return t < 0.5f
                        ? Pow(2f * t, 2) * ((s + 1f) * 2f * t - s) / 2f
                        : (Pow(2f * t - 2f, 2) * ((s + 1f) * (2f * t - 2f) + s) + 2f) / 2f;
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
                case Ease.Flash: return Flash(t, t);
                case Ease.InFlash: return Flash(t, t * t);
                case Ease.OutFlash: return Flash(t, 1f - (1f - t) * (1f - t));
                case Ease.InOutFlash: return Flash(t, InOutPow(t, 2));
                default: return t;
            }
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }

        // Two flashes over the curve: the value flickers between the base curve and a triangle wave, settling at 1.
        static float Flash(float t, float baseValue)
        {
            float segment = Math.Min(t * 2f, 1.999f);
            float local = segment - (float)Math.Floor(segment);
            float wave = ((int)segment & 1) == 0 ? local : 1f - local;
            return baseValue + (wave - baseValue) * (1f - t) * 0.5f;
        }

        static float InOutPow(float t, int p)
        {
            return t < 0.5f ? Pow(2f, p - 1) * Pow(t, p) : 1f - Pow(-2f * t + 2f, p) / 2f;
        }

        static float Pow(float a, float b) { return (float)Math.Pow(a, b); }
        static float Sin(float a) { return (float)Math.Sin(a); }
        static float Cos(float a) { return (float)Math.Cos(a); }
        static float Sqrt(float a) { return (float)Math.Sqrt(Math.Max(0f, a)); }
    }
}
