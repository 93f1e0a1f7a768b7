/*
 * Hands out bot names that differ from the player's name and from every name given since the last
 * Reset.
 */
using Default.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace Game.AI
{
    public static class BotNames
    {
        static readonly List<string> gotten = new List<string>();

        public static void Reset()
        {
            gotten.Clear();
        }

        public static string GetName()
        {
            string name;
            string[] names = NameGenerator.LoadNames("BotNames");

            do
            {
                // The chance of a generated name is 0.3 + 0.6/(starts+1): 0.9 with no starts, 0.5
                // after 2 starts. The generator is always used when the name list failed to load.
                if (names == null || Random.value < 0.3f + 0.6f / (PlayerInfo.PlayerStatistics.Get(PlayerInfo.PlayerStatistics.ParamType.GameStart) + 1))
                {
                    name = NameGenerator.GetName();
                }
                else
                {
                    name = names[Random.Range(0, names.Length)];
                }
            } while (name == PlayerInfo.PlayerStatistics.Name || gotten.Contains(name));

            gotten.Add(name);
            return name;
        }
    }
}
