/*
 * Shows a case reward with its icon and a localized name that is lowercased, has spaces turned
 * into line breaks and ends with "!". The case with ID 2 takes the legendary colour and scale.
 */
using Data;
using UnityEngine;
using UnityEngine.UI;

namespace Hangar.LevelRewards {
	public class RewardFieldCase : RewardField {
		[SerializeField] private Image icon;
		[SerializeField] private Color defaultColor;
		[SerializeField] private Color legendaryColor;

		[SerializeField] private Text name;
		[SerializeField] private float defaultScale;
		[SerializeField] private float legendaryScale;

		protected override void Refresh(LevelReward data) {
			Case caseInfo = CaseList.GetCase(data.Value);

			icon.sprite = caseInfo.Icon;
			name.text = Dordevel.Localizator.localized(caseInfo.Name).ToLower().Replace(' ', '\n') + '!';
			float scale = defaultScale;
			Color color = defaultColor;

			if(caseInfo.ID == 2) {
				color = legendaryColor;
				scale = legendaryScale;
			}

			name.color = color;

			icon.rectTransform.localScale = new Vector3(scale, scale, scale);
			// The name gets the reciprocal of the icon scale, for example 1.25 gives 0.8.
			scale = 1 / scale;
			name.rectTransform.localScale = new Vector3(scale, scale, scale);
		}
	}
}
