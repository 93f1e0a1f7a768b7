/*
 * Serializable description of one map; IsAvailable compares the player's level to LevelRequired,
 * so a map requiring level 5 becomes available at level 5.
 */
using System;
using UnityEngine;
using PlayerInfo;

namespace Data
{
    [Serializable]
    public class MapInfo
    {
        public enum MapType
        {
            TeamDeathMatch,
            Crystals,
            HoldPoint,
        }

        public string Name;
        public int ID;
        public string Description;
        public string SceneName;
        public Sprite Icon;
        public MapType Type;
        public int LevelRequired;

        public bool IsAvailable => PlayerInfo.PlayerLevel.Level >= LevelRequired;
    }
}
