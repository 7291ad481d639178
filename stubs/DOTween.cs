// Stand-in for the DOTween package (DG.Tweening) and SerializedCollections
// (AYellowpaper.SerializedCollections). A tween moves its value to the end over the duration in real
// time, with its ease; its steps run through the awaiting thread's SynchronizationContext.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InOutQuad,
        OutQuad
    }

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public class Tweener
    {
        private Ease _ease = Ease.OutQuad;

        internal Tweener(float duration, Action<float> apply) => Run(duration, apply);

        public Tweener SetEase(Ease ease)
        {
            _ease = ease;
            return this;
        }

        private async void Run(float duration, Action<float> apply)
        {
            // The stub advances by wall-clock time from a Stopwatch in steps of about 16 ms, so
            // Time.timeScale has no effect. DOTween by default moves tweens with scaled time in
            // Unity's update.
            var clock = Stopwatch.StartNew();
            float done;
            do
            {
                await Task.Delay(16);
                done = Math.Min(1, (float)clock.Elapsed.TotalSeconds / duration);
                apply(_ease switch
                {
                    Ease.Linear => done,
                    Ease.InOutQuad => done < 0.5f ? 2 * done * done : 1 - 2 * (1 - done) * (1 - done),
                    _ => 1 - (1 - done) * (1 - done)
                });
            } while (done < 1);
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            var start = getter();
            return new Tweener(duration, done => setter(start + (endValue - start) * done));
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration) =>
            DOTween.To(() => target.volume, volume => target.volume = volume, endValue, duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.position.y, y => target.position = target.position with { y = y }, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.localPosition.y, y => target.localPosition = target.localPosition with { y = y }, endValue, duration);

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            var start = target.color;
            return new Tweener(duration, done => target.color = new Color(start.r + (endValue.r - start.r) * done,
                start.g + (endValue.g - start.g) * done, start.b + (endValue.b - start.b) * done, start.a + (endValue.a - start.a) * done));
        }
    }
}

namespace AYellowpaper.SerializedCollections
{
    public class SerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
