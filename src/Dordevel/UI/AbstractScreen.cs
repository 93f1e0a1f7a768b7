using System;
using UnityEngine;

namespace Dordevel.UI
{
    /// <summary>
    /// A full screen for ScreenController. Showing and hiding go through the ElementAnimator on the
    /// same object; without one they toggle the GameObject.
    /// </summary>
    public abstract class AbstractScreen : MonoBehaviour, IScreen
    {
        protected ElementAnimator animator;

        /// <summary>
        /// Runs once, when the locator first hands the screen out.
        /// </summary>
        public virtual void Init()
        {
            animator = GetComponent<ElementAnimator>();
            if (animator != null)
            {
                animator.Init(true);
            }
        }

        public virtual void Show(object[] args = null)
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

        /// <summary>
        /// Coming back to this screen with the back key shows it again, with no arguments.
        /// </summary>
        public virtual void Return()
        {
            Show();
        }

        /// <summary>
        /// The callback runs once the screen is hidden; ScreenController shows the next screen from
        /// it.
        /// </summary>
        public virtual void Hide(Action onHideCallback)
        {
            if (animator != null)
            {
                animator.Hide(onHideCallback);
                return;
            }

            gameObject.SetActive(false);
            onHideCallback?.Invoke();
        }

        public virtual void Hide()
        {
            Hide(null);
        }

        public virtual void OnBackPressed()
        {
            ScreenController.GoBack();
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

        public string GetSceneName()
        {
            return gameObject.scene.name;
        }

        public virtual bool IsPopup()
        {
            return false;
        }

        public virtual bool IsPanel()
        {
            return false;
        }
    }
}
