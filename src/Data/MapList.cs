/*
 * Static lookup over a map config asset loaded from Resources as "MapList". Every public call runs
 * Init first, which loads the asset once and builds an ID-to-map dictionary and a map-type-to-icon
 * dictionary from its arrays.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Data
{
    [CreateAssetMenu(fileName = "Assets/Resources/MapList", menuName = "GameConfigs/Base/MapList", order = 1)]
    public class MapList : ScriptableObject
    {
        private static MapList instance = null;

        public MapInfo[] items;
        public MapTypeIcon[] mapTypes;

        private static Dictionary<int, MapInfo> maps;
        private static Dictionary<MapInfo.MapType, Sprite> mapTypeIcons;

        public static void Init()
        {
            // Once loaded, later calls return at once and the dictionaries are not rebuilt.
            if (instance != null)
            {
                return;
            }
            instance = Resources.Load<MapList>("MapList");
            instance.FillDictionaries();
        }

        void FillDictionaries()
        {
            maps = new Dictionary<int, MapInfo>();
            for (int i = 0; i < items.Length; i++)
            {
                // Dictionary.Add throws on a repeated ID or map type, so each must be unique in
                // the asset.
                maps.Add(items[i].ID, items[i]);
            }

            mapTypeIcons = new Dictionary<MapInfo.MapType, Sprite>();
            for (int i = 0; i < mapTypes.Length; i++)
            {
                mapTypeIcons.Add(mapTypes[i].Type, mapTypes[i].Icon);
            }
        }

        public static MapInfo[] GetAllMaps()
        {
            Init();
            return instance.items;
        }

        public static MapInfo GetMap(int id)
        {
            Init();

            // An unknown ID gives null rather than throwing.
            if (maps.ContainsKey(id))
            {
                return maps[id];
            }
            return null;
        }

        [System.Serializable]
        public class MapTypeIcon
        {
            public MapInfo.MapType Type;
            public Sprite Icon;
        }

        public static Sprite GetMapTypeIcon(MapInfo.MapType type)
        {
            Init();
            // A map type with no icon entry throws KeyNotFoundException.
            return mapTypeIcons[type];
        }
    }
}
