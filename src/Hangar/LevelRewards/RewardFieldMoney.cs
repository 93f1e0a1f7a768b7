/*
 * Shows a money reward as the icon for its currency type and the amount as plain text.
 */
using PlayerInfo;
using UnityEngine;
using UnityEngine.UI;

namespace Hangar.LevelRewards {
	public class RewardFieldMoney : RewardField {
		[SerializeField] private Image icon;
		[SerializeField] private Text value;

		protected override void Refresh(Data.LevelReward reward) {
			Price price = reward.Price;

			icon.sprite = MoneyIconList.GetIcon(price.Type);
			value.text = price.Value.ToString();
		}
	}
}
