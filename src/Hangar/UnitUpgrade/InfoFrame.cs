/*
 * Fills the upgrade panel for one unit and carries out the paid level-up. Show stores the unit and
 * a callback, then writes the localized name, class and description. For health and for the basic,
 * ability and ultimate weapons it shows the current-level value next to the next-level value in
 * red. It also sets the experience bar, the level, the price and whether the upgrade button can be
 * pressed. Upgrade, wired to that button, checks that the unit can level up and that the player
 * can pay. It then charges the price, levels the unit and runs the stored callback so the caller
 * can redraw.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Default.Utils;
using PlayerInfo;
using Data;
using Game.Unit;
using Hangar.UnitsSelector;
using Dordevel;

namespace Hangar.UnitUpgrade
{
    public class InfoFrame : MonoBehaviour
    {
        [SerializeField] private Text name;
        [SerializeField] private Text type;
        [SerializeField] private Text description;
        [SerializeField] private AbilityInfo health;
        [SerializeField] private AbilityInfo attack;
        [SerializeField] private AbilityInfo ability;
        [SerializeField] private AbilityInfo ult;
        [SerializeField] private SlicedProgressBar expProgress;
        [SerializeField] private Text expValue;
        [SerializeField] private LevelField level;
        [SerializeField] private Button upgradeButton;
        [SerializeField] private PriceElement upgradePrice;
        [SerializeField] private CanvasGroup upgradeInfo;
        [SerializeField] private string valueFormat;

        private Units.Unit unit;
        /// <summary>
        /// Run after a successful level-up; UnitUpgradeScreen passes its own Refresh here, so the
        /// whole screen redraws with the new level.
        /// </summary>
        private System.Action onUnitLevelUp;

        public void Show(Units.Unit unit, UnitObject unitObject, System.Action onUnitLevelUp)
        {
            this.unit = unit;
            this.onUnitLevelUp = onUnitLevelUp;
            UnitsInfo.Unit unitInfo = UnitsInfo.GetUnit(unit.Name);
            name.text = Localizator.s(unitInfo.Name).ToUpper();
            type.text = Localizator.s(unitInfo.ClassName).ToLower();
            description.text = Localizator.s(unitInfo.Description).ToLower();
            // Clamped so a locked unit at level 0 shows level 1 stats, e.g. Level 0 gives lvl 1
            // and health reads GetHealth(1) > GetHealth(2).
            int lvl = Mathf.Max(unit.Level, 1);
            health.Show(Localizator.s("health").ToLower(), unitInfo.GetHealth(lvl).ToString("F0") + "<color=#FF210D> > " + unitInfo.GetHealth(lvl + 1).ToString("F0") + "</color>");
            // Mathf.Abs displays each weapon's primary value by its magnitude even when the stored
            // value is negative; valueFormat controls the number format of both sides.
            attack.Show(Localizator.s("weapon").ToLower() + ':',
                        Mathf.Abs(unitObject.WeaponController.Weapons[Weapon.Purpose.Basic].GetPrimaryValue(lvl)).ToString(valueFormat) + "<color=#FF210D> > " + Mathf.Abs(unitObject.WeaponController.Weapons[Weapon.Purpose.Basic].GetPrimaryValue(lvl + 1)).ToString(valueFormat) + "</color>",
                        unitObject.WeaponController.Weapons[Weapon.Purpose.Basic].Icon,
                        Localizator.s(unitObject.WeaponController.Weapons[Weapon.Purpose.Basic].Name).ToLower(),
                        Localizator.s(unitObject.WeaponController.Weapons[Weapon.Purpose.Basic].Description).ToLower());
            ability.Show(Localizator.s("ability").ToLower() + ':', 
                        Mathf.Abs(unitObject.WeaponController.Weapons[Weapon.Purpose.Ability].GetPrimaryValue(lvl)).ToString(valueFormat) + "<color=#FF210D> > " + Mathf.Abs(unitObject.WeaponController.Weapons[Weapon.Purpose.Ability].GetPrimaryValue(lvl + 1)).ToString(valueFormat) + "</color>",
                        unitObject.WeaponController.Weapons[Weapon.Purpose.Ability].Icon,
                        Localizator.s(unitObject.WeaponController.Weapons[Weapon.Purpose.Ability].Name).ToLower(),
                        Localizator.s(unitObject.WeaponController.Weapons[Weapon.Purpose.Ability].Description).ToLower());
            ult.gameObject.SetActive(true);
            ult.Show(Localizator.s("super_ability").ToLower() + ':',
                        Mathf.Abs(unitObject.WeaponController.Weapons[Weapon.Purpose.Ultimate].GetPrimaryValue(lvl)).ToString(valueFormat) + "<color=#FF210D> > " + Mathf.Abs(unitObject.WeaponController.Weapons[Weapon.Purpose.Ultimate].GetPrimaryValue(lvl + 1)).ToString(valueFormat) + "</color>",
                        unitObject.WeaponController.Weapons[Weapon.Purpose.Ultimate].Icon,
                        Localizator.s(unitObject.WeaponController.Weapons[Weapon.Purpose.Ultimate].Name).ToLower(),
                        Localizator.s(unitObject.WeaponController.Weapons[Weapon.Purpose.Ultimate].Description).ToLower());
            // The cast to float avoids integer division, e.g. 30 vacant of 120 needed gives 0.25
            // rather than 0.
            expProgress.fillAmount = unit.VacantExperience / (float)unit.ExperienceForNextLevel;
            level.Show(lvl);
            expValue.text = unit.VacantExperience.ToString() + '/' + unit.ExperienceForNextLevel;
            // Pressing needs both availability and a pending level-up, while the price block is
            // dimmed to half alpha only by CanLevelUp.
            upgradeButton.interactable = unit.IsAvailable && unit.CanLevelUp;
            upgradeInfo.alpha = unit.CanLevelUp ? 1 : 0.5f;
            upgradePrice.Show(UnitsInfo.GetLevel(lvl).Price);
        }
		
        public void Upgrade()
        {
            // Checked again here because the button state set in Show can be out of date.
            if (!unit.CanLevelUp)
				return;
            UnitsInfo.Level unitLvl = UnitsInfo.GetLevel(unit.Level);
            if (!Money.Check(unitLvl.Price))
            {
                SoundManager.PlayClick();
                // The message names the currency that falls short: "no_money" when the price type
                // is Money, otherwise "no_crystal".
                NotePopup.Show(upgradeButton.transform.position, new Vector3(-50, 100), NotePopup.Allow.LeftBottom, Localizator.s(UnitsInfo.GetLevel(unit.Level).Price.Type == Money.Param.Money ? "no_money" : "no_crystal").ToLower());
                return;
            }
            // The price is charged before LevelUp so that GetLevel still reads the level being
            // upgraded from.
            Money.Add(-UnitsInfo.GetLevel(unit.Level).Price);
            unit.LevelUp();
            if (onUnitLevelUp != null)
				onUnitLevelUp();
            // Logged after LevelUp, with the level one below the unit's current one.
            Amplitude.Instance.logEvent("unit_upgrade",
                new Dictionary<string, object>()
                {
                    { "unit", unit.Name },
                    { "level", unit.Level - 1 },
                });
            SoundManager.Play("level-up-01");
        }
    }
}
