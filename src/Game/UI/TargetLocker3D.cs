using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// A marker on the ground under a unit: it follows its target and fills as its callback tells,
    /// from 0 to 1.
    /// </summary>
    public class TargetLocker3D : MonoBehaviour
    {
        private const float ShowTime = 0.2f;

        [SerializeField] private Image fill;

        private Func<float> getFill;
        private DestroyableObject target;
        private Tween showTween;

        public void Init(Func<float> getFill)
        {
            this.getFill = getFill;
        }

        public void Show(DestroyableObject target)
        {
            this.target = target;
            showTween.Kill();
            gameObject.SetActive(true);
            transform.localScale = Vector3.zero;
            showTween = transform.DOScale(1f, ShowTime);
            LateUpdate();
        }

        /// <summary>
        /// The marker shrinks where it is, then goes.
        /// </summary>
        public void Hide()
        {
            target = null;
            showTween.Kill();
            showTween = transform.DOScale(0f, ShowTime).OnComplete(() => { gameObject.SetActive(false); });
        }

        public void InstantHide()
        {
            target = null;
            showTween.Kill();
            gameObject.SetActive(false);
        }

        private void LateUpdate()
        {
            if (target == null)
            {
                return;
            }

            transform.position = target.Center;
            fill.fillAmount = getFill();
        }
    }
}
