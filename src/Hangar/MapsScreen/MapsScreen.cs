/*
 * Screen that lists maps 0 to 3 in map fields. Picking an unlocked map stores its id for the next
 * game load, closes the screen, plays a click and logs the choice to Amplitude.
 */
using System.Collections.Generic;
using Default.Utils;
using PlayerInfo;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;
using Dordevel.UI;

namespace Hangar.MapsScreen {
	public class MapsScreen : AbstractScreen {
		[SerializeField] private List<MapField> mapsFields;

		public override void Show(object[] args = null) {
			Refresh();
			
			base.Show(args);
		}

		private void Refresh() {
			// Always fills exactly four fields, for map ids 0 to 3.
			for(int i = 0; i < 4; i++) {
				mapsFields.GetElementOrClone(i).Show(i, MapSelect);
			}
		}

		private void MapSelect(int mapId) {
			Game.LoadParams.MapId = mapId;
			OnBackPressed();
			SoundManager.PlayClick();

			Amplitude.Instance.logEvent("map_select", new Dictionary<string, object> {
				{"map", Data.MapList.GetMap(mapId).Name}
			});
		}
	}
}
