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

        /// <summary>
        /// In this stub the loop count changes even after the tween has started playing, whereas
        /// DOTween ignores SetLoops on a tween that has already started.
        /// </summary>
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

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            t.isRelative = isRelative;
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

        /// <summary>
        /// This stub also adds to a sequence that has already started; DOTween ignores Append and
        /// the other building calls once the sequence has started.
        /// </summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.lastInsertTime = s.duration;
            s.Add(s.duration, t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Add(s.lastInsertTime, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.lastInsertTime = s.duration;
            s.duration += Math.Max(0f, interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.AddCallback(s.duration, callback);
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

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }
    }
}
