// Stand-in for DOTween's DG.Tweening.ShortcutExtensions and its UI/sprite modules: the tween
// shortcuts on Transform, Image, Text and SpriteRenderer that the project calls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener On(UnityEngine.Object target, Tweener tween)
        {
            tween.target = target;
            tween.hasTarget = true;
            return tween;
        }

        static Tweener Axis(Transform t, Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return On(t, DOTween.To(getter, setter, endValue, duration));
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return On(t, DOTween.To(() => t.position, v => t.position = v, endValue, duration));
        }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
        {
            return Axis(t, () => t.position.x, x => { Vector3 p = t.position; p.x = x; t.position = p; }, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
        {
            return Axis(t, () => t.position.y, y => { Vector3 p = t.position; p.y = y; t.position = p; }, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            return Axis(t, () => t.localPosition.x, x => { Vector3 p = t.localPosition; p.x = x; t.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return On(t, DOTween.To(() => t.localScale, v => t.localScale = v, endValue, duration));
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
        {
            return Axis(t, () => t.localScale.y, y => { Vector3 s = t.localScale; s.y = y; t.localScale = s; }, endValue, duration);
        }

        // Turns each angle the short way round.
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
        {
            return On(t, new TweenerCore<Vector3>(() => t.eulerAngles, v => t.eulerAngles = v, endValue, duration,
                (a, b, k) => a + new Vector3(DeltaAngle(a.x, b.x), DeltaAngle(a.y, b.y), DeltaAngle(a.z, b.z)) * k,
                (a, b) => a + b));
        }

        static float DeltaAngle(float from, float to)
        {
            float d = ((to - from) % 360 + 360) % 360;
            return d > 180 ? d - 360 : d;
        }

        public static Tweener DOShakePosition(this Transform t, float duration, float strength, int vibrato,
            float randomness, bool snapping, bool fadeOut)
        {
            Vector3[] offsets = ShakeOffsets(duration, strength, vibrato, randomness, fadeOut);
            return Shake(t, () => t.localPosition, v => t.localPosition = snapping
                ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v, offsets, duration);
        }

        // Shakes about the z axis (the board is flat).
        public static Tweener DOShakeRotation(this Transform t, float duration, float strength, int vibrato,
            float randomness, bool fadeOut)
        {
            Vector3[] offsets = ShakeOffsets(duration, strength, vibrato, randomness, fadeOut);
            for (int i = 0; i < offsets.Length; i++) offsets[i] = new Vector3(0, 0, offsets[i].x);
            return Shake(t, () => t.localEulerAngles, v => t.localEulerAngles = v, offsets, duration);
        }

        static Tweener Shake(Transform t, Func<Vector3> getter, Action<Vector3> setter, Vector3[] offsets, float duration)
        {
            int n = offsets.Length - 1;
            Tweener tween = new TweenerCore<Vector3>(getter, setter, Vector3.zero, duration, (start, end, k) =>
            {
                float s = k * n;
                int i = Math.Min((int)s, n - 1);
                return start + offsets[i] * (1 - (s - i)) + offsets[i + 1] * (s - i);
            }, (a, b) => a);
            tween.ease = Ease.Linear;
            return On(t, tween);
        }

        // Offsets from the start, zero at both ends, each turned about half round from the last
        // (give or take randomness degrees), shrinking to nothing when fadeOut.
        static Vector3[] ShakeOffsets(float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            Vector3[] offsets = new Vector3[n + 1];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 1; i < n; i++)
            {
                angle += 180 + UnityEngine.Random.Range(-randomness, randomness);
                float r = angle * MathF.PI / 180, size = fadeOut ? strength * (n - i) / n : strength;
                offsets[i] = new Vector3(MathF.Cos(r), MathF.Sin(r), 0) * size;
            }
            return offsets;
        }

        // Moves through the waypoints from where the transform stands when the tween starts, on a
        // Catmull-Rom curve at an even pace along the chords.
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType, PathMode pathMode)
        {
            Vector3[] waypoints = (Vector3[])path.Clone();
            return On(t, new TweenerCore<Vector3>(() => t.position, v => t.position = v, Vector3.zero, duration,
                (start, end, k) => PathPoint(start, waypoints, k), (a, b) => a));
        }

        static Vector3 PathPoint(Vector3 start, Vector3[] waypoints, float k)
        {
            Vector3[] p = new Vector3[waypoints.Length + 1];
            p[0] = start;
            waypoints.CopyTo(p, 1);
            float total = 0;
            for (int i = 0; i + 1 < p.Length; i++) total += Vector3.Distance(p[i], p[i + 1]);
            float along = k * total;
            for (int i = 0; i + 1 < p.Length; i++)
            {
                float length = Vector3.Distance(p[i], p[i + 1]);
                if (length <= 0 || (along > length && i + 2 < p.Length)) { along -= length; continue; }
                Vector3 p0 = p[Math.Max(i - 1, 0)], p1 = p[i], p2 = p[i + 1], p3 = p[Math.Min(i + 2, p.Length - 1)];
                // Here u is the raw spline parameter, so the speed changes inside a segment
                // wherever the curve bends. DOTween instead samples the curve's own length, so the
                // target keeps an even speed along the curve itself.
                float u = Math.Min(along / length, 1), u2 = u * u, u3 = u2 * u;
                return (p1 * 2 + (p2 - p0) * u + (p0 * 2 - p1 * 5 + p2 * 4 - p3) * u2 + (p1 * 3 - p0 - p2 * 3 + p3) * u3) * 0.5f;
            }
            return p[p.Length - 1];
        }

        static Tweener Fade(UnityEngine.Object target, Func<Color> getter, Action<Color> setter, float endValue, float duration)
        {
            return On(target, DOTween.To(() => getter().a, a => { Color c = getter(); c.a = a; setter(c); }, endValue, duration));
        }

        public static Tweener DOFade(this Image image, float endValue, float duration)
        {
            return Fade(image, () => image.color, c => image.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Text text, float endValue, float duration)
        {
            return Fade(text, () => text.color, c => text.color = c, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer renderer, float endValue, float duration)
        {
            return Fade(renderer, () => renderer.color, c => renderer.color = c, endValue, duration);
        }
    }
}
