/*
 * Plays the reveal of a case's rewards as a chain of tween stages, held one at a time in
 * showSequence. The closed case scales in, a tap opens it, and each reward then pops out of the
 * case and flies to a slot in turn. Finally the case and all reward fields slide to their final
 * layout and the get button appears. Each stage kills the previous sequence before building its
 * own, and the OnComplete of one stage starts the next. The flags openCaseNext and animationOver
 * tell NextStep what a tap should start, and Show expects the reward as args[0] and the Case as
 * args[1].
 */
using System;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using Hangar;
using Hangar.CasePanel;
using PlayerInfo;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;
using Dordevel.UI;

namespace Hangar.CasePanel
{
    public class CaseOpen : AbstractPopup
    {
        [SerializeField] private Image caseIcon;
        
        [SerializeField] private RewardField unitsExpField;
        [SerializeField] private RewardField coinsField;
        [SerializeField] private RewardField crystalField;
        [SerializeField] private RewardField skinField;

        [SerializeField] private GameObject getButton;
        [SerializeField] private GameObject getTitle;

        [SerializeField] private Vector2 openedCasePosition;
        [SerializeField] private Vector2 fieldsPosition;

        private PlayerCases.CaseReward reward;
        private Case caseInfo;

        private int rewardsShowed;
        private Sequence showSequence;
        private bool openCaseNext;
        private bool animationOver;
        
        public override void Init()
        {
            base.Init();
            InstantHide();
        }

        public override void Show(object[] args = null)
        {
            if (args == null)
            {
                InstantHide();
                return;
            }

            if (args.Length > 0)
            {
                // Both values are read by every later stage, so they must be in place before
                // StartAnimation runs.
                reward = args[0] as PlayerCases.CaseReward;
            }
            
            if (args.Length > 1)
            {
                caseInfo = args[1] as Case;
            }

            base.Show(args);
            
            StartAnimation();
        }

        private void StartAnimation()
        {
            // Resets all reveal state so a reused popup starts from the closed case with every
            // reward field and the get button hidden.
            rewardsShowed = 0;
            
            unitsExpField.gameObject.SetActive(false);
            coinsField.gameObject.SetActive(false);
            crystalField.gameObject.SetActive(false);
            skinField.gameObject.SetActive(false);
            
            getButton.SetActive(false);
            getTitle.SetActive(false);

            openCaseNext = false;
            animationOver = false;
            
            ShowCase();
        }

        public void ShowCase()
        {
            caseIcon.sprite = caseInfo.Icon;

            // The case starts centred horizontally at the opened height and at zero scale, then
            // grows to full size after a 0.2 s pause.
            caseIcon.rectTransform.anchoredPosition = new Vector2(0, openedCasePosition.y);
            caseIcon.rectTransform.localScale = Vector3.zero;

            if (showSequence != null)
            {
                showSequence.Kill();
            }
            
            showSequence = DOTween.Sequence();
            showSequence.AppendInterval(0.2f);
            showSequence.Append(caseIcon.rectTransform.DOScale(1f, 0.5f));
            showSequence.OnComplete(() =>
            {
                caseIcon.rectTransform.localScale = Vector3.one;
                // Only after the scale-in finishes does a tap open the case, through NextStep.
                openCaseNext = true;
            });
        }
        
        public void OpenCase()
        {
            if (showSequence != null)
            {
                showSequence.Kill();
            }

            SoundManager.Play("loot-box-open", false);
            
            showSequence = DOTween.Sequence();
            // The open sprite is swapped in halfway through the 0.25 s pulse. OnComplete sets it
            // again in case a tap ends the sequence early.
            showSequence.Append(DOVirtual.DelayedCall(0.25f, () =>
            {
                caseIcon.sprite = caseInfo.IconOpen;
            }));
            
            // Join runs the grow to 1.1 together with the 0.25 s delayed call, and the next Append
            // shrinks back to 1 over 0.1 s.
            showSequence.Join(caseIcon.rectTransform.DOScale(1.1f, 0.25f));
            showSequence.Append(caseIcon.rectTransform.DOScale(1f, 0.1f));
            
            showSequence.OnComplete(() =>
            {
                caseIcon.rectTransform.localScale = Vector3.one;
                caseIcon.sprite = caseInfo.IconOpen;
                
                ShowNextReward();
            });
            
            // Cleared at once so further taps during the opening do not restart it.
            openCaseNext = false;
        }

        public void ShowNextReward()
        {
            // One reward is shown per call; when rewardsShowed reaches LootCount the chain ends
            // with the final layout.
            if (rewardsShowed >= reward.LootCount)
            {
                PlaceToEndPositions();
                return;
            }

            RectTransform rewardTransform = null;

            // Money rewards come first in list order, and the skin, if any, takes the index after
            // them.
            if (rewardsShowed < reward.Money.Count)
            {
                switch (reward.Money[rewardsShowed].Type)
                {
                    case Money.Param.Experience:
                        rewardTransform = unitsExpField.GetComponent<RectTransform>();
                        unitsExpField.Show(reward.Money[rewardsShowed].Value.ToString(), Data.UnitsInfo.GetUnit(reward.UnitName).Icon);
                        break;
            
                    case Money.Param.Money:
                        rewardTransform = coinsField.GetComponent<RectTransform>();
                        coinsField.Show(reward.Money[rewardsShowed].Value.ToString());
                        break;
                    
                    case Money.Param.PremiumMoney:
                        rewardTransform = crystalField.GetComponent<RectTransform>();
                        crystalField.Show(reward.Money[rewardsShowed].Value.ToString());
                        break;
                }
            }
            else if (reward.HasSkin)
            {
                rewardTransform = skinField.GetComponent<RectTransform>(); 
                // The skin field keeps its text and only gets the unit's icon.
                skinField.Show(null, Data.UnitsInfo.GetUnit(reward.SkinUnitName).Icon);
            }
            
            // Incrementing first makes rewardsShowed - 1 the index of this reward, so slots step
            // 135 units right of fieldsPosition: the third reward (index 2) ends 270 to the right.
            rewardsShowed++;
            var endPosition = fieldsPosition;
            endPosition.x += 135f * (rewardsShowed - 1);
            
            rewardTransform.localScale = Vector3.zero;
            // Each reward starts at zero scale on the case, ordered just after the case icon among
            // its siblings so it draws over it.
            rewardTransform.anchoredPosition = new Vector2(0, caseIcon.rectTransform.anchoredPosition.y);
            rewardTransform.SetSiblingIndex(caseIcon.rectTransform.GetSiblingIndex() + rewardsShowed);
            rewardTransform.gameObject.SetActive(true);
            
            if (showSequence != null)
            {
                showSequence.Kill();
            }

            showSequence = DOTween.Sequence();
            showSequence.AppendInterval(0.2f);
            showSequence.AppendCallback(() =>
            {
                SoundManager.Play("swing-b-strong-02", false);
            });
            // After a 0.2 s pause and the sound, the reward grows to 2.2 in 0.5 s and holds for
            // 0.2 s. It then shrinks to 0.5 while flying to its slot in the same 0.5 s.
            showSequence.Append(rewardTransform.DOScale(2.2f, 0.5f));
            showSequence.AppendInterval(0.2f);
            showSequence.Append(rewardTransform.DOScale(0.5f, 0.5f));
            showSequence.Join(rewardTransform.DOAnchorPos(endPosition, 0.5f));
            showSequence.OnComplete(() =>
            {
                // Final values are set exactly, then this handler starts the next reward, which
                // chains the stages until all are shown.
                rewardTransform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                rewardTransform.anchoredPosition = endPosition;
                ShowNextReward();
            });
        }

        public void PlaceToEndPositions()
        {
            if (showSequence != null)
            {
                showSequence.Kill();
            }
            
            showSequence = DOTween.Sequence();
            // Every Join below attaches to this case move, so all fields grow to full size and
            // slide into place during the same 0.5 s.
            showSequence.AppendInterval(0.3f);
            showSequence.Append(caseIcon.rectTransform.DOAnchorPos(openedCasePosition, 0.5f));

            for (int i = 0; i < reward.Money.Count; i++)
            {
                RectTransform rewardTransform = null;
                switch (reward.Money[i].Type)
                {
                    case Money.Param.Experience:
                        rewardTransform = unitsExpField.GetComponent<RectTransform>();
                        break;
            
                    case Money.Param.Money:
                        rewardTransform = coinsField.GetComponent<RectTransform>();
                        break;
                    
                    case Money.Param.PremiumMoney:
                        rewardTransform = crystalField.GetComponent<RectTransform>();
                        break;
                }

                var endPosition = fieldsPosition;
                // Slots are 300 apart and centred on fieldsPosition.x: with LootCount 3, indices
                // 0, 1 and 2 get offsets -300, 0 and +300.
                endPosition.x += (i - (reward.LootCount - 1.0f) / 2.0f) * 300f;
                showSequence.Join(rewardTransform.DOScale(1.0f, 0.5f));   
                showSequence.Join(rewardTransform.DOAnchorPos(endPosition, 0.5f));
            }

            var skinRect = skinField.GetComponent<RectTransform>();
            var endSkinPosition = fieldsPosition;
            // The skin takes the slot after the money rewards; without a skin it is still tweened
            // but stays inactive from StartAnimation.
            endSkinPosition.x += (reward.Money.Count - (reward.LootCount - 1.0f) / 2.0f) * 300f;
            showSequence.Join(skinRect.DOScale(1.0f, 0.5f));
            showSequence.Join(skinRect.DOAnchorPos(endSkinPosition, 0.5f));

            showSequence.OnComplete(() =>
            {
                // ShowGetButton clears animationOver and the next line sets it again, so it stays
                // true until the next tap, whose NextStep calls ShowGetButton once more and clears
                // it.
                ShowGetButton();
                animationOver = true;
                caseIcon.rectTransform.anchoredPosition = openedCasePosition;
            });
        }

        public void ShowGetButton()
        {
            getButton.SetActive(true);
            getTitle.SetActive(true);
            animationOver = false;
        }

        public void NextStep()
        {
            // A tap while a sequence is playing completes and kills it straight away, jumping to
            // the end of the current stage, and its completion handler may start the next stage.
            if (showSequence != null && 
                showSequence.IsActive() && 
                showSequence.IsPlaying() && 
                !showSequence.IsComplete())
            {
                showSequence.Kill(true);
            }
            
            // The kill above may just have set openCaseNext, so one tap during the scale-in both
            // finishes it and opens the case; a tap during a reward flight finishes that reward
            // and starts the next.
            if (openCaseNext)
            {
                OpenCase();
            }

            if (animationOver)
            {
                ShowGetButton();
            }
        }
        
        public override void Hide(Action onHideCallback)
        {
            if (showSequence != null && showSequence.IsActive())
            {
                // Killed without completing, so its OnComplete starts no next stage after the
                // popup hides.
                showSequence.Kill();
            }
            
            base.Hide(onHideCallback);
        }
    }
}
