/*
 * Fades a death message in and out, with a duration scaled by how far alpha still has to travel.
 * From alpha 0.4, Show takes (1 − 0.4) × 0.7 = 0.42 s, so an interrupted fade resumes at the same
 * rate.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class DeathMessage : MonoBehaviour
    {
        private static float showSpeed = 0.7f;

        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private Text message;
        [SerializeField] private string blank;

        private bool active;
        private Tween showTween;

        public void Show(string name)
        {
            if (showTween != null) showTween.Kill();

            if (string.IsNullOrEmpty(name))
            {
                // An empty or null killer name falls back to the localized "you died" text in
                // upper case.
                message.text = Dordevel.Localizator.s("you died").ToUpper();
            }
            else
            {
                // The blank format gets the killer's name as {0} and the localized "killed by" as
                // {1}.
                message.text = Dordevel.LocalizeText.FirstLetterToUpper(string.Format(blank, name, Dordevel.Localizator.s("killed by")));
            }

            gameObject.SetActive(true);
            showTween = canvasGroup.DOFade(1f, (1f - canvasGroup.alpha) * showSpeed);
        }

        public void Hide()
        {
            if (showTween != null) showTween.Kill();

            showTween = canvasGroup.DOFade(0f, canvasGroup.alpha * showSpeed);
            // The object is deactivated only after the fade-out ends; Show activates it again.
            showTween.onComplete = () => { gameObject.SetActive(false); };
        }
    }
}
