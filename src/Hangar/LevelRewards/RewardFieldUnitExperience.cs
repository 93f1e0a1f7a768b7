/*
 * Shows a unit-experience reward with the unit's icon sprite, an optional localized name and an
 * optional experience amount taken from the reward.
 */
using Data;
using UnityEngine;
using UnityEngine.UI;

namespace Hangar.LevelRewards {
	public class RewardFieldUnitExperience : RewardField {
		[SerializeField] private Image icon;
		[SerializeField] private Text name;
		[SerializeField] private Text experienceCount;

		private UnitRenderer renderer;

		protected override void Refresh(LevelReward reward) {
			if(renderer != null) {
				UnitRendererController.Hide(renderer);
			}

			// Only the unit's icon is used here; the experience value fills the count text below.
			reward.GetUnit(out PlayerInfo.Units.Unit unit, out int exp);
			icon.sprite = unit.Info.Icon;
			if(name) {
				name.text = Dordevel.Localizator.s(unit.Name);
			}

			if(experienceCount) {
				experienceCount.text = exp.ToString();
			}
		}

		public override void Hide() {
			if(renderer != null) {
				UnitRendererController.Hide(renderer);
			}

			base.Hide();
		}
	}
}
