// Stand-in for DOTween's DG.Tweening.Tween, Tweener and Sequence: a value moved from its start
// (read when the tween first runs) to its end over its duration, with ease, loops and callbacks.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal bool hasTarget, relative, started, killed;
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = DOTween.defaultEaseType;
        internal Sequence parent;
        internal Action onUpdate, onComplete;

        protected Tween(float duration)
        {
            this.duration = duration;
            DOTween.Add(this);
        }

        public void Kill()
        {
            killed = true;
        }

        public float Duration()
        {
            return loops < 0 ? float.PositiveInfinity : duration * loops;
        }

        internal abstract void Startup();
        internal abstract void Render(float position);

        bool Finished(float time)
        {
            return duration <= 0 || (loops >= 0 && time + 1e-4f >= duration * loops);
        }

        // Puts the tween at a time from its start (loops included); a destroyed target stops it.
        internal void Goto(float time)
        {
            if (killed || (hasTarget && target == null)) { killed = true; return; }
            if (!started) { started = true; Startup(); }
            int loop = Finished(time) ? Math.Max(loops, 1) - 1 : (int)(time / duration);
            float p = Finished(time) ? 1 : (time - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1 - p;
            Render(Eases.Evaluate(ease, p));
        }

        // One frame of a top-level tween; true when it is done.
        internal bool Step(float deltaTime)
        {
            try
            {
                elapsed += deltaTime;
                Goto(elapsed);
                if (killed) return true;
                onUpdate?.Invoke();
                if (!Finished(elapsed)) return false;
                onComplete?.Invoke();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("DOTween: tween stopped: " + e.Message);
            }
            return true;
        }
    }

    public abstract class Tweener : Tween
    {
        protected Tweener(float duration) : base(duration) { }
    }

    class TweenerCore<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        T startValue, endValue;

        internal TweenerCore(Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add) : base(duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
            this.add = add;
        }

        internal override void Startup()
        {
            startValue = getter();
            if (relative) endValue = add(startValue, endValue);
        }

        internal override void Render(float position)
        {
            setter(lerp(startValue, endValue, position));
        }
    }

    public class Sequence : Tween
    {
        readonly List<(float start, Tween tween)> items = new List<(float, Tween)>();
        float lastStart;

        internal Sequence() : base(0)
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween tween)
        {
            return Insert(duration, tween);
        }

        public Sequence Join(Tween tween)
        {
            return Insert(lastStart, tween);
        }

        public Sequence Insert(float atPosition, Tween tween)
        {
            tween.parent = this;
            items.Add((atPosition, tween));
            lastStart = atPosition;
            // In this stub, a nested tween with loops set to -1 makes the sequence's duration
            // infinite. DOTween does not apply infinite loops to a nested tween; such a tween
            // plays only one loop.
            duration = Math.Max(duration, atPosition + tween.Duration());
            return this;
        }

        internal override void Startup() { }

        // Tweens still ahead go back to their start (latest first), tweens passed go to their end
        // (earliest first), then the running ones are placed, so each value shows the nearest tween.
        internal override void Render(float position)
        {
            float time = position * duration;
            // Nested tweens are only placed by these Goto calls and are never stepped, so their
            // OnUpdate and OnComplete callbacks never run here. In DOTween, the callbacks of
            // tweens nested in a sequence do fire.
            for (int i = items.Count - 1; i >= 0; i--)
                if (time < items[i].start && items[i].tween.started) items[i].tween.Goto(0);
            foreach (var (start, tween) in items)
                if (time >= start + tween.Duration()) tween.Goto(tween.Duration());
            foreach (var (start, tween) in items)
                if (time >= start && time < start + tween.Duration()) tween.Goto(time - start);
        }
    }
}
