// Replacement for DOTween (DG.Tweening), written for this game's calls only: tweens and sequences
// that play by themselves in the engine stand-in's frames (Time.deltaTime).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public enum Ease { OutQuad, Linear, OutQuart, InQuart, InOutQuad, OutBack }

    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal float delay, duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad; // the default ease
        internal bool isRelative, isFrom, killed;

        // A tween starts by itself.
        protected Tween() { DOTween.Add(this); }

        // Its delay and loops are counted in its length.
        internal float Length => loops < 0 ? float.PositiveInfinity : delay + duration * loops;

        // Stops it where it is.
        public void Kill() => killed = true;

        // Plays the tween at the given time since it began, its delay included.
        internal abstract void Goto(float time);
    }

    public class Tweener : Tween
    {
        readonly Object target;
        readonly Func<Tweener, Action<float>> setup;
        Action<float> apply;

        // setup reads the start value when the tween begins and gives what applies a progress.
        internal Tweener(Object target, float duration, Func<Tweener, Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
        }

        internal override void Goto(float time)
        {
            if (killed || time < delay) return;
            // A tween whose target is destroyed stops.
            if (target == null)
            {
                killed = true;
                return;
            }
            apply ??= setup(this);
            float t = time - delay, progress = 1;
            int loop = 0;
            if (duration > 0)
            {
                loop = (int)(t / duration);
                progress = t / duration - loop;
                if (loops >= 0 && loop >= loops)
                {
                    loop = loops - 1;
                    progress = 1;
                }
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) progress = 1 - progress;
            apply(Evaluate(progress));
        }

        float Evaluate(float p)
        {
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.OutQuart: return 1 - (1 - p) * (1 - p) * (1 - p) * (1 - p);
                case Ease.InQuart: return p * p * p * p;
                case Ease.InOutQuad: return p < 0.5f ? 2 * p * p : 1 - 2 * (1 - p) * (1 - p);
                case Ease.OutBack:
                    const float overshoot = 1.70158f;
                    return 1 + (p - 1) * (p - 1) * ((overshoot + 1) * (p - 1) + overshoot);
                default: return 1 - (1 - p) * (1 - p);
            }
        }
    }

    public class Sequence : Tween
    {
        class Entry
        {
            public float at;
            public Tween tween;
            public bool done;
        }

        readonly List<Entry> entries = new List<Entry>();
        float lastAt;
        int loop;

        public Sequence Append(Tween tween) => Insert(duration, tween);

        // Starts together with the tween added last.
        public Sequence Join(Tween tween) => Insert(lastAt, tween);

        public Sequence Insert(float atPosition, Tween tween)
        {
            DOTween.tweens.Remove(tween);
            entries.Add(new Entry { at = atPosition, tween = tween });
            lastAt = atPosition;
            duration = Math.Max(duration, atPosition + tween.Length);
            return this;
        }

        public Sequence AppendCallback(Action callback) => Append(new Callback(callback));

        public Sequence AppendInterval(float interval)
        {
            lastAt = duration;
            duration += interval;
            return this;
        }

        internal override void Goto(float time)
        {
            if (killed || time < delay) return;
            float t = time - delay;
            int target = duration > 0 ? (int)(t / duration) : 0;
            if (loops >= 0 && target >= loops)
            {
                target = loops - 1;
                t = duration * loops;
            }
            for (; loop < target; loop++)
            {
                Play(duration);
                foreach (var entry in entries) entry.done = false;
            }
            Play(t - loop * duration);
            if (entries.Exists(e => e.tween.killed)) Kill();
        }

        // Each entry plays at its place; one that has ended is left alone until the next loop.
        void Play(float t)
        {
            foreach (var entry in entries)
                if (!entry.done && t >= entry.at)
                {
                    entry.tween.Goto(t - entry.at);
                    entry.done = t - entry.at >= entry.tween.Length;
                }
        }

        // Called once, when its sequence reaches it.
        class Callback : Tween
        {
            readonly Action action;
            public Callback(Action action) { this.action = action; }
            internal override void Goto(float time) => action();
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static Runner runner;

        public static Sequence Sequence() => new Sequence();

        internal static void Add(Tween tween)
        {
            if (runner == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            tweens.Add(tween);
        }

        class Runner : MonoBehaviour
        {
            void Update()
            {
                foreach (var tween in tweens.ToArray())
                {
                    tween.elapsed += Time.deltaTime;
                    tween.Goto(tween.elapsed);
                    if (tween.killed || tween.elapsed >= tween.Length) tweens.Remove(tween);
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetRelative<T>(this T t) where T : Tween { t.isRelative = true; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        // Plays from the value given to the value it has now.
        public static T From<T>(this T t) where T : Tweener { t.isFrom = true; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener To<T>(Object target, float duration, Func<T> get, Action<T> set, T end, Func<T, T, float, T> lerp, Func<T, T, T> add = null) =>
            new Tweener(target, duration, tween =>
            {
                T from = get(), to = tween.isRelative ? add(from, end) : end;
                if (tween.isFrom) (from, to) = (to, from);
                return p => set(lerp(from, to, p));
            });

        static Tweener To(Object target, float duration, Func<float> get, Action<float> set, float end) =>
            To(target, duration, get, set, end, (a, b, p) => a + (b - a) * p, (a, b) => a + b);

        /// <summary>
        /// SetRelative works here only on float tweens, because Vector3, Quaternion and Color
        /// tweens pass no add function and setup would throw; DOTween supports relative tweens of
        /// those types.
        /// </summary>
        static Tweener To(Object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end) =>
            To(target, duration, get, set, end, (a, b, p) => a + (b - a) * p);

        public static Tweener DOMoveX(this Transform t, float endValue, float duration) =>
            To(t, duration, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), endValue);

        public static Tweener DOMoveY(this Transform t, float endValue, float duration) =>
            To(t, duration, () => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), endValue);

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) =>
            To(t, duration, () => t.rotation, q => t.rotation = q, Quaternion.Euler(endValue), Quaternion.Lerp);

        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            To(t, duration, () => t.localScale, s => t.localScale = s, endValue);

        /// <summary>
        /// randomness and snapping are ignored here, unlike DOTween, which uses randomness to vary
        /// the shake direction and snapping to round positions to whole numbers.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            Shake(t, duration, new Vector3(strength, strength, 0), vibrato, fadeOut, () => t.position, p => t.position = p);

        /// <summary>
        /// randomness is ignored here too, whereas DOTween uses it to vary each shake's direction.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform t, float duration, float strength = 90, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            Shake(t, duration, new Vector3(0, 0, strength), vibrato, fadeOut, () => t.eulerAngles, e => t.eulerAngles = e);

        // Random shakes about the start value, dying away when fadeOut is set, that end where they
        // started.
        static Tweener Shake(Transform t, float duration, Vector3 strength, int vibrato, bool fadeOut, Func<Vector3> get, Action<Vector3> set)
        {
            int shakes = Math.Max(2, (int)(vibrato * duration));
            var offsets = new Vector3[shakes + 1];
            for (int i = 1; i < shakes; i++)
                offsets[i] = new Vector3(strength.x * UnityEngine.Random.Range(-1f, 1f), strength.y * UnityEngine.Random.Range(-1f, 1f),
                    strength.z * UnityEngine.Random.Range(-1f, 1f)) * (fadeOut ? 1 - (float)i / shakes : 1);
            return new Tweener(t, duration, tween =>
            {
                var start = get();
                return p =>
                {
                    float f = p * shakes;
                    int i = Math.Min((int)f, shakes - 1);
                    set(start + offsets[i] + (offsets[i + 1] - offsets[i]) * (f - i));
                };
            }).SetEase(Ease.Linear);
        }

        public static Tweener DOColor(this Image image, Color endValue, float duration) =>
            To(image, duration, () => image.color, c => image.color = c, endValue,
                (a, b, p) => new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p));

        public static Tweener DOFillAmount(this Image image, float endValue, float duration) =>
            To(image, duration, () => image.fillAmount, f => image.fillAmount = f, endValue);

        public static Tweener DOFade(this SpriteRenderer renderer, float endValue, float duration) =>
            To(renderer, duration, () => renderer.color.a, a => renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, a), endValue);

        public static Tweener DOFade(this AudioSource source, float endValue, float duration) =>
            To(source, duration, () => source.volume, v => source.volume = v, endValue);
    }
}
