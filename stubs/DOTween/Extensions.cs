// Stand-in for DOTween's extension methods (the plug-in is absent): tween settings, tween control, sequences.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            t.easeCurve = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.easeCurve = animCurve;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = Math.Max(0f, delay);
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            t.isRelative = isRelative;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStepComplete = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.lastInsertTime = s.duration;
            s.Add(s.duration, t);
            return s;
        }

        public static Sequence Prepend(this Sequence s, Tween t)
        {
            s.DoPrepend(t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Add(s.lastInsertTime, t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s.lastInsertTime = atPosition;
            s.Add(atPosition, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.lastInsertTime = s.duration;
            s.duration += Math.Max(0f, interval);
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            s.Shift(Math.Max(0f, interval));
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.AddCallback(s.duration, callback);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            s.AddCallback(atPosition, callback);
            return s;
        }
    }

    // Control of a tween inside a sequence belongs to the sequence: these calls ignore nested tweens.
    public static class TweenExtensions
    {
        static bool Controllable(Tween t)
        {
            return t != null && t.active && t.parent == null;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (Controllable(t))
            {
                if (complete)
                {
                    t.DoComplete();
                }
                t.DoKill();
            }
        }

        // Jumps to the end, firing the callbacks passed on the way; infinite loops end their current loop and are killed.
        public static void Complete(this Tween t)
        {
            if (Controllable(t))
            {
                t.DoComplete();
            }
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (Controllable(t))
            {
                t.isPlaying = false;
            }
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (Controllable(t) && !t.isComplete)
            {
                t.isPlaying = true;
            }
            return t;
        }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (Controllable(t))
            {
                t.version++;
                t.RewindSilently();
                if (includeDelay)
                {
                    t.delayElapsed = 0f;
                }
                t.isPlaying = true;
            }
        }

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (Controllable(t))
            {
                t.version++;
                t.RewindSilently();
                if (includeDelay)
                {
                    t.delayElapsed = 0f;
                }
                t.isPlaying = false;
            }
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            if (t == null || !t.active)
            {
                return false;
            }
            Tween root = t.Root;
            return root.isPlaying && !root.isComplete;
        }

        public static bool IsComplete(this Tween t)
        {
            return t != null && t.isComplete;
        }
    }
}
