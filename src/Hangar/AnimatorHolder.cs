/*
 * Sends show and hide requests to an ElementAnimator on the same object when one exists, and
 * otherwise switches the object active or inactive.
 */
using UnityEngine;

namespace Hangar
{
    public class AnimatorHolder : MonoBehaviour
    {
        protected ElementAnimator animator;

        /// <summary>
        /// Can be called again: the lookup runs only while no animator is held, and the animator is
        /// initialised with false on every call. Until Init runs, every method takes the SetActive
        /// fallback.
        /// </summary>
        public virtual void Init()
        {
            if (animator == null)
            {
                animator = GetComponent<ElementAnimator>();
            }

            if (animator != null)
            {
                animator.Init(false);
            }
        }

        public virtual void Show()
        {
            if (animator != null)
            {
                animator.Show();
            }
            else
            {
                gameObject.SetActive(true);
            }
        }

        public virtual void InstantShow()
        {
            if (animator != null)
            {
                animator.InstantShow();
            }
            else
            {
                gameObject.SetActive(true);
            }
        }

        public virtual void Hide()
        {
            if (animator != null)
            {
                animator.Hide();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public virtual void InstantHide()
        {
            if (animator != null)
            {
                animator.InstantHide();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
