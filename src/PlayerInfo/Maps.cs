/*
 * Tracks which map IDs the player has unlocked, as a duplicate-free list loaded from and saved to
 * storage. Init must run before IsAvailable or UnlockMap. With nothing saved, the default array
 * holds a single 0, so map ID 0 starts available.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dordevel;
using Default.Utils;
using Data;

namespace PlayerInfo
{
    public static class Maps
    {
        private static List<int> availableMaps;

        public static void Init()
        {
            int[] savedMaps = SavePrefs.Get("playerInfo_availableMaps", new int[1], true);

            availableMaps = new List<int>();
            for (int i = 0; i < savedMaps.Length; i++)
            {
                if (!availableMaps.Contains(savedMaps[i]))
                {
                    availableMaps.Add(savedMaps[i]);
                }
            }
        }

        public static bool IsAvailable(int mapId)
        {
            return availableMaps.Contains(mapId);
        }

        public static void UnlockMap(int mapId)
        {
            // Only IDs that MapList knows are added, and only a new ID triggers a save.
            if (!availableMaps.Contains(mapId) && MapList.GetMap(mapId) != null)
            {
                availableMaps.Add(mapId);
                Save();
            }
        }

        private static void Save()
        {
            // An empty list is never written.
            if (availableMaps != null && availableMaps.Count > 0)
            {
                SavePrefs.Set("playerInfo_availableMaps", availableMaps.ToArray(), true);
            }
        }
    }
}
