using System.Collections.Generic;
using Default.Utils;
using PlayerInfo;
using UnityEngine;

namespace Hangar.CasePanel
{
    /// <summary>
    /// The hangar's case bar: a slot for each timed case and an icon for each instant case, redrawn
    /// whenever a case is added, boosted or opened.
    /// </summary>
    public class CasePanel : AnimatorHolder
    {
        [SerializeField] private List<CaseSlot> slots;
        [SerializeField] private List<UICase> instantCases;

        public override void Init()
        {
            base.Init();
            PlayerCases.OnCasesAction.AddListener(OnCasesAction);
            Refresh();
        }

        public override void Show()
        {
            Refresh();
            base.Show();
        }

        private void OnCasesAction(Case @case)
        {
            Refresh();
        }

        private void Refresh()
        {
            for (int i = 0; i < slots.Count; i++)
            {
                slots[i].Show(PlayerCases.GetCase(i));
            }

            // Instant cases clone the first icon as needed; icons past the last case are hidden.
            for (int i = 0; i < PlayerCases.InstantCaseCount; i++)
            {
                UICase icon = instantCases.GetElementOrClone(i);
                icon.gameObject.SetActive(true);
                icon.SetCase(PlayerCases.GetInstantCase(i).ID);
            }

            for (int i = PlayerCases.InstantCaseCount; i < instantCases.Count; i++)
            {
                instantCases[i].gameObject.SetActive(false);
            }
        }

        private void OnDestroy()
        {
            PlayerCases.OnCasesAction.RemoveListener(OnCasesAction);
        }
    }
}
