// Stands in for DOTween's ShortcutExtensions on Transform, RectTransform and CanvasGroup (DOMove, DOLocalMove, DORotate, DOLocalRotate, DOScale, DOAnchorPos, DOAnchorPosX, DOFade, DOColor).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Unlike DOTween's DOMove, DOLocalMove, DOAnchorPos and DOAnchorPosX, these take no
        /// snapping argument, so values are never rounded to whole numbers.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.position, x => target.position = x, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration).SetTarget(target);
        }

        // Euler angles reached by the shortest path (DOTween's RotateMode.Fast).
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return Rotate(() => target.rotation, x => target.rotation = x, endValue, duration).SetTarget(target);
        }

        /// <summary>
        /// There is no RotateMode argument here, as DOTween's DORotate and DOLocalRotate have; the
        /// end rotation is always reached by the shortest path.
        /// </summary>
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return Rotate(() => target.localRotation, x => target.localRotation = x, endValue, duration).SetTarget(target);
        }

        /// <summary>
        /// Only the uniform float form is here; DOTween also has a DOScale overload that takes a
        /// Vector3.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.localScale, x => target.localScale = x, new Vector3(endValue, endValue, endValue), duration).SetTarget(target);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration).SetTarget(target);
        }

        // Only x moves; y stays as the target has it.
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            DOSetter<Vector2> setX = v =>
            {
                var p = target.anchoredPosition;
                p.x = v.x;
                target.anchoredPosition = p;
            };
            return DOTween.Make<Vector2, Vector2, VectorOptions>(() => target.anchoredPosition, setX, s => t => new Vector2(s.x + (endValue - s.x) * t, s.y), duration).SetTarget(target);
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this UnityEngine.UI.Graphic target, Color endValue, float duration)
        {
            return DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        }

        static TweenerCore<Quaternion, Vector3, QuaternionOptions> Rotate(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration)
        {
            var end = Quaternion.Euler(endValue);
            return DOTween.Make<Quaternion, Vector3, QuaternionOptions>(getter, setter, s => t => Quaternion.Slerp(s, end, t), duration);
        }
    }
}
