// Stand-in for DOTween's shortcut extensions on engine types (the plug-in is absent): each tween targets its object.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {

        /// <summary>
        /// DOTween's DOLocalMove also takes an optional snapping argument that rounds values to
        /// whole numbers; this stub has none, so calls that pass it do not compile.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Make(Ops.Vector3, () => target.localPosition, v => target.localPosition = v, endValue, duration, target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Make(Ops.Vector3, () => target.localScale, v => target.localScale = v, endValue, duration, target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(target, endValue, duration, mode, true);
        }

        static Tweener Rotation(Transform target, Vector3 endValue, float duration, RotateMode mode, bool local)
        {
            if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd)
            {
                Quaternion origin = Quaternion.identity;
                return Tweener.Make(Ops.Vector3, () =>
                {
                    origin = local ? target.localRotation : target.rotation;
                    return Vector3.zero;
                }, v =>
                {
                    Quaternion q = mode == RotateMode.LocalAxisAdd ? origin * Quaternion.Euler(v) : Quaternion.Euler(v) * origin;
                    if (local) target.localRotation = q; else target.rotation = q;
                }, endValue, duration, target);
            }
            // Fast takes the shortest way on each axis; FastBeyond360 goes exactly to the given angles.
            return Tweener.Make(Ops.Vector3, () => local ? target.localEulerAngles : target.eulerAngles, v =>
            {
                if (local) target.localRotation = Quaternion.Euler(v); else target.rotation = Quaternion.Euler(v);
            }, endValue, duration, target, mode == RotateMode.Fast ? (Func<Vector3, Vector3, Vector3>)Shortest : null);
        }

        static Vector3 Shortest(Vector3 start, Vector3 end)
        {
            return new Vector3(start.x + Wrap(end.x - start.x), start.y + Wrap(end.y - start.y), start.z + Wrap(end.z - start.z));
        }

        static float Wrap(float angle)
        {
            angle %= 360f;
            if (angle > 180f) angle -= 360f;
            else if (angle < -180f) angle += 360f;
            return angle;
        }
    }
}
