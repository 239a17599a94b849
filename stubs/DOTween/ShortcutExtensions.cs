// Stand-in for DOTween's shortcuts (DG.Tweening, outside library, not rebuilt): DO* tweens on transforms, UI and sprites.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Make(object target, float duration, Action startup, Action<float> apply)
        {
            return DOTween.Add(new Tweener { m_target = target, m_duration = duration, m_startup = startup, m_apply = apply });
        }

        internal static Tweener Value(object target, Func<float> get, Action<float> set, float end, float duration)
        {
            float s = 0;
            return Make(target, duration, () => s = get(), p => set(s + (end - s) * p));
        }

        static Tweener V2(object target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration)
        {
            Vector2 s = default(Vector2);
            return Make(target, duration, () => s = get(), p => set(s + (end - s) * p));
        }

        static Tweener V3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            Vector3 s = default(Vector3);
            return Make(target, duration, () => s = get(), p => set(s + (end - s) * p));
        }

        // Euler angles, each axis the short way round.
        static Tweener Rotate(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            Vector3 s = default(Vector3), d = default(Vector3);
            return Make(t, duration, () =>
            {
                s = get();
                d = new Vector3(Turn(end.x - s.x), Turn(end.y - s.y), Turn(end.z - s.z));
            }, p => set(s + d * p));
        }

        static float Turn(float a)
        {
            a %= 360;
            return a > 180 ? a - 360 : a < -180 ? a + 360 : a;
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return V3(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// DOTween's DOMove also takes a snapping option, which this stub lacks, so positions here
        /// always keep fractional values.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return V3(t, () => t.position, v => t.position = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return V3(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            return Value(t, () => t.localPosition.x, x => { var v = t.localPosition; v.x = x; t.localPosition = v; }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return Value(t, () => t.localPosition.y, y => { var v = t.localPosition; v.y = y; t.localPosition = v; }, endValue, duration);
        }

        /// <summary>
        /// This stub offers only DOTween's default RotateMode.Fast and takes no mode argument. Each
        /// axis turns the short way, so an end exactly 360 degrees away gives no motion, and longer
        /// turns can't be asked for.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
        {
            return Rotate(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration);
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration)
        {
            return Rotate(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration);
        }

        // Moves to endValue in numJumps arcs of jumpPower on local y.
        public static Sequence DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Vector3 s = default(Vector3);
            int n = Math.Max(numJumps, 1);
            var jump = Make(t, duration, () => s = t.localPosition, p =>
            {
                var v = s + (endValue - s) * p;
                float k = p * n % 1;
                v.y += jumpPower * 4 * k * (1 - k);
                t.localPosition = v;
            }).SetEase(Ease.Linear);
            return DOTween.Sequence().Append(jump);
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration)
        {
            return V2(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration)
        {
            return Value(t, () => t.anchoredPosition.x, x => { var v = t.anchoredPosition; v.x = x; t.anchoredPosition = v; }, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration)
        {
            return Value(t, () => t.anchoredPosition.y, y => { var v = t.anchoredPosition; v.y = y; t.anchoredPosition = v; }, endValue, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration)
        {
            return V2(t, () => t.sizeDelta, v => t.sizeDelta = v, endValue, duration);
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return Value(g, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, endValue, duration);
        }

        public static Tweener DOFillAmount(this Image i, float endValue, float duration)
        {
            return Value(i, () => i.fillAmount, v => i.fillAmount = v, endValue, duration);
        }

        // Types endValue out, over whatever the text held before.
        public static Tweener DOText(this Text t, string endValue, float duration)
        {
            // DOTween's DOText defaults to rich text and offers scramble modes, which this stub
            // lacks. Here characters appear by plain substring, so a tag such as <b> is typed out
            // letter by letter.
            string s = "", e = endValue ?? "";
            return Make(t, duration, () => s = t.text ?? "", p =>
            {
                int n = (int)Math.Round(Math.Clamp(p, 0, 1) * e.Length);
                t.text = e.Substring(0, n) + (s.Length > n ? s.Substring(n) : "");
            });
        }

        public static Tweener DOHorizontalNormalizedPos(this ScrollRect r, float endValue, float duration)
        {
            return Value(r, () => r.horizontalNormalizedPosition, v => r.horizontalNormalizedPosition = v, endValue, duration);
        }

        public static Tweener DOVerticalNormalizedPos(this ScrollRect r, float endValue, float duration)
        {
            return Value(r, () => r.verticalNormalizedPosition, v => r.verticalNormalizedPosition = v, endValue, duration);
        }
    }
}
