/*
 * Post-battle reward window held as a single instance, which is found in the scene or loaded from
 * Resources on first Show. Show counts three stat values up from zero and then lets Click drive a
 * step counter. Step 0 is the count-up, step 1 means the stats are shown, and with a case, step 2
 * is the case reveal and step 3 means it is done. Each click either finishes the running
 * animation, moves to the case reveal, or hides the window and invokes onClose.
 */
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// Window that animates battle stats and, when given a case, reveals the case reward.
    /// </summary>
    public class BattleReward : Hangar.AnimatorHolder
    {
        [SerializeField] private Image caseIcon;
        [SerializeField] private CanvasGroup expObject;
        [SerializeField] private Text winLable;
        [SerializeField] private Text winValue;
        [SerializeField] private Text killsValue;
        [SerializeField] private Text damageValue;

        private static BattleReward instance;

        private Action onClose;
        private Sequence showSequence;
        private Case @case;
        private int[] values;
        private int step;

        private static void CheckInstance()
        {
            if (instance != null) return;

            instance = FindObjectOfType<BattleReward>();
            if (instance == null)
            {
                // Init runs only for a freshly loaded instance, not for one already found in the
                // scene.
                instance = Instantiate(Resources.Load<BattleReward>("BattleReward"));
                instance.Init();
            }
        }

        public static void Show(Case @case, bool winState, int[] values, Action onClose)
        {
            CheckInstance();
            // The values array must hold at least three entries: the win value, kills and damage,
            // in that order.
            instance.ShowWindow(@case, winState, values, onClose);
        }

        private void ShowWindow(Case @case, bool winState, int[] values, Action onClose)
        {
            this.onClose = onClose;
            this.@case = @case;
            this.values = values;

            if (@case != null)
                caseIcon.sprite = @case.Icon;

            // The case icon stays hidden until ShowCase, even when a case is given.
            caseIcon.gameObject.SetActive(false);

            var winKeyValue = winState ? "win" : "match_over";
            var caption = Dordevel.Localizator.s(winKeyValue);
            winLable.text = char.ToUpper(caption[0]) + caption.Substring(1);

            winValue.text = "0";
            killsValue.text = "0";
            damageValue.text = "0";
            expObject.alpha = 0;

            // Resets the click flow so a reused instance starts from the count-up again.
            step = 0;
            ShowExp();
        }

        private void ShowExp()
        {
            if (showSequence != null) showSequence.Kill();
            showSequence = DOTween.Sequence();
            showSequence.Append(expObject.DOFade(1f, 0.2f));
            showSequence.Append(DOVirtual.Float(0f, values[0], 2f, (float val) => winValue.text = val.ToString("F0")));
            showSequence.Join(DOVirtual.Float(0f, values[1], 2f, (float val) => killsValue.text = val.ToString("F0")));
            showSequence.Join(DOVirtual.Float(0f, values[2], 2f, (float val) => damageValue.text = val.ToString("F0")));
            // Runs independently of Time.timeScale, so the window still animates while the game is
            // paused.
            showSequence.SetUpdate(true);
            showSequence.OnComplete(ShowExpComplete);
        }

        private void ShowCase()
        {
            if (showSequence != null) showSequence.Kill();
            showSequence = DOTween.Sequence();
            caseIcon.gameObject.SetActive(true);
            showSequence.Append(expObject.DOFade(0f, 0.2f));
            // Scale is set to zero before the tween so the icon grows from nothing to full size.
            caseIcon.rectTransform.localScale = Vector3.zero;
            showSequence.Append(caseIcon.rectTransform.DOScale(1f, 0.5f));
            showSequence.SetUpdate(true);
            showSequence.OnComplete(() =>
            {
                expObject.alpha = 0f;
                step++;
                // Snaps the icon to full scale and moves to step 3, where the next click closes
                // the window.
                caseIcon.rectTransform.localScale = Vector3.one;
            });
        }

        public void Click()
        {
            if (step == 0)
            {
                // Kill(true) completes the sequence, which runs ShowExpComplete and advances to
                // step 1. A click at step 0 with nothing playing does nothing.
                if (showSequence != null && showSequence.IsActive() && showSequence.IsPlaying())
                {
                    showSequence.Kill(true);
                    return;
                }
            }
            else if (@case != null && (step == 1 || step == 2))
            {
                if (step == 1)
                {
                    step++;
                    ShowCase();
                    return;
                }
                else if (showSequence != null && showSequence.IsActive() && showSequence.IsPlaying())
                {
                    // Jumps to the end of the animation and stops its tweens.
                    showSequence.Kill(true);
                    return;
                }
                else
                {
                    Hide();
                    if (onClose != null) onClose();
                    return;
                }
            }
            else
            {
                // Reached at step 1 without a case and at step 3 after the reveal; both hide the
                // window and notify the caller.
                Hide();
                if (onClose != null) onClose();
            }
        }

        private void ShowExpComplete()
        {
            expObject.alpha = 1f;
            // Replaces the tween's rounded text with the exact integers, including after the
            // count-up is skipped.
            winValue.text = values[0].ToString();
            killsValue.text = values[1].ToString();
            damageValue.text = values[2].ToString();
            step++;
        }
    }
}
