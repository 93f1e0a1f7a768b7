/*
 * Fills one results row from a unit's battle figures, and SetPlayer restyles the row as the
 * player's own.
 */
using Game.Unit;

using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
	public class PlayerResultRow : MonoBehaviour
	{
		[SerializeField]
		private Image field, icon;
		[SerializeField]
		private Text name, kill, damage, death;

		public void Show(UnitObject tank)
		{
			icon.sprite = tank.UnitInfo.Icon;
			name.text = tank.UnitController.Name;
			kill.text = GameInfo.Kills[tank.UnitController].ToString();
			// "F0" shows the damage with no decimal places.
			damage.text = GameInfo.DamageDone[tank.UnitController].ToString("F0");
			death.text = GameInfo.Deaths[tank.UnitController].ToString();
		}

		public void SetPlayer(Sprite fieldSprite, Color textColor)
		{
			// Without a sprite, nothing changes, including the text colours.
			if (fieldSprite != null)
			{
				field.sprite = fieldSprite;
				name.color = death.color = damage.color = kill.color = textColor;
			}
		}
	}
}
