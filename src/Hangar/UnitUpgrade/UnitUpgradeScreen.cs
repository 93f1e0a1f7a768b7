/*
 * Screen that pairs the portrait carousel with the info panel for one unit. Show takes the unit
 * from its first argument, or keeps the previous one when none is given, then calls Refresh.
 * Refresh rebuilds both frames and hands the portrait's UnitObject to the info panel, with Refresh
 * itself as the level-up callback so an upgrade redraws the screen.
 */
using System.Collections.Generic;
using UnityEngine;
using Dordevel;
using Dordevel.UI;
using PlayerInfo;
using Game.Unit;

namespace Hangar.UnitUpgrade
{
    public class UnitUpgradeScreen : AbstractScreen
    {
        [SerializeField] private PortraitFrame portraitFrame;
        [SerializeField] private InfoFrame infoFrame;
        private Units.Unit unit;
        private UnitObject unitObject;

        public override void Show(object[] args = null)
        {
            if (args != null && args.Length > 0)
            {
                unit = (Units.Unit)args[0];
            }
            Refresh();
            base.Show(args);
        }

        public void Refresh()
        {
            unitObject = portraitFrame.Show(unit, OnSelect);
            infoFrame.Show(unit, unitObject, Refresh);
        }

        public void OnSelect()
        {
            Units.SelectedUnit = unit;
            OnBackPressed();
            OnBackPressed();
            SoundManager.PlayClick();
            Amplitude.Instance.logEvent("unit_select",
            new Dictionary<string, object>()
            {
                { "unit", unit.Name },
            });
        }

        public override void Hide(System.Action onHideCallback)
        {
            base.Hide(onHideCallback);
            portraitFrame.Hide();
        }
    }
}
