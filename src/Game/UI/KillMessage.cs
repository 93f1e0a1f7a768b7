using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// Names the unit the player has just destroyed, then fades out after showTime seconds.
    /// </summary>
    public class KillMessage : MonoBehaviour
    {
        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private Text message;
        [SerializeField] private string blank = "{1} {0}";
        [SerializeField] private float showTime = 2f;

        private Sequence showSequence;

        public void Show(string victim)
        {
            // A kill while the last notice still shows replaces it and starts its time again.
            if (showSequence != null) showSequence.Kill();

            message.text = Dordevel.LocalizeText.FirstLetterToUpper(string.Format(blank, victim, Dordevel.Localizator.s("you killed")));
            canvasGroup.alpha = 1f;
            gameObject.SetActive(true);

            showSequence = DOTween.Sequence();
            showSequence.AppendInterval(showTime);
            showSequence.Append(canvasGroup.DOFade(0f, 0.5f));
            showSequence.OnComplete(() => { gameObject.SetActive(false); });
        }
    }
}
