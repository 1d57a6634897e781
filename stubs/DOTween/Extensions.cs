// Stand-in for DOTween's extension methods (DG.Tweening; no Unity here): null receivers are tolerated and ignored.
using System;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => t?.Kill(complete);
        public static void Complete(this Tween t) => t?.Finish();
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            if (t != null)
            {
                t.ease = ease;
                t.amplitude = amplitude;
                t.period = period;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t != null && t.owner == null)
            {
                t.loops = loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s == null) return null;
            s.lastStart = s.duration;
            s.Insert(s.duration, t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s?.Insert(s.lastStart, t);
            return s;
        }
    }

    public static class ShortcutExtensions
    {
        internal static Tweener V3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            Vector3 start = default;
            return new Tweener(target, duration, () => start = get(), p => set(start + (end - start) * p));
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            if (t == null) return null;
            return V3(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOLocalMoveZ(this Transform t, float endValue, float duration)
        {
            if (t == null) return null;
            float z = 0f;
            return new Tweener(t, duration, () => z = t.localPosition.z, p =>
            {
                Vector3 v = t.localPosition;
                t.localPosition = new Vector3(v.x, v.y, z + (endValue - z) * p);
            });
        }

        // Fast takes the shortest way per axis; FastBeyond360 turns by the literal difference (720 = two full turns).
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (t == null) return null;
            Vector3 start = default, delta = default;
            return new Tweener(t, duration, () =>
            {
                start = t.localEulerAngles;
                delta = endValue - start;
                if (mode == RotateMode.Fast)
                    delta = new Vector3(Shortest(delta.x), Shortest(delta.y), Shortest(delta.z));
            }, p => t.localEulerAngles = start + delta * p);
        }

        private static float Shortest(float d)
        {
            d %= 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        public static Sequence DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            if (t == null) return null;
            Vector3 start = default;
            // snapping is ignored in this stub, unlike DOTween, which rounds the tweened values to
            // whole numbers when it is true.
            int jumps = Math.Max(1, numJumps);
            Tweener move = new Tweener(t, duration, () => start = t.localPosition, p =>
            {
                float f = p * jumps;
                f -= (float)Math.Floor(f);
                if (p >= 1f) f = 0f;
                Vector3 pos = start + (endValue - start) * p;
                t.localPosition = new Vector3(pos.x, pos.y + jumpPower * 4f * f * (1f - f), pos.z);
            });
            move.ease = Ease.Linear;
            Sequence s = new Sequence { target = t };
            s.Append(move);
            return s;
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return target == null ? 0 : TweenRunner.KillTarget(target, complete);
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            if (target == null) return null;
            return DOTweenModuleSprite.ColorTween(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            if (target == null) return null;
            float start = 0f;
            return new Tweener(target, duration, () => start = target.value, p =>
            {
                float v = start + (endValue - start) * p;
                target.value = snapping ? (float)Math.Round(v) : v;
            });
        }
    }

    public static class DOTweenModuleSprite
    {
        internal static Tweener ColorTween(object target, Func<Color> get, Action<Color> set, Color end, float duration)
        {
            Color a = default;
            return new Tweener(target, duration, () => a = get(), p => set(new Color(
                a.r + (end.r - a.r) * p, a.g + (end.g - a.g) * p, a.b + (end.b - a.b) * p, a.a + (end.a - a.a) * p)));
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            if (target == null) return null;
            return ColorTween(target, () => target.color, c => target.color = c, endValue, duration);
        }
    }

    public static class ShortcutExtensionsTMPText
    {
        // Types the end text over the old one, one visible character at a time; rich-text tags count as nothing.
        public static Tweener DOText(this TMP_Text target, string endValue, float duration, bool richTextEnabled = true,
            ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            // scrambleMode and scrambleChars are ignored in this stub, unlike DOTween, which fills
            // the not yet revealed part with scrambled characters when a mode other than None is
            // given.
            if (target == null) return null;
            string start = "";
            string end = endValue ?? "";
            int visible = Visible(end, richTextEnabled);
            return new Tweener(target, duration, () => start = target.text ?? "", p =>
            {
                int n = Math.Clamp((int)Math.Round(visible * p), 0, visible);
                StringBuilder sb = new StringBuilder();
                int shown = 0, i = 0;
                while (i < end.Length && shown < n)
                {
                    int close = richTextEnabled && end[i] == '<' ? end.IndexOf('>', i) : -1;
                    if (close > i)
                    {
                        sb.Append(end, i, close - i + 1);
                        i = close + 1;
                        continue;
                    }
                    sb.Append(end[i++]);
                    shown++;
                }
                if (n >= visible) sb.Append(end, i, end.Length - i);
                else if (start.Length > sb.Length) sb.Append(start, sb.Length, start.Length - sb.Length);
                target.text = sb.ToString();
            });
        }

        private static int Visible(string s, bool rich)
        {
            int count = 0;
            for (int i = 0; i < s.Length; i++)
            {
                int close = rich && s[i] == '<' ? s.IndexOf('>', i) : -1;
                if (close > i) i = close;
                else count++;
            }
            return count;
        }
    }
}
