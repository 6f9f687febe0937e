// Stand-in for DOTween's shortcut extensions on engine types (the plug-in is absent): each tween targets its object.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Transform: position, scale, rotation.

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Make(Ops.Vector3, () => target.position, v => target.position = v, endValue, duration, target);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Axis(target, 0, endValue, duration, () => target.position, v => target.position = v);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Axis(target, 1, endValue, duration, () => target.position, v => target.position = v);
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration)
        {
            return Axis(target, 2, endValue, duration, () => target.position, v => target.position = v);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Make(Ops.Vector3, () => target.localPosition, v => target.localPosition = v, endValue, duration, target);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Axis(target, 0, endValue, duration, () => target.localPosition, v => target.localPosition = v);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Axis(target, 1, endValue, duration, () => target.localPosition, v => target.localPosition = v);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
        {
            return Axis(target, 2, endValue, duration, () => target.localPosition, v => target.localPosition = v);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Make(Ops.Vector3, () => target.localScale, v => target.localScale = v, endValue, duration, target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Axis(target, 0, endValue, duration, () => target.localScale, v => target.localScale = v);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Axis(target, 1, endValue, duration, () => target.localScale, v => target.localScale = v);
        }

        public static Tweener DOScaleZ(this Transform target, float endValue, float duration)
        {
            return Axis(target, 2, endValue, duration, () => target.localScale, v => target.localScale = v);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(target, endValue, duration, mode, false);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(target, endValue, duration, mode, true);
        }

        // Blendable tweens add their change each frame, so several can run on one transform at once.

        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 last = Vector3.zero;
            return Tweener.Make(Ops.Vector3, () => last = Vector3.zero,
                v => { target.position += v - last; last = v; }, byValue, duration, target);
        }

        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 last = Vector3.zero;
            return Tweener.Make(Ops.Vector3, () => last = Vector3.zero,
                v => { target.localPosition += v - last; last = v; }, byValue, duration, target);
        }

        public static Tweener DOBlendableRotateBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 last = Vector3.zero;
            return Tweener.Make(Ops.Vector3, () => last = Vector3.zero, v =>
            {
                target.rotation = Quaternion.Euler(v) * Quaternion.Inverse(Quaternion.Euler(last)) * target.rotation;
                last = v;
            }, byValue, duration, target);
        }

        public static Tweener DOBlendableLocalRotateBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 last = Vector3.zero;
            return Tweener.Make(Ops.Vector3, () => last = Vector3.zero, v =>
            {
                target.localRotation = Quaternion.Euler(v) * Quaternion.Inverse(Quaternion.Euler(last)) * target.localRotation;
                last = v;
            }, byValue, duration, target);
        }

        public static Tweener DOBlendableScaleBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 last = Vector3.zero;
            return Tweener.Make(Ops.Vector3, () => last = Vector3.zero,
                v => { target.localScale += v - last; last = v; }, byValue, duration, target);
        }

        // Punches swing towards the punch and back, fading out; shakes jump in random directions, fading out.

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Wobble(target, duration, () => target.localPosition, v => target.localPosition = v, Punch(punch, vibrato, elasticity));
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Wobble(target, duration, () => target.localScale, v => target.localScale = v, Punch(punch, vibrato, elasticity));
        }

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Wobble(target, duration, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v),
                Punch(punch, vibrato, elasticity));
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10)
        {
            return Wobble(target, duration, () => target.localPosition, v => target.localPosition = v, Shake(strength, vibrato));
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10)
        {
            return Wobble(target, duration, () => target.localScale, v => target.localScale = v, Shake(strength, vibrato));
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10)
        {
            return Wobble(target, duration, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v),
                Shake(strength, vibrato));
        }

        // RectTransform.

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return Tweener.Make(Ops.Vector2, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, target);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return Tweener.Make(Ops.Float, () => target.anchoredPosition.x,
                x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration, target);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return Tweener.Make(Ops.Float, () => target.anchoredPosition.y,
                y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration, target);
        }

        // Colours and fades.

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Tweener.Make(Ops.Color, () => target.color, c => target.color = c, endValue, duration, target);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return Tweener.Make(Ops.Color, () => target.color, c => target.color = c, endValue, duration, target);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return Tweener.Make(Ops.Color, () => target.color, c => target.color = c, endValue, duration, target);
        }

        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
        {
            return Tweener.Make(Ops.Color, () => target.GetColor(property), c => target.SetColor(property, c), endValue, duration, target);
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Material target, float endValue, string property, float duration)
        {
            return Fade(target, () => target.GetColor(property), c => target.SetColor(property, c), endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Tweener.Make(Ops.Float, () => target.alpha, a => target.alpha = a, endValue, duration, target);
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return Tweener.Make(Ops.Float, () => target.volume, v => target.volume = v, endValue, duration, target);
        }

        // Helpers.

        static Tweener Axis(Transform target, int axis, float endValue, float duration, Func<Vector3> get, Action<Vector3> set)
        {
            return Tweener.Make(Ops.Float, () => get()[axis], x =>
            {
                Vector3 v = get();
                v[axis] = x;
                set(v);
            }, endValue, duration, target);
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

        static Tweener Fade(UnityEngine.Object target, Func<Color> get, Action<Color> set, float endValue, float duration)
        {
            return Tweener.Make(Ops.Float, () => get().a, a =>
            {
                Color c = get();
                c.a = a;
                set(c);
            }, endValue, duration, target);
        }

        // A 0..1 tween that sets origin + offset(progress); every offset ends at zero.
        static Tweener Wobble(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Func<float, Vector3> offset)
        {
            Vector3 origin = Vector3.zero;
            return Tweener.Make(Ops.Float, () =>
            {
                origin = get();
                return 0f;
            }, e => set(e >= 1f ? origin : origin + offset(e)), 1f, duration, target);
        }

        static Func<float, Vector3> Punch(Vector3 punch, int vibrato, float elasticity)
        {
            return e =>
            {
                float wave = (float)Math.Sin(e * Math.Max(1, vibrato) * Math.PI);
                if (wave < 0f) wave *= elasticity;
                return punch * (wave * (1f - e));
            };
        }

        static Func<float, Vector3> Shake(float strength, int vibrato)
        {
            int seed = DOTween.shakeRandom.Next();
            return e =>
            {
                System.Random random = new System.Random(seed + (int)(e * Math.Max(1, vibrato)) * 7919);
                Vector3 direction = new Vector3(Next(random), Next(random), Next(random));
                return direction * (strength * (1f - e));
            };
        }

        static float Next(System.Random random)
        {
            return (float)(random.NextDouble() * 2.0 - 1.0);
        }
    }
}
