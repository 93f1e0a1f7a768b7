/*
 * Popup that shortens the wait on one case, either by spending premium money to make it openable
 * at once or by a rewarded ad that moves its open time one hour earlier. Show takes the case row
 * and an open callback, and Refresh fills the title, icon and price from the row's remaining time.
 * Both boost paths store the new OpenAt through PlayerInfo.PlayerCases.CaseBoost and log an
 * analytics event. Once the case is ready, they hand the row to the callback.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Default.Utils;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;
using Dordevel.UI;

namespace Hangar.CasePanel
{
    public class CaseBoost : AbstractPopup
    {
        /// <summary>
        /// Price per second of remaining wait, rounded up: 1000 seconds left gives ceil(1.39) = 2.
        /// </summary>
        private const float boostPriceCoef = 0.0013888889f;

        [SerializeField] private Text title;
        
        [SerializeField] private Image icon;
        
        [SerializeField] private Timer caseTimer;

        [SerializeField] private Button moneyBoost;
        [SerializeField] private Button adBoost;
        
        [SerializeField] private PriceElement moneyBoostPrice;
        
        [SerializeField] private CanvasGroup adBoostInfo;
        [SerializeField] private CanvasGroup moneyBoostInfo;

        private PlayerInfo.PlayerCases.CaseRow @case;

        private Action<PlayerInfo.PlayerCases.CaseRow> onOpen;


        public override void Show(object[] args = null)
        {
            // With no arguments the popup hides itself at once instead of showing an empty panel.
            if (args == null)
            {
                InstantHide();
                return;
            }

            // A wrong type gives null through `as`, and Refresh then returns without touching the
            // view; a field is only overwritten when the array reaches its index, so a shorter
            // array keeps the value from an earlier Show.
            if (args.Length > 0)
            {
                @case = args[0] as PlayerInfo.PlayerCases.CaseRow;
            }

            if (args.Length > 1)
            {
                onOpen = args[1] as Action<PlayerInfo.PlayerCases.CaseRow>;
            }

            base.Show(args);
            Refresh();
        }

        private void Refresh()
        {
            if (@case == null)
            {
                return;
            }

            Case data = Data.CaseList.GetCase(@case.CaseID);
            title.text = Localizator.s(data.Name).ToUpper();
            icon.sprite = data.Icon;
            caseTimer.gameObject.active = false;

            // The shown price is computed once here; MoneyBoost recomputes it at click time, so
            // the charge follows the time left at that moment.
            TimeSpan time = @case.OpenAt - SynchronizedTime.Time;
            int cost = Mathf.CeilToInt(boostPriceCoef * (float) time.TotalSeconds);
            moneyBoostPrice.Show(cost);

            moneyBoost.interactable = true;
            adBoost.interactable = true;
            adBoostInfo.alpha = 1f;
            moneyBoostInfo.alpha = 1f;
        }

        public void MoneyBoost()
        {
            // The click is logged before any check, so it is recorded even when the boost is
            // refused.
            Amplitude.Instance.logEvent("case_boost_click", new Dictionary<string, object>()
            { { "from", "crystal" }
            });
            
            TimeSpan time = @case.OpenAt - SynchronizedTime.Time;
            // A case whose open time has already passed needs no boost, so nothing is charged.
            if (time.TotalSeconds < 0)
            {
                return;
            }
            
            int cost = Mathf.CeilToInt(boostPriceCoef * (float) time.TotalSeconds);
            if (!PlayerInfo.Money.Check(PlayerInfo.Money.Param.PremiumMoney, cost))
            {
                NotePopup.Show(
                    moneyBoost.transform.position, 
                    new Vector3(160, 60, 0), 
                    NotePopup.Allow.RightBottom,
                    Localizator.s("no_crystal").ToUpper()
                );
                return;
            }
            
            PlayerInfo.Money.Add(PlayerInfo.Money.Param.PremiumMoney, -cost);

            // Setting OpenAt to now makes the case openable, so Refresh then shows a price of
            // zero.
            @case.OpenAt = SynchronizedTime.Time;
            Refresh();
            PlayerInfo.PlayerCases.CaseBoost(@case);
                
            // time was measured before OpenAt changed, so time_left is the wait before the boost,
            // in whole minutes.
            Amplitude.Instance.logEvent("case_boost", new Dictionary<string, object>()
            {
                { "from", "crystal" },
                { "id", @case.CaseID },
                { "time_left", (int) time.TotalMinutes },
                { "case_count", PlayerInfo.PlayerCases.CaseCount }
            });

            // OnBackPressed runs before onOpen, so this popup's back action happens before the
            // caller, such as CaseSlot.Open, shows the opening screen.
            OnBackPressed();
            onOpen?.Invoke(@case);
        }
        
        public void AdBoost()
        {
            DordevelLocator.getPlugin().ShowRewardedVideoAd(OnAdShowSuccess);
        }

        private void OnAdShowSuccess()
        {
            @case.OpenAt = @case.OpenAt.AddHours(-1);
            
            // Here time is measured after the boost: with 90 minutes left one ad leaves 30 and the
            // popup stays with a new price, while with 40 minutes left it leaves -20 and the case
            // opens.
            TimeSpan time = @case.OpenAt - SynchronizedTime.Time;
            Refresh();
            PlayerInfo.PlayerCases.CaseBoost(@case);

            Amplitude.Instance.logEvent("case_boost", new Dictionary<string, object>()
            {
                { "from", "ads" },
                { "id", @case.CaseID },
                { "time_left", (int) time.TotalMinutes },
                { "case_count", PlayerInfo.PlayerCases.CaseCount }
            });
            
            // Only a wait that is now strictly negative closes the popup and opens the case;
            // otherwise the player can boost again.
            if (time.TotalSeconds < 0)
            {
                OnBackPressed();
                onOpen?.Invoke(@case);
            }
        }
    }
}
