// Stands in for DOTween's static entry points: DOTween (Sequence, To, KillAll) and DOVirtual (DelayedCall, Float).
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return TweenManager.Register(new Sequence());
        }

        // Kills every tween (completing them first if asked) and answers how many there were.
        public static int KillAll(bool complete = false)
        {
            return TweenManager.KillAll(complete);
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make<float, float, FloatOptions>(getter, setter, s => t => s + (endValue - s) * t, duration);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Make<Vector2, Vector2, VectorOptions>(getter, setter, s => t => s + (endValue - s) * t, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Make<Vector3, Vector3, VectorOptions>(getter, setter, s => t => s + (endValue - s) * t, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Make<Color, Color, ColorOptions>(getter, setter, s => t => s + (endValue - s) * t, duration);
        }

        internal static TweenerCore<T1, T2, TOptions> Make<T1, T2, TOptions>(DOGetter<T1> getter, DOSetter<T1> setter, Func<T1, Func<float, T1>> begin, float duration) where TOptions : struct
        {
            return TweenManager.Register(new TweenerCore<T1, T2, TOptions>(getter, setter, begin, duration));
        }
    }

    public static class DOVirtual
    {
        // A sequence of one interval whose step complete calls back: with SetLoops(-1) it calls back every delay.
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var s = DOTween.Sequence();
            s.AddInterval(Math.Max(0f, delay));
            s.onStepComplete = callback;
            s.independentUpdate = ignoreTimeScale;
            return s;
        }

        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float value = from;
            return DOTween.To(() => value, x =>
            {
                value = x;
                onVirtualUpdate(x);
            }, to, duration);
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>
    /// These option structs are empty here, whereas DOTween's carry settings such as snapping, or
    /// alpha only for colours, so no such option exists on these tweens.
    /// </summary>
    public struct FloatOptions
    {
    }

    public struct VectorOptions
    {
    }

    public struct QuaternionOptions
    {
    }

    public struct ColorOptions
    {
    }
}
