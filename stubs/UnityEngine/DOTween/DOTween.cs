// Stand-in for DOTween (DG.Tweening), written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public delegate void TweenCallback();
    public enum Ease { Unset, Linear, OutCirc }
    /// <summary>
    /// Only Restart and Yoyo exist here; DOTween also offers Incremental.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    /// <summary>Runs on the frame loop from its creation time (Time.time); start values are read on its first
    /// update; always linear. Completing fires onComplete then onKill; a destroyed target kills it silently.</summary>
    public abstract class Tween
    {
        public TweenCallback onComplete, onKill;
        internal object target;
        internal float duration, t0;
        internal int loops = 1;
        internal LoopType loopType;
        internal Func<Action<float>> setup;
        Action<float> apply;
        internal static readonly List<Tween> all = new List<Tween>();

        internal static Tweener Make(object target, float duration, Func<Action<float>> setup)
        {
            UiDriver.Ensure();
            var t = new Tweener { target = target, duration = duration, setup = setup, t0 = Time.time };
            all.Add(t);
            return t;
        }

        internal static void UpdateAll()
        {
            foreach (var t in all.ToArray()) if (all.Contains(t)) PlayerLoop.Guard(t.Step);
        }

        void Step()
        {
            if (target is UnityEngine.Object o && o == null) { all.Remove(this); return; }
            if (apply == null) apply = setup();
            float el = Time.time - t0, p = 1f;
            bool done = loops >= 0 && el >= duration * loops;
            if (duration > 0)
            {
                float c = done ? loops : el / duration;
                int n = (int)c;
                float f = c - n;
                if (done) { n = loops - 1; f = 1f; }
                p = loopType == LoopType.Yoyo && n % 2 == 1 ? 1f - f : f;
            }
            apply(p);
            if (!done) return;
            all.Remove(this);
            onComplete?.Invoke();
            onKill?.Invoke();
        }

        internal static int Kill(object target)
        {
            var ts = all.Where(t => t.target == target).ToList();
            foreach (var t in ts) all.Remove(t);
            foreach (var t in ts) t.onKill?.Invoke();
            return ts.Count;
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Tween.Make(null, duration, () => p => setter(startValue + (endValue - startValue) * p));
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// The ease argument is ignored, so every tween here stays linear. In DOTween, SetEase
        /// changes the curve, and the default ease is OutQuad.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            t.loopType = loopType;
            return t;
        }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    static class Lerp
    {
        internal static float F(float a, float b, float p) { return a + (b - a) * p; }
        internal static Vector3 V(Vector3 a, Vector3 b, float p) { return new Vector3(F(a.x, b.x, p), F(a.y, b.y, p), F(a.z, b.z, p)); }
        internal static Color C(Color a, Color b, float p) { return new Color(F(a.r, b.r, p), F(a.g, b.g, p), F(a.b, b.b, p), F(a.a, b.a, p)); }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Tween.Make(target, duration, () =>
            {
                float a = target.color.a;
                return p => { var c = target.color; c.a = Lerp.F(a, endValue, p); target.color = c; };
            });
        }

        public static Tweener DOColor(this Text target, Color endValue, float duration)
        {
            return Tween.Make(target, duration, () => { var c = target.color; return p => target.color = Lerp.C(c, endValue, p); });
        }

        /// <summary>Types endValue in, character by character.</summary>
        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            endValue = endValue ?? "";
            return Tween.Make(target, duration, () => p => target.text = endValue.Substring(0, (int)Math.Round(endValue.Length * p)));
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return Tween.Make(target, duration, () => { float a = target.GetFloat(property); return p => target.SetFloat(property, Lerp.F(a, endValue, p)); });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tween.Make(target, duration, () => { var a = target.position; return p => target.position = Lerp.V(a, endValue, p); });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tween.Make(target, duration, () => { var a = target.localScale; return p => target.localScale = Lerp.V(a, endValue, p); });
        }

        /// <summary>Moves by byValue in steps, so other moves of the same transform add up.</summary>
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            return Tween.Make(target, duration, () =>
            {
                float last = 0f;
                return p => { var pos = target.position; target.position = Lerp.V(pos, new Vector3(pos.x + byValue.x, pos.y + byValue.y, pos.z + byValue.z), p - last); last = p; };
            });
        }

        /// <summary>Kills the tweens of this target, firing their onKill.</summary>
        public static int DOKill(this Component target) { return Tween.Kill(target); }
        public static int DOKill(this Material target) { return Tween.Kill(target); }
    }
}
