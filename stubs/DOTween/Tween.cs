// Stands in for DOTween's tween types (Tween, Tweener, TweenerCore, Sequence) and its callback and getter/setter delegates.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    // A tween's time runs over its loops; Goto moves it there, setting values and calling callbacks on the way.
    public abstract class Tween
    {
        internal const double Eps = 1e-4;

        public TweenCallback onComplete;
        internal TweenCallback onStepComplete;
        internal object target;
        internal bool independentUpdate;
        internal bool autoKill = true;
        internal int loops = 1;
        internal double duration;
        internal bool active = true;
        internal bool playing = true;
        internal bool complete;
        internal bool started;
        internal bool failed;
        internal Sequence sequenceParent;
        internal double elapsed;
        int completedLoops;

        internal double FullDuration
        {
            get { return loops < 0 ? double.PositiveInfinity : duration * loops; }
        }

        // A tween whose target is a destroyed Unity object (DOTween's safe mode stops it silently).
        internal bool DeadTarget
        {
            get { return target is UnityEngine.Object o && !o; }
        }

        internal abstract void Startup();

        // Sets the values for a time within one loop.
        internal abstract void Render(double local, bool callbacks);

        // Back to the start of a loop, start values set again (a restarting loop).
        internal virtual void Rewind()
        {
            elapsed = 0;
            completedLoops = 0;
            complete = false;
        }

        // Step completes and sequence callbacks run only when `callbacks`; OnComplete always runs on completion.
        internal void Goto(double to, bool callbacks)
        {
            if (!started)
            {
                started = true;
                if (loops < 0 && duration <= 0)
                {
                    loops = 1;
                }
                Startup();
            }
            double full = FullDuration;
            to = Math.Max(0, to);
            if (to >= full - Eps)
            {
                to = full;
            }
            int loopsDone = to >= full ? loops : (int)Math.Floor((to + Eps) / duration);
            while (completedLoops < loopsDone)
            {
                Render(duration, callbacks);
                completedLoops++;
                if (callbacks && onStepComplete != null)
                {
                    Call(onStepComplete);
                }
                if (!active)
                {
                    return;
                }
                if (loops < 0 || completedLoops < loops)
                {
                    int kept = completedLoops;
                    Rewind();
                    completedLoops = kept;
                }
            }
            elapsed = to;
            if (to >= full)
            {
                complete = true;
                if (onComplete != null)
                {
                    Call(onComplete);
                }
                return;
            }
            Render(to - completedLoops * duration, callbacks);
        }

        // Jumps to the end (no effect on infinite loops), calling OnComplete but no internal callbacks.
        internal void CompleteNow()
        {
            if (active && !complete && loops >= 0)
            {
                Goto(FullDuration, false);
            }
        }

        internal void KillNow()
        {
            active = false;
            playing = false;
            TweenManager.Remove(this);
        }

        internal static void Call(TweenCallback callback)
        {
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("DOTween callback error: " + e);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        // DOTween's default ease, OutQuad.
        internal static float Ease(float t)
        {
            return -t * (t - 2f);
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            internal double at;
            internal Tween tween;
            internal TweenCallback callback;
            internal bool done;
        }

        readonly List<Item> items = new List<Item>();
        double lastInsert;

        internal void Add(Tween t, double at)
        {
            if (t == null || !t.active || t.sequenceParent != null || t.started)
            {
                return;
            }
            TweenManager.Detach(t);
            t.sequenceParent = this;
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            items.Add(new Item { at = at, tween = t });
            lastInsert = at;
            duration = Math.Max(duration, at + t.FullDuration);
        }

        internal void AddCallback(TweenCallback callback, double at)
        {
            items.Add(new Item { at = at, callback = callback });
            lastInsert = at;
            duration = Math.Max(duration, at);
        }

        internal void AddInterval(double interval)
        {
            lastInsert = duration;
            duration += interval;
        }

        internal double LastInsert
        {
            get { return lastInsert; }
        }

        internal override void Startup()
        {
        }

        // Nested tweens start when first reached, in the order they were added, and are skipped once complete.
        internal override void Render(double local, bool callbacks)
        {
            foreach (var item in items)
            {
                if (item.done || item.at > local + Eps)
                {
                    continue;
                }
                if (item.callback != null)
                {
                    item.done = true;
                    if (callbacks)
                    {
                        Call(item.callback);
                    }
                }
                else
                {
                    item.tween.Goto(local - item.at, callbacks);
                    item.done = item.tween.complete;
                }
                if (!active)
                {
                    return;
                }
            }
        }

        internal override void Rewind()
        {
            base.Rewind();
            for (int i = items.Count - 1; i >= 0; i--)
            {
                items[i].done = false;
                if (items[i].tween != null && items[i].tween.started)
                {
                    items[i].tween.Rewind();
                }
            }
        }

        internal void KillNested()
        {
            foreach (var item in items)
            {
                if (item.tween != null)
                {
                    item.tween.active = false;
                    item.tween.playing = false;
                    (item.tween as Sequence)?.KillNested();
                }
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // T1 is the value set on the target; T2 and TPlugOptions only name DOTween's plugin types.
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly DOGetter<T1> getter;
        readonly DOSetter<T1> setter;
        readonly Func<T1, Func<float, T1>> begin;
        Func<float, T1> evaluate;

        // begin receives the start value read when the tween starts and returns the value at an eased time.
        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, Func<T1, Func<float, T1>> begin, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.begin = begin;
            this.duration = Math.Max(0f, duration);
        }

        internal override void Startup()
        {
            if (DeadTarget)
            {
                return;
            }
            try
            {
                evaluate = begin(getter());
            }
            catch (Exception e)
            {
                Fail(e);
            }
        }

        internal override void Render(double local, bool callbacks)
        {
            if (evaluate == null || failed || DeadTarget)
            {
                return;
            }
            float t = duration <= 0 ? 1f : (float)Math.Min(1.0, local / duration);
            try
            {
                // Every tweener here eases with OutQuad, where DOTween applies each tween's own
                // ease, which SetEase sets.
                setter(evaluate(Ease(t)));
            }
            catch (Exception e)
            {
                Fail(e);
            }
        }

        internal override void Rewind()
        {
            base.Rewind();
            Render(0, false);
        }

        void Fail(Exception e)
        {
            failed = true;
            Console.Error.WriteLine("DOTween: a tween's target could not be read or set and the tween stops: " + e.Message);
        }
    }

    // The list of playing root tweens, advanced after each frame's Update.
    internal static class TweenManager
    {
        static readonly List<Tween> roots = new List<Tween>();

        static TweenManager()
        {
            UnityEngine.Host.UpdateStep += Update;
            UnityEngine.Host.OnReset += () => KillAll(false);
        }

        internal static T Register<T>(T t) where T : Tween
        {
            roots.Add(t);
            return t;
        }

        // A tween nested in a sequence is driven by it, no longer by the manager.
        internal static void Detach(Tween t)
        {
            roots.Remove(t);
        }

        internal static void Remove(Tween t)
        {
            roots.Remove(t);
            (t as Sequence)?.KillNested();
        }

        internal static int KillAll(bool complete)
        {
            var all = roots.ToArray();
            foreach (var t in all)
            {
                if (complete)
                {
                    t.CompleteNow();
                }
                if (t.active)
                {
                    t.KillNow();
                }
            }
            return all.Length;
        }

        static void Update()
        {
            foreach (var t in roots.ToArray())
            {
                if (!t.active || !t.playing)
                {
                    continue;
                }
                if (t.DeadTarget || t.failed)
                {
                    t.KillNow();
                    continue;
                }
                float dt = t.independentUpdate ? UnityEngine.Time.unscaledDeltaTime : UnityEngine.Time.deltaTime;
                t.Goto(t.elapsed + dt, true);
                if (t.active && t.complete)
                {
                    t.playing = false;
                    if (t.autoKill)
                    {
                        t.KillNow();
                    }
                }
            }
        }
    }
}
