/*
 * Builds and holds the two three-member rosters used to spawn a match. Teams regenerates a random
 * line-up whenever the list does not hold exactly two teams, so the first read creates one.
 * GenerateTeams puts the local player in a random slot and fills the rest with bots, whose levels
 * are spread around the selected unit's level and shifted by AI.Bot.Difficulty.
 * GenerateTeamsTutorial builds a fixed line-up instead.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Unit;

namespace Game
{
    public static class TeamsInfo
    {
        public const int TeamVolume = 3;
        public const int TeamsCount = 2;

        private static readonly List <List <Teammate>> teams = new List<List<Teammate>> ();

        public static List <List <Teammate>> Teams
        {
            get
            {
                if (teams.Count != TeamsCount)
                {
                    GenerateTeams ();
                }

                return teams;
            }
        }

        public static void Reset ()
        {
            teams.Clear ();
            teams.Add (new List<Teammate>());
            teams.Add (new List<Teammate>());
        }

        public static void GenerateTeams ()
        {
            Reset ();

            int local;
            int combatTeam;
            int index;

            // Slots are numbered 0 to 5 across both teams. For example, local 4 puts the player in
            // team 1 as its second member.
            local = Random.Range (0, TeamVolume * TeamsCount);
            combatTeam = local / TeamVolume;

            float diff = AI.Bot.Difficulty;

            index = 0;

            List <Data.UnitsInfo.Unit> units = new List<Data.UnitsInfo.Unit>();

            for (int team = 0; team < TeamsCount; ++team)
            {
                units.Clear ();

                bool isCombatTeam = team == combatTeam;

                for (int i = 0; i < TeamVolume; ++i)
                {
                    // Generate level

                    int dLvl;
                    // Bots on the player's team are shifted down by difficulty and the other team
                    // up. At difficulty 0 the other team gets offsets of -2 to 1 and the player's
                    // team -1 to 2; at difficulty 1 these become -1 to 2 and -2 to 1.
                    if(!isCombatTeam) dLvl = Mathf.RoundToInt(Random.Range(-2f + diff, 1f + diff));
                    else dLvl = Mathf.RoundToInt(Random.Range(-1 - diff, 2 - diff));

                    // Levels never drop below 1: a selected level of 2 with an offset of -2 gives
                    // 1.
                    int level = Mathf.Max(1, PlayerInfo.Units.SelectedUnit.Level + dLvl);

                    if (index == local)
                    {
                        units.Add (PlayerInfo.Units.SelectedUnit.Info);
                        teams [team].Add (new Teammate (PlayerInfo.Units.SelectedUnit.Info, 
                            PlayerInfo.Units.SelectedUnit.Level, 
                            PlayerInfo.PlayerStatistics.Name,
                            PlayerInfo.Units.SelectedUnit.SelectedSkin,
                            true));
                    }
                    else
                    {
                        // On the player's team, the bots in slots numbered next to the player's
                        // slot pass the units already picked for that team to GetUnitRandom.
                        bool needComplicatedGenerate = !isCombatTeam ? i > 2 :Mathf.Abs(local - index) == 1;

                        Data.UnitsInfo.Unit unit = !needComplicatedGenerate ?
                             Data.UnitsInfo.GetUnitRandom (null) : Data.UnitsInfo.GetUnitRandom (units);

                        units.Add (unit);

                        int skinId = 0;

                        // The chance of a random skin grows with the GameStart statistic. At 0 the
                        // threshold is 0.8, about one bot in five; at 3 it is 0.2.
                        if(Random.value > 0.8f / (PlayerInfo.PlayerStatistics.Get(PlayerInfo.PlayerStatistics.ParamType.GameStart) + 1))
                            skinId = Random.Range(0, unit.SkinsCount);

                        teams [team].Add (new Teammate (unit, 
                            level,
                            AI.BotNames.GetName(), 
                            skinId));
                    }

                    ++index;
                }
            }
        }

        public static void GenerateTeamsTutorial()
        {
            Reset();

            // The player is alone in team 0 on the first unit, against three level 1 bots on the
            // last unit, all with skin 0.
            teams[0].Add(new Teammate (Data.UnitsInfo.Units[0],
                        PlayerInfo.Units.SelectedUnit.Level,
                        PlayerInfo.PlayerStatistics.Name,
                        0,
                        true));

            for (int i = 0; i < 3; ++i)
            {
                teams[1].Add(new Teammate (Data.UnitsInfo.Units[Data.UnitsInfo.Units.Length - 1],
                            1,
                            AI.BotNames.GetName(),
                            0));
            }
        }

        public class Teammate
        {
            public readonly UnitCreateParams unitParams;
            public readonly bool IsLocal;

            public Teammate (Data.UnitsInfo.Unit unit, int level, string name, int skinId, bool isLocal = false)
            {
                unitParams = new UnitCreateParams(name, unit, level, skinId);

                IsLocal = isLocal;
            }
        }
    }
}
