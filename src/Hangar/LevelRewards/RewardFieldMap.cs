/*
 * Shows a map reward, looked up by the reward's MapId, with its localized name, optional type name
 * and type icon.
 */
using Data;
using UnityEngine;
using UnityEngine.UI;

namespace Hangar.LevelRewards {
	public class RewardFieldMap : RewardField {
		[SerializeField] private Text mapName;
		[SerializeField] private Text mapTypeName;
		[SerializeField] private Image mapTypeIcon;

		protected override void Refresh(LevelReward reward) {
			MapInfo map = MapList.GetMap(reward.MapId);
			mapName.text = Dordevel.Localizator.s(map.Name);
			if(mapTypeName) {
				mapTypeName.text = Dordevel.Localizator.s(map.Type.ToString());
			}
			mapTypeIcon.sprite = MapList.GetMapTypeIcon(map.Type);
		}
	}
}
