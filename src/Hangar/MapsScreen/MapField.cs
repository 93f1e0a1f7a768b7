/*
 * Draws one entry in the maps list and forwards a click as the map id. A map that does not exist
 * shows a placeholder. A map above the player's level shows a lock with the experience needed.
 * Both cases mark the field locked so Select ignores clicks. Show must run before Select or
 * ShowInfo, since they use the stored id and callback.
 */
using System;
using Data;
using UnityEngine;
using UnityEngine.UI;
using Dordevel.UI;

namespace Hangar.MapsScreen {
	public class MapField : MonoBehaviour {
		[SerializeField] private Text mapName;
		[SerializeField] private Text typeName;
		[SerializeField] private Image mapIcon;
		[SerializeField] private Image typeIcon;
		[SerializeField] private GameObject infoButton;
		[SerializeField] private GameObject lockObject;
		
		[SerializeField] private Default.Utils.NameTextField lockInfo;
		[SerializeField] private Text lockInfoValue;
		
		[SerializeField] private GameObject notExistObject;
		
		private int mapId;
		bool locked;

		private Action<int> onSelect;

		public void Show(int mapId, Action<int> onSelect) {
			this.mapId = mapId;
			this.onSelect = onSelect;
			Data.MapInfo map = MapList.GetMap(mapId);

			// With no map data the field is locked and only the not-exist object is visible.
			if(map == null) {
				locked = true;
				infoButton.SetActive(false);
				lockObject.SetActive(false);
				notExistObject.SetActive(true);
				return;
			}
			notExistObject.SetActive(false);

			mapName.text = Dordevel.Localizator.s(map.Name);
			mapIcon.sprite = map.Icon;
			if(typeName) {
				typeName.text = Dordevel.Localizator.s(map.Type.ToString());
			}
			typeIcon.sprite = MapList.GetMapTypeIcon(map.Type);
			
			// Locks the map while its required level is above the player's level. The type icon
			// and map name are hidden in favour of the lock info.
			if(map.LevelRequired > PlayerInfo.PlayerLevel.Level) {
				locked = true;
				infoButton.SetActive(false);
				lockObject.SetActive(true);
				// Puts a fixed orange suffix after the localized map name.
				lockInfo.text = Dordevel.Localizator.s(map.Name) + " <color=#ff4e00>需收集</color>";
				// Shows the experience needed to reach the required level, not the level number
				// itself.
				lockInfoValue.text = PlayerLevelsList.ExpToLevel(map.LevelRequired).ToString();
				typeIcon.gameObject.SetActive(false);
				mapName.gameObject.SetActive(false);
			} else {
				locked = false;
				infoButton.SetActive(true);
				lockObject.SetActive(false);
				typeIcon.gameObject.SetActive(true);
				mapName.gameObject.SetActive(true);
			}
		}

		public void ShowInfo() {
			// Opens the info popup with the stored id as its only argument.
			ScreenController.Show<MapInfo>(new object[]{mapId});
		}

		public void Select() {
			if(locked) {
				return;
			}

			if(onSelect != null) {
				onSelect(mapId);
			}
		}
	}
}
