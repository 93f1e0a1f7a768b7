/*
 * One tile in the units list. Init stores a unit, possibly null, and Refresh draws it. A null unit
 * shows a placeholder with a black icon and a disabled button. Otherwise the tile fills the
 * optional name, level, experience bar and icon fields. The experience label reads "upgrade" in
 * the smaller font size with an arrow when a level-up is ready, and shows the vacant/needed count
 * in the larger size otherwise. Units below level 1 show the lock overlay instead of the level and
 * the bar. Select opens the upgrade screen for the stored unit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;
using Dordevel.UI;
using PlayerInfo;
using Default.Utils;
using Hangar.UnitUpgrade;

namespace Hangar.UnitsSelector
{
	public class UnitsSelectorCell : MonoBehaviour
	{
		[SerializeField] private Text name;
		[SerializeField] private LevelField level;
		[SerializeField] private SlicedProgressBar progressExperience;
		[SerializeField] private Image icon;
		[SerializeField] private Button button;
		[SerializeField] private GameObject selected;
		[SerializeField] private GameObject lockObject;
		[SerializeField] private GameObject levelField;
		[SerializeField] private GameObject bar;
		[SerializeField] private GameObject notExistObject;

		[SerializeField] private Text expValue;
		/// <summary>
		/// Font sizes for the experience label: min for the upgrade prompt, max for the numeric
		/// count.
		/// </summary>
		[SerializeField] private int expSizeMin;
		[SerializeField] private int expSizeMax;
		[SerializeField] private Image levelUpArrow;

		private Units.Unit unit;

		public void Init(Units.Unit unit)
		{
			this.unit = unit;
			Refresh();
		}

		private void Refresh()
		{
			if (selected)
			{
				selected.SetActive(Units.SelectedUnit == unit);
			}
			if (unit == null)
			{
				// Unlike the optional fields below, these objects and the icon and button are used
				// without a check, so every cell must have them assigned.
				notExistObject.SetActive(true);
				lockObject.SetActive(false);
				levelField.SetActive(false);
				bar.SetActive(false);
				icon.sprite = null;
				icon.color = Color.black;
				button.interactable = false;
				return;
			}
			notExistObject.SetActive(false);
			if (name)
			{
				name.text = unit.Name;
			}
			if (level)
			{
				level.Show(unit.Level);
			}
			if (progressExperience)
			{
				progressExperience.fillAmount = unit.VacantExperience / (float)unit.ExperienceForNextLevel;
			}
			if (expValue)
			{
				if (unit.IsAvailable && unit.CanLevelUp)
				{
					expValue.text = Localizator.s("upgrade").ToUpper();
					expValue.fontSize = expSizeMin;
					levelUpArrow.gameObject.SetActive(true);
				}
				else
				{
					expValue.text = unit.VacantExperience.ToString() + '/' + unit.ExperienceForNextLevel;
					expValue.fontSize = expSizeMax;
					levelUpArrow.gameObject.SetActive(false);
				}
			}
			if (icon)
			{
				icon.sprite = unit.Info.Icon;
				icon.color = Color.white;
			}
			if (button)
			{
				button.interactable = true;
			}
			// A level below 1 marks a locked unit, so its level and experience bar are hidden.
			if (unit.Level < 1)
			{
				lockObject.SetActive(true);
				levelField.SetActive(false);
				bar.SetActive(false);
			}
			else
			{
				lockObject.SetActive(false);
				levelField.SetActive(true);
				bar.SetActive(true);
			}
		}

		public void Select()
		{
			// The unit goes in as the first argument, which UnitUpgradeScreen.Show reads.
			ScreenController.Show<UnitUpgradeScreen>(new object[] { unit });
			SoundManager.PlayClick();
			Amplitude.Instance.logEvent("unit_info_click",
			new Dictionary<string, object>()
			{
				{ "unit", unit.Name },
			});
		}
	}
}
