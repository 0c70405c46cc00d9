// Stand-in for DOTween (DG.Tweening): the shortcut extension methods on engine types (DOMove, DOFade, DOColor, ...).
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static float LerpF(float a, float b, float p) { return a + (b - a) * p; }
        static Vector3 LerpV(Vector3 a, Vector3 b, float p) { return a + (b - a) * p; }
        static Color LerpC(Color a, Color b, float p) { return new Color(LerpF(a.r, b.r, p), LerpF(a.g, b.g, p), LerpF(a.b, b.b, p), LerpF(a.a, b.a, p)); }

        static Tweener Move(Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            return Tweener.To(get, set, _ => end, LerpV, duration);
        }

        static Tweener Paint(Func<Color> get, Action<Color> set, Color end, float duration)
        {
            return Tweener.To(get, set, _ => end, LerpC, duration);
        }

        static Tweener Fade(Func<Color> get, Action<Color> set, float end, float duration)
        {
            return Tweener.To(() => get().a, a => { var c = get(); c.a = a; set(c); }, _ => end, LerpF, duration);
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return Move(() => t.position, v => t.position = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return Move(() => t.localPosition, v => t.localPosition = v, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
        {
            return Tweener.To(() => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, _ => endValue, LerpF, duration);
        }

        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
        {
            return Tweener.To(() => t.localScale.y, y => { var s = t.localScale; s.y = y; t.localScale = s; }, _ => endValue, LerpF, duration);
        }

        /// <summary>Euler angles, lerped per component; LocalAxisAdd goes to the current angles plus endValue.</summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // Every mode lerps the angles as plain numbers: with Fast, going from 350 to 10
            // degrees turns back through 180, where DOTween takes the short 20-degree turn;
            // LocalAxisAdd adds to world Euler angles instead of turning about the local axes.
            return Tweener.To(() => t.eulerAngles, v => t.rotation = Quaternion.Euler(v),
                start => mode == RotateMode.LocalAxisAdd ? start + endValue : endValue, LerpV, duration);
        }

        public static Tweener DORotateQuaternion(this Transform t, Quaternion endValue, float duration)
        {
            // This lerps the Euler angles of both ends, so the path can differ from the shortest
            // arc; DOTween interpolates the quaternions themselves.
            return Tweener.To(() => t.rotation, q => t.rotation = q, _ => endValue,
                (a, b, p) => Quaternion.Euler(LerpV(a.eulerAngles, b.eulerAngles, p)), duration);
        }

        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 byValue, float duration)
        {
            return Tweener.By(() => t.position, v => t.position = v, _ => byValue, (v, d, k) => v + d * k, duration);
        }

        public static Tweener DOBlendableLocalMoveBy(this Transform t, Vector3 byValue, float duration)
        {
            return Tweener.By(() => t.localPosition, v => t.localPosition = v, _ => byValue, (v, d, k) => v + d * k, duration);
        }

        public static Tweener DOColor(this Material m, Color endValue, float duration)
        {
            return Paint(() => m.color, c => m.color = c, endValue, duration);
        }

        public static Tweener DOColor(this Image i, Color endValue, float duration)
        {
            return Paint(() => i.color, c => i.color = c, endValue, duration);
        }

        public static Tweener DOColor(this TextMeshPro t, Color endValue, float duration)
        {
            return Paint(() => t.color, c => t.color = c, endValue, duration);
        }

        /// <summary>Goes to endValue by adding its share of (endValue - start) each update, so it blends with other colour tweens.</summary>
        public static Tweener DOBlendableColor(this Image i, Color endValue, float duration)
        {
            return Tweener.By(() => i.color, c => i.color = c,
                s => new Color(endValue.r - s.r, endValue.g - s.g, endValue.b - s.b, endValue.a - s.a),
                (c, d, k) => new Color(c.r + d.r * k, c.g + d.g * k, c.b + d.b * k, c.a + d.a * k), duration);
        }

        public static Tweener DOFade(this Image i, float endValue, float duration)
        {
            return Fade(() => i.color, c => i.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Text t, float endValue, float duration)
        {
            return Fade(() => t.color, c => t.color = c, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
        {
            return Fade(() => r.color, c => r.color = c, endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
        {
            return Tweener.To(() => g.alpha, a => g.alpha = a, _ => endValue, LerpF, duration);
        }
    }
}
