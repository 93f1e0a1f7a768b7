/*
 * Shows one case slot in the hangar, either an empty message or the case icon with its open text,
 * and turns a click into the boost popup. SpeedUp passes the row and Open to CaseBoost, which
 * calls Open once the wait is over. Open then opens the case through
 * PlayerInfo.PlayerCases.OpenCase and shows CaseOpen with the reward and the case, in the order
 * its Show reads them.
 */
using System;
using Default.Utils;
using UnityEngine;
using UnityEngine.UI;
using Dordevel.UI;

namespace Hangar.CasePanel
{
    public class CaseSlot : MonoBehaviour
    {
        [SerializeField] private Image icon;
        [SerializeField] private Timer timer;
        
        [SerializeField] private GameObject openText;
        [SerializeField] private GameObject speedUpButton;
        [SerializeField] private GameObject bottomShadow;
        [SerializeField] private GameObject emptyMessage;

        private PlayerInfo.PlayerCases.CaseRow caseRow;
        private Case @case;

        public void Show(PlayerInfo.PlayerCases.CaseRow caseRow)
        {
            this.caseRow = caseRow;
            // A null row clears the case, so Refresh shows the empty state.
            if (caseRow is null)
            {
                this.@case = null;
            }
            else
            {
                this.@case = Data.CaseList.GetCase(caseRow.CaseID);
            }

            Refresh();
        }

        public void Refresh()
        {
            if (@case == null)
            {
                bottomShadow.SetActive(false);
                speedUpButton.SetActive(false);
                openText.SetActive(false);

                icon.gameObject.SetActive(false);
                emptyMessage.SetActive(true);
                return;
            }

            emptyMessage.SetActive(false);
            bottomShadow.SetActive(true);

            icon.sprite = @case.Icon;
            icon.gameObject.SetActive(true);

            // An occupied slot shows the open text, with the timer and speed-up button hidden.
            timer.Hide();
            openText.SetActive(true);
            speedUpButton.SetActive(false);
        }

        public void Click()
        {
            SpeedUp();
        }

        private void SpeedUp()
        {
            // Clicks on an empty slot do nothing.
            if (@case == null) return;

            ScreenController.Show<CaseBoost>(new object[]{caseRow, new Action<PlayerInfo.PlayerCases.CaseRow>(Open)});
        }

        private void Open(PlayerInfo.PlayerCases.CaseRow caseRow)
        {
            if (caseRow is null)
            {
                return;
            }
            TimeSpan time = caseRow.OpenAt - SynchronizedTime.Time;
            // Opens only once the wait has run out; any positive time left returns without
            // opening.
            if (time.TotalSeconds > 0)
            {
                return;
            }

            Case @case = Data.CaseList.GetCase(caseRow.CaseID);
            ScreenController.Show<CaseOpen>(new object[]{PlayerInfo.PlayerCases.OpenCase(caseRow), @case});
        }
    }
}
