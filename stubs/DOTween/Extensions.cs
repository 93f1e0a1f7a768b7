// Stands in for DOTween's TweenSettingsExtensions and TweenExtensions: the chain setters, Sequence building and control.
using System;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        // -1 loops forever (inside a Sequence a nested tween plays once); only before the tween starts.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && t.active && !t.started)
            {
                t.loops = loops == 0 ? 1 : loops;
            }
            return t;
        }

        // true: the tween runs on unscaled time, ignoring Time.timeScale.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null && t.active)
            {
                t.independentUpdate = isIndependentUpdate;
            }
            return t;
        }

        // The tween stops silently once its target (a Unity object) is destroyed.
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null && t.active)
            {
                t.target = target;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onComplete = action;
            }
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && s.active)
            {
                s.Add(t, s.duration);
            }
            return s;
        }

        // At the time of the last tween, callback or interval added.
        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null && s.active)
            {
                s.Add(t, s.LastInsert);
            }
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null && s.active)
            {
                s.AddInterval(Math.Max(0f, interval));
            }
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && s.active && callback != null)
            {
                s.AddCallback(callback, s.duration);
            }
            return s;
        }
    }

    public static class TweenExtensions
    {
        // complete: jump to the end first, calling OnComplete. A tween nested in a Sequence can't be killed alone.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.sequenceParent != null)
            {
                return;
            }
            if (complete)
            {
                t.CompleteNow();
            }
            if (t.active)
            {
                t.KillNow();
            }
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.complete)
            {
                t.playing = true;
            }
            return t;
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.playing && !t.complete;
        }

        public static bool IsComplete(this Tween t)
        {
            return t != null && t.active && t.complete;
        }
    }
}
