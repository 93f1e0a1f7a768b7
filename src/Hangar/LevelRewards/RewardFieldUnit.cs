/*
 * Shows a unit reward as a render texture and an optional localized name. It holds one unit
 * renderer at a time and hands it back on refresh and on hide.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Hangar.LevelRewards {
	public class RewardFieldUnit : RewardField {
		[SerializeField] private RawImage icon;
		[SerializeField] private Text name;

		private UnitRenderer renderer;

		protected override void Refresh(Data.LevelReward reward) {
			// Releases the renderer from an earlier refresh before asking for a new one.
			if(renderer != null) {
				UnitRendererController.Hide(renderer);
			}

			reward.GetUnit(out PlayerInfo.Units.Unit unit, out int exp);
			renderer = UnitRendererController.Get(unit.Name, 0);
			icon.texture = renderer.Texture;
			// Keeps the height and sets the width from the texture's aspect ratio. For example,
			// height 100 with a 256x128 texture gives width 200.
			icon.rectTransform.sizeDelta = new Vector2(icon.rectTransform.sizeDelta.y / renderer.Texture.height * renderer.Texture.width, icon.rectTransform.sizeDelta.y);
			if(name) {
				name.text = Dordevel.Localizator.s(unit.Name);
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
