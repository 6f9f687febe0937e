// Stand-in for DOTween's DOTween class, enums and delegates (the plug-in is absent); the engine loop drives it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash
    }

    /// <summary>
    /// There is no Yoyo member here, unlike in DOTween's LoopType, so back-and-forth loops cannot
    /// be set in this stub.
    /// </summary>
    public enum LoopType { Restart, Incremental }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    // Every update type runs in the one stand-in update.
    public enum UpdateType { Normal }

    /// <summary>
    /// Only ErrorsOnly exists here, while DOTween's LogBehaviour also has Default and Verbose.
    /// </summary>
    public enum LogBehaviour { ErrorsOnly }

    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        public static UpdateType defaultUpdateType = UpdateType.Normal;
        public static bool defaultAutoKill = true;

        static readonly List<Tween> tweens = new List<Tween>();

        // Recycling, safe mode and logging have no effect in the stand-in.
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
        }

        /// <summary>
        /// Only reserves room in the one registry list for the sum of both counts and never shrinks
        /// it; DOTween sets its tweener and sequence capacities separately.
        /// </summary>
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
        {
            tweens.Capacity = Math.Max(tweens.Capacity, tweenersCapacity + sequencesCapacity);
        }

        internal static void Register(Tween tween)
        {
            tweens.Add(tween);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Tweener.Make(Ops.Float, getter, setter, endValue, duration);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Tweener.Make(Ops.Color, getter, setter, endValue, duration);
        }

        // A virtual value from startValue to endValue.
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Tweener.Make(Ops.Float, () => startValue, setter, endValue, duration);
        }

        static bool Matches(Tween t, object targetOrId)
        {
            return targetOrId != null && t.active && t.parent == null
                && (Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId));
        }

        static int ForEach(object targetOrId, bool all, Action<Tween> action)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (all ? t.active && t.parent == null : Matches(t, targetOrId))
                {
                    action(t);
                    count++;
                }
            }
            return count;
        }

        static void KillOne(Tween t, bool complete)
        {
            if (complete)
            {
                t.DoComplete();
            }
            t.DoKill();
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            return ForEach(targetOrId, false, t => KillOne(t, complete));
        }

        public static int Pause(object targetOrId)
        {
            return ForEach(targetOrId, false, t => t.Pause());
        }

        public static int Play(object targetOrId)
        {
            return ForEach(targetOrId, false, t => t.Play());
        }

        public static int PauseAll()
        {
            return ForEach(null, true, t => t.Pause());
        }

        public static int PlayAll()
        {
            return ForEach(null, true, t => t.Play());
        }

        // Stand-in hook: the engine loop calls this once per frame (after Update and coroutines).
        // Tweens created during this call start on the next one.
        public static void StandInUpdate(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.parent != null || !t.isPlaying)
                {
                    continue;
                }
                if (t.TargetDestroyed())
                {
                    t.DoKill();
                    continue;
                }
                try
                {
                    t.Advance(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                    t.DoKill();
                }
            }
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        // Stand-in hook for tests: drops every tween without callbacks and restores the defaults.
        public static void StandInReset()
        {
            foreach (Tween t in tweens)
            {
                t.active = false;
                t.isPlaying = false;
                t.version++;
            }
            tweens.Clear();
            defaultEaseType = Ease.OutQuad;
            defaultUpdateType = UpdateType.Normal;
            defaultAutoKill = true;
        }
    }
}
