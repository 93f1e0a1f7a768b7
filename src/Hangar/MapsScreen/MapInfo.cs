/*
 * Popup that shows a map's name, icon, type and description. The map id comes from the first Show
 * argument and must be an int. The content is filled in before the base Show runs. A Show without
 * arguments keeps the previous id and content.
 */
using Data;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;
using Dordevel.UI;

namespace Hangar.MapsScreen {
	public class MapInfo : AbstractPopup {
		[SerializeField] private Text mapName;
		[SerializeField] private Text typeName;
		[SerializeField] private Text description;
		[SerializeField] private Image mapIcon;
		[SerializeField] private Image typeIcon;

		private int mapId;

		public override void Show(object[] args = null) {
			if(args != null && args.Length > 0) {
				// The argument is unboxed, so anything other than an int fails here.
				mapId = (int)args[0];
				Refresh();
			}
			base.Show(args);
		}

		private void Refresh() {
			Data.MapInfo map = MapList.GetMap(mapId);

			mapName.text = Localizator.s(map.Name);
			mapIcon.sprite = map.Icon;
			if(typeName) {
				typeName.text = Localizator.s(map.Type.ToString());
			}
			typeIcon.sprite = MapList.GetMapTypeIcon(map.Type);
			description.text = Localizator.s(map.Description);
		}
	}
}
