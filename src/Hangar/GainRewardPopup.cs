/*
 * Popup that shows one LevelReward with a pop-in animation and, for case rewards, opens the case
 * when it is dismissed. Show takes the reward from args[0] and closes at once if there is none.
 * Refresh shows the one field that fits the reward type and restarts a DOTween scale sequence.
 * Click first completes a running animation, and only a later click closes the popup.
 */
using Data;
using DG.Tweening;
using Hangar.CasePanel;
using Hangar.LevelRewards;
using PlayerInfo;
using UnityEngine;
using Dordevel.UI;

namespace Hangar
{
    public class GainRewardPopup : AbstractPopup
    {
        [SerializeField] LevelRewards.RewardField caseField;
        [SerializeField] LevelRewards.RewardField unitField;
        [SerializeField] LevelRewards.RewardField unitExpirienceField;
        [SerializeField] LevelRewards.RewardField mapField;
        [SerializeField] LevelRewards.RewardField moneyField;
        [SerializeField] Transform animationTarget;

        private Sequence showAnimation;

        private LevelReward levelReward;

        public override void Show(object[] args = null)
        {
            base.Show(args);
            // Only a LevelReward in the first argument is accepted; anything else, including no
            // args at all, closes the popup without drawing.
            if (args != null && args.Length > 0 && args[0] is LevelReward)
            {
                levelReward = (LevelReward)args[0];
                Refresh();
            }
            else
                OnBackPressed();
        }

        public void Refresh()
        {
            // All fields are hidden first, so a reused popup shows only the current reward.
            caseField.Hide();
            unitField.Hide();
            unitExpirienceField.Hide();
            mapField.Hide();
            moneyField.Hide();

            switch (levelReward.Type)
            {
                case LevelReward.RewardType.Case:
                    caseField.Show(0.0f, levelReward);
                    break;
                case LevelReward.RewardType.Unit:
                    levelReward.GetUnit(out PlayerInfo.Units.Unit unit, out int experience);
                    // A unit reward that carries experience shows the experience field; one with
                    // no experience shows the unit itself.
                    if (experience > 0)
                        unitExpirienceField.Show(0.0f, levelReward);
                    else
                        unitField.Show(0.0f, levelReward);
                    break;
                case LevelReward.RewardType.Map:
                    mapField.Show(0.0f, levelReward);
                    break;
                case LevelReward.RewardType.Money:
                    moneyField.Show(0.0f, levelReward);
                    break;
            }

            // The scale starts at zero, waits 0.3 s, overshoots to 1.1 over 0.3 s and settles at
            // 1.0 over 0.1 s, 0.7 s in all.
            animationTarget.localScale = Vector3.zero;

            if (showAnimation != null)
                showAnimation.Kill(false);

            showAnimation = DOTween.Sequence();
            showAnimation.AppendInterval(0.3f);
            showAnimation.Append(animationTarget.DOScale(1.1f, 0.3f));
            showAnimation.Append(animationTarget.DOScale(1.0f, 0.1f));
            showAnimation.OnComplete(() =>
            {
                // Sets the scale to exactly one, also when Click completes the sequence early.
                animationTarget.localScale = Vector3.one;
            });
        }

        public void Click()
        {
            if (showAnimation != null && showAnimation.IsActive() && showAnimation.IsPlaying())
            {
                // Kill(true) jumps to the end and runs OnComplete. The click is used up here, so
                // the first tap skips the animation and the next one closes the popup.
                showAnimation.Kill(true);
                return;
            }
            OnBackPressed();

            if (levelReward.Type == LevelReward.RewardType.Case)
            {
                // Instant case 0 is the fallback. Indexes from 1 up are searched for a case whose
                // Name equals the reward's Value, and the first match wins.
                Case selectedCase = PlayerCases.GetInstantCase(0);
                for (int i = 1; i < PlayerCases.InstantCaseCount; i++)
                {
                    Case currentCase = PlayerCases.GetInstantCase(i);
                    if (currentCase != null && currentCase.Name == levelReward.Value)
                    {
                        selectedCase = currentCase;
                        break;
                    }
                }
                if (selectedCase != null)
                    ScreenController.Show<CaseOpen>(new object[] { PlayerCases.OpenInstantCase(selectedCase), selectedCase });
            }
        }

        public override void Hide(System.Action onHideCallback)
        {
            base.Hide(onHideCallback);
            caseField.Hide();
            unitField.Hide();
            unitExpirienceField.Hide();
            mapField.Hide();
        }
    }
}
