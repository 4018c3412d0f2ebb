// Stand-in for the DOTween library (DG.Tweening): the tweens and settings that the game's scripts
// call, advanced each frame by a component that this stand-in creates itself.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only four eases exist here, while DOTween offers many more, such as sine, cubic and elastic
    /// curves.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad, InBack }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, delay, elapsed;
        internal bool unscaled, started, done;
        internal Ease ease = Ease.OutQuad;
        internal Func<Action<float>> begin;
        Action<float> apply;
        Action onStart, onComplete, onKill;

        public Tween SetDelay(float delay) { this.delay = delay; return this; }
        public Tween SetEase(Ease ease) { this.ease = ease; return this; }
        public Tween SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }
        public Tween OnStart(Action action) { onStart = action; return this; }
        public Tween OnComplete(Action action) { onComplete = action; return this; }
        public Tween OnKill(Action action) { onKill = action; return this; }

        internal void Kill()
        {
            done = true;
            onKill?.Invoke();
        }

        // The start value is read when the tween starts, after its delay.
        internal void Advance()
        {
            float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            if (delay > 0 && (delay -= dt) > 0)
                return;
            if (!started)
            {
                started = true;
                apply = begin();
                onStart?.Invoke();
            }
            elapsed += dt;
            float k = duration <= 0 ? 1 : Mathf.Min(elapsed / duration, 1);
            apply(ease == Ease.Linear ? k : ease == Ease.InQuad ? k * k : ease == Ease.InBack ? k * k * (2.70158f * k - 1.70158f) : k * (2 - k));
            if (k >= 1)
            {
                done = true;
                onComplete?.Invoke();
                onKill?.Invoke();
            }
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent instance;

        internal static Tween Add(Tween tween)
        {
            if (instance == null)
            {
                instance = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
                DontDestroyOnLoad(instance.gameObject);
            }
            tweens.Add(tween);
            if (tween.duration <= 0)
                tween.begin()(1);
            return tween;
        }

        void Update()
        {
            // A tween whose target was destroyed is dropped, as DOTween's safe mode does.
            foreach (var t in tweens.ToArray())
                if (!t.done && t.target != null)
                    t.Advance();
            tweens.RemoveAll(t => t.done || t.target == null);
        }
    }

    public static class ShortcutExtensions
    {
        static Tween To(UnityEngine.Object target, float duration, Func<Action<float>> begin) =>
            DOTweenComponent.Add(new Tween { target = target, duration = duration, begin = begin });

        static float Lerp(float a, float b, float k) => a + (b - a) * k;

        public static Tween DOMove(this Transform t, Vector3 end, float duration) =>
            To(t, duration, () => { var s = t.position; return k => t.position = s + (end - s) * k; });

        public static Tween DOMoveY(this Transform t, float end, float duration) =>
            To(t, duration, () => { float s = t.position.y; return k => { var p = t.position; p.y = Lerp(s, end, k); t.position = p; }; });

        public static Tween DOLocalMoveX(this Transform t, float end, float duration) =>
            To(t, duration, () => { float s = t.localPosition.x; return k => t.localPosition = new Vector3(Lerp(s, end, k), t.localPosition.y, t.localPosition.z); });

        public static Tween DOLocalMoveY(this Transform t, float end, float duration) =>
            To(t, duration, () => { float s = t.localPosition.y; return k => t.localPosition = new Vector3(t.localPosition.x, Lerp(s, end, k), t.localPosition.z); });

        public static Tween DOScale(this Transform t, Vector3 end, float duration) =>
            To(t, duration, () => { var s = t.localScale; return k => t.localScale = s + (end - s) * k; });

        // Shakes about z with a fading strength and ends where it began.
        public static Tween DOShakeRotation(this Transform t, float duration, float strength, int vibrato, float randomness) =>
            To(t, duration, () => { var s = t.localEulerAngles; return k => t.localEulerAngles = s + new Vector3(0, 0, k >= 1 ? 0 : UnityEngine.Random.Range(-strength, strength) * (1 - k)); });

        public static Tween DOColor(this SpriteRenderer r, Color end, float duration) =>
            To(r, duration, () => { var s = r.color; return k => r.color = new Color(Lerp(s.r, end.r, k), Lerp(s.g, end.g, k), Lerp(s.b, end.b, k), Lerp(s.a, end.a, k)); });

        public static Tween DOFade(this Graphic g, float end, float duration) =>
            To(g, duration, () => { float s = g.color.a; return k => g.color = new Color(g.color.r, g.color.g, g.color.b, Lerp(s, end, k)); });

        /// <summary>
        /// The complete argument is ignored here and tweens are only killed, whereas DOTween first
        /// jumps them to their end values when it is true.
        /// </summary>
        public static void DOKill(this Transform t, bool complete = false)
        {
            foreach (var tween in DOTweenComponent.tweens.ToArray())
                if (!tween.done && ReferenceEquals(tween.target, t))
                    tween.Kill();
        }
    }
}
