// Stand-in for UnityEngine's AnimationCurve and Keyframe (the engine is absent): Hermite curves evaluated between keys, clamped outside them.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Evaluate sorts out-of-order keys on a copy, holds the end values outside the keys and
    /// Hermite-blends neighbouring keys.
    /// </summary>
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;
    }

    [Serializable]
    public class AnimationCurve
    {
        /// <summary>
        /// Unlike Unity's copying keys property, this field shares the caller's array, so editing
        /// its elements changes the curve.
        /// </summary>
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys ?? new Keyframe[0];
        }

        public AnimationCurve() : this(new Keyframe[0])
        {
        }

        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0)
            {
                return 0f;
            }
            Keyframe[] sorted = keys;
            for (int i = 1; i < sorted.Length; i++)
            {
                if (sorted[i].time < sorted[i - 1].time)
                {
                    sorted = (Keyframe[])keys.Clone();
                    Array.Sort(sorted, (left, right) => left.time.CompareTo(right.time));
                    break;
                }
            }
            if (time <= sorted[0].time)
            {
                return sorted[0].value;
            }
            Keyframe last = sorted[sorted.Length - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            int next = 1;
            while (sorted[next].time < time)
            {
                next++;
            }
            Keyframe k0 = sorted[next - 1];
            Keyframe k1 = sorted[next];
            float dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k1.value;
            }
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            float t = (time - k0.time) / dt;
            float t2 = t * t;
            float t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }
    }
}
