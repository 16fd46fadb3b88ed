// Stand-in for DOTween (DG.Tweening): a small working replacement written from the game's calls.
// Tweens interpolate over game time, advanced each frame by one hidden MonoBehaviour of the engine
// stand-in, and stop when their target is destroyed. There is deliberately no class named Tween,
// so that the game's own namespace Tween stays reachable. Not DOTween's code.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Plugins.Options
{
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear,
        OutQuad,
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
    }

    public abstract class Tweener
    {
        internal UnityEngine.Object target;
        internal float duration;
        float delay;
        int loops = 1;
        LoopType loopType;
        Ease ease = Ease.OutQuad;
        AnimationCurve curve;
        bool speedBased;
        TweenCallback onComplete;
        bool playing = true;
        bool killed;
        bool started;
        float elapsed;
        float loopDuration;

        internal abstract void Begin();
        internal abstract void Apply(float t);
        internal abstract float Length();

        /// <summary>
        /// -1 loops forever; 0 and 1 play once.
        /// </summary>
        public Tweener SetLoops(int loops, LoopType loopType = LoopType.Restart)
        {
            this.loops = loops == 0 ? 1 : loops;
            this.loopType = loopType;
            return this;
        }

        public Tweener SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            curve = null;
            return this;
        }

        public Tweener SetEase(AnimationCurve curve)
        {
            this.curve = curve;
            return this;
        }

        /// <summary>
        /// The duration is then read as units per second.
        /// </summary>
        public Tweener SetSpeedBased(bool isSpeedBased = true)
        {
            speedBased = isSpeedBased;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public Tweener Pause()
        {
            playing = false;
            return this;
        }

        public Tweener Play()
        {
            playing = true;
            return this;
        }

        public Tweener PlayForward()
        {
            return Play();
        }

        public bool IsPlaying()
        {
            return playing && !killed;
        }

        /// <summary>
        /// With complete, the tween jumps to its end and runs OnComplete first.
        /// </summary>
        public void Kill(bool complete = false)
        {
            if (killed)
            {
                return;
            }
            killed = true;
            if (complete)
            {
                if (!started)
                {
                    Begin();
                }
                // Completing jumps to the end value even for a Yoyo tween whose last loop ends at
                // its start; in DOTween, completing such a tween leaves it at the start.
                Apply(Evaluate(1));
                onComplete?.Invoke();
            }
        }

        float Evaluate(float t)
        {
            if (curve != null)
            {
                return curve.Evaluate(t);
            }
            return ease == Ease.Linear ? t : t * (2 - t);
        }

        /// <summary>
        /// Advances by dt; false once the tween has completed or been killed.
        /// </summary>
        internal bool Update(float dt)
        {
            if (killed || target == null)
            {
                return false;
            }
            if (!playing)
            {
                return true;
            }
            elapsed += dt;
            if (elapsed < delay)
            {
                return true;
            }
            if (!started)
            {
                started = true;
                Begin();
                loopDuration = speedBased ? Length() / duration : duration;
            }
            float t = elapsed - delay;
            int loop = loopDuration > 0 ? (int)(t / loopDuration) : loops;
            bool done = loops >= 0 && loop >= loops;
            float p = done ? 1 : (t - loop * loopDuration) / loopDuration;
            if (loopType == LoopType.Yoyo && (done ? loops - 1 : loop) % 2 == 1)
            {
                p = 1 - p;
            }
            Apply(Evaluate(p));
            if (done)
            {
                killed = true;
                onComplete?.Invoke();
            }
            return !done;
        }
    }

    sealed class Tweener<T> : Tweener
    {
        Func<T> getter;
        Action<T> setter;
        Func<T, T, float, T> lerp;
        Func<T, T, float> distance;
        T from;
        T end;

        internal Tweener(UnityEngine.Object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, float> distance)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
            this.distance = distance;
            DOTweenComponent.Add(this);
        }

        internal override void Begin()
        {
            from = getter();
        }

        internal override void Apply(float t)
        {
            setter(lerp(from, end, t));
        }

        internal override float Length()
        {
            return distance(from, end);
        }
    }

    /// <summary>
    /// The hidden object that advances every tween once a frame.
    /// </summary>
    sealed class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        static List<Tweener> tweens = new List<Tweener>();

        internal static void Add(Tweener tweener)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(tweener);
        }

        void Update()
        {
            foreach (Tweener t in tweens.ToArray())
            {
                if (!t.Update(Time.deltaTime))
                {
                    tweens.Remove(t);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Move(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
        {
            return new Tweener<Vector3>(target, getter, setter, end, duration, (a, b, t) => a + (b - a) * t, Vector3.Distance);
        }

        static Tweener Turn(Transform target, Func<Quaternion> getter, Action<Quaternion> setter, Vector3 end, float duration)
        {
            return new Tweener<Quaternion>(target, getter, setter, Quaternion.Euler(end), duration, Quaternion.Lerp, Quaternion.Angle);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Move(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Move(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Move(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, Vector3.one * endValue, duration);
        }

        /// <summary>
        /// Euler angles, turning the short way.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return Turn(target, () => target.rotation, q => target.rotation = q, endValue, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return Turn(target, () => target.localRotation, q => target.localRotation = q, endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new Tweener<Color>(target, () => target.color, c => target.color = c, endValue, duration,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
                (a, b) => Math.Abs(b.r - a.r) + Math.Abs(b.g - a.g) + Math.Abs(b.b - a.b) + Math.Abs(b.a - a.a));
        }

        public static Tweener DOFieldOfView(this Camera target, float endValue, float duration)
        {
            return new Tweener<float>(target, () => target.fieldOfView, f => target.fieldOfView = f, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => Math.Abs(b - a));
        }
    }
}
