// Stand-in for DOTween's shortcut extension methods (DG.Tweening) on Transform and CanvasGroup.
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 end, float d) => To(t, () => t.position, v => t.position = v, end, d);
        public static Tweener DOMoveX(this Transform t, float end, float d) => Axis(t, false, 0, end, d);
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float d) => To(t, () => t.localPosition, v => t.localPosition = v, end, d);
        public static Tweener DOLocalMoveX(this Transform t, float end, float d) => Axis(t, true, 0, end, d);
        public static Tweener DOLocalMoveY(this Transform t, float end, float d) => Axis(t, true, 1, end, d);
        public static Tweener DOLocalMoveZ(this Transform t, float end, float d) => Axis(t, true, 2, end, d);
        public static Tweener DOScale(this Transform t, Vector3 end, float d) => To(t, () => t.localScale, v => t.localScale = v, end, d);
        public static Tweener DOScale(this Transform t, float end, float d) => t.DOScale(new Vector3(end, end, end), d);

        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float d, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.LocalAxisAdd || mode == RotateMode.WorldAxisAdd)
            {
                Quaternion q0 = Quaternion.identity;
                return To(t, () => { q0 = t.localRotation; return Vector3.zero; }, v => t.localRotation =
                    mode == RotateMode.LocalAxisAdd ? q0 * Quaternion.Euler(v) : Quaternion.Euler(v) * q0, end, d);
            }
            Tweener tw = To(t, () => t.localEulerAngles, v => t.localRotation = Quaternion.Euler(v), end, d);
            if (mode == RotateMode.Fast) // the shortest way round on each axis
                tw.eval = (s, k) => s + new Vector3(Wrap(end.x - s.x), Wrap(end.y - s.y), Wrap(end.z - s.z)) * Eases.Evaluate(tw.ease, k);
            return tw;
        }

        // Punch: a decaying swing about the start value that ends on it; elasticity scales the swings back.
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float d, int vibrato = 10, float elasticity = 1) =>
            Path(t, () => t.localScale, v => t.localScale = v, Punch(punch, d, vibrato, elasticity), d);
        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float d, int vibrato = 10, float elasticity = 1) =>
            Path(t, () => t.localEulerAngles, v => t.localRotation = Quaternion.Euler(v), Punch(punch, d, vibrato, elasticity), d);

        // Shake: decaying swings in turning directions (each about opposite the last, off by up to `randomness` degrees).
        public static Tweener DOShakeRotation(this Transform t, float d, float strength = 90, int vibrato = 10, float randomness = 90)
        {
            var pts = new Vector3[Math.Max(2, (int)(vibrato * d))];
            Vector3 dir = Random.onUnitSphere;
            for (int i = 0; i < pts.Length - 1; i++, dir = Quaternion.AngleAxis(Random.Range(-randomness, randomness), Random.onUnitSphere) * -dir)
                pts[i] = dir * (strength * (1 - i / (float)pts.Length));
            return Path(t, () => t.localEulerAngles, v => t.localRotation = Quaternion.Euler(v), pts, d);
        }

        // As DOTween does, a jump is a Sequence: the move eased as a whole, with numJumps arcs of jumpPower on y.
        public static Sequence DOJump(this Transform t, Vector3 end, float power, int numJumps, float d) => Jump(t, false, end, power, numJumps, d);
        public static Sequence DOLocalJump(this Transform t, Vector3 end, float power, int numJumps, float d) => Jump(t, true, end, power, numJumps, d);

        public static Tweener DOFade(this CanvasGroup c, float end, float d) =>
            To(c, () => new Vector3(c.alpha, 0, 0), v => c.alpha = v.x, new Vector3(end, 0, 0), d);

        static Tweener To(Object o, Func<Vector3> get, Action<Vector3> set, Vector3 end, float d) => new Tweener(o, get, set, end, d);

        // One axis of the position, carried in x; the other axes are left as they are.
        static Tweener Axis(Transform t, bool local, int axis, float end, float d) => To(t,
            () => new Vector3((local ? t.localPosition : t.position)[axis], 0, 0),
            v =>
            {
                Vector3 p = local ? t.localPosition : t.position;
                p[axis] = v.x;
                if (local) t.localPosition = p; else t.position = p;
            },
            new Vector3(end, 0, 0), d);

        // Offsets from the start, one per equal segment, each segment eased; the last offset is zero.
        static Tweener Path(Object o, Func<Vector3> get, Action<Vector3> set, Vector3[] pts, float d)
        {
            Tweener tw = To(o, get, set, Vector3.zero, d);
            tw.eval = (s, k) =>
            {
                float p = k * pts.Length;
                int i = Math.Min((int)p, pts.Length - 1);
                return s + Vector3.LerpUnclamped(i == 0 ? Vector3.zero : pts[i - 1], pts[i], Eases.Evaluate(tw.ease, p - i));
            };
            return tw;
        }

        /// <summary>
        /// Elasticity is used unclamped here, so values above 1 swing back past the punch by more
        /// than its size; DOTween clamps elasticity to the range 0 to 1.
        /// </summary>
        static Vector3[] Punch(Vector3 punch, float d, int vibrato, float elasticity)
        {
            var pts = new Vector3[Math.Max(2, (int)(vibrato * d))];
            for (int i = 0; i < pts.Length - 1; i++)
                pts[i] = punch * ((1 - i / (float)pts.Length) * (i % 2 == 0 ? 1 : -elasticity));
            return pts;
        }

        static Sequence Jump(Transform t, bool local, Vector3 end, float power, int numJumps, float d)
        {
            Tweener tw = To(t, () => local ? t.localPosition : t.position,
                v => { if (local) t.localPosition = v; else t.position = v; }, end, d);
            tw.eval = (s, k) =>
            {
                float e = Eases.Evaluate(tw.ease, k), f = e * numJumps % 1;
                Vector3 p = s + (end - s) * e;
                p.y += power * 4 * f * (1 - f);
                return p;
            };
            return DOTween.Sequence().Append(tw);
        }

        static float Wrap(float a)
        {
            a %= 360;
            return a > 180 ? a - 360 : a < -180 ? a + 360 : a;
        }
    }
}
