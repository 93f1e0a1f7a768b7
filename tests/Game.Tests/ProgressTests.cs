/*
 * Checks that player progress comes back after a restart: the wallet, unit levels and skins,
 * cases, the player level, statistics and daily missions. Most tests call FreshStart.NewDevice and
 * then hand one step after another to FreshStart.Run; an earlier step changes progress, and a
 * later step asserts what it finds. Each step begins with StartGame, which calls SavePrefs,
 * SynchronizedTime and PlayerInfoInitializer in that order. A step that writes for a later one
 * ends with QuitGame or Host.Quit. Upgrade and Dispatch repeat what the game's own screens and
 * trackers do, so those paths run without any UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Default.Utils;
using Dordevel;
using PlayerInfo;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ProgressTests
    {
        /// <summary>
        /// What the hangar and battle initializers do in Awake.
        /// </summary>
        static void StartGame()
        {
            // Each step calls this first because a reading step finds the previous run's progress
            // only after these three calls.
            SavePrefs.Init();
            SynchronizedTime.Init();
            PlayerInfoInitializer.Init();
        }

        /// <summary>
        /// What leaving a scene and quitting do: the progress is flushed, then the prefs file.
        /// </summary>
        static void QuitGame()
        {
            // The daily mission steps quit with Host.Quit alone, without this Save, and the next
            // run still finds their mission progress.
            SavePrefs.Save();
            Host.Quit();
        }

        [Fact]
        public void TheWalletKeepsItsBalancesAndTellsListeners()
        {
            FreshStart.NewDevice();
            // The second Run's asserts hold only if it sees what the first one left, so these
            // steps must stay in this order.
            FreshStart.Run(SpendAndEarn);
            FreshStart.Run(ReadTheWallet);
        }

        static void SpendAndEarn()
        {
            StartGame();
            // A new player starts here with 20 coins and 10 premium money, and the later sums
            // build on these.
            Assert.Equal(20, Money.Get(Money.Param.Money));
            Assert.Equal(10, Money.Get(Money.Param.PremiumMoney));
            var told = new List<string>();
            // Listeners receive the parameter and its new total, not the amount added, as the
            // asserted strings show.
            Money.OnParamChanged.AddListener((param, value) => told.Add(param + "=" + value));

            Money.Add(Money.Param.Money, 30);
            // With the flag true, the prices are taken away: premium money goes 10 − 4 = 6 and
            // coins go 50 − 50 = 0, reported in array order.
            Money.Add(new[] { new Price(Money.Param.PremiumMoney, 4), new Price(Money.Param.Money, 50) }, true);
            Money.Add(Money.Param.Experience, 120);

            Assert.Equal(new[] { "Money=50", "PremiumMoney=6", "Money=0", "Experience=120" }, told);
            Assert.True(Money.Check(new Price(Money.Param.PremiumMoney, 6)));
            // An array passes only if every price is covered; 6 premium money covers 1, but there
            // are 0 coins.
            Assert.False(Money.Check(new[] { new Price(Money.Param.PremiumMoney, 1), new Price(Money.Param.Money, 1) }));
            QuitGame();
        }

        static void ReadTheWallet()
        {
            StartGame();
            // These are the totals the previous run ended with.
            Assert.Equal(0, Money.Get(Money.Param.Money));
            Assert.Equal(6, Money.Get(Money.Param.PremiumMoney));
            Assert.Equal(120, Money.Get(Money.Param.Experience));
        }

        [Fact]
        public void AUnitIsUpgradedWithExperienceAndMoneyAndSelectionsAreSaved()
        {
            FreshStart.NewDevice();
            FreshStart.Run(UpgradeAndSelect);
            FreshStart.Run(ReadTheUnits);
        }

        /// <summary>
        /// The path InfoFrame.Upgrade takes.
        /// </summary>
        static bool Upgrade(Units.Unit unit)
        {
            // The price is read at the current level before LevelUp raises it, so the charge is
            // for the level being left.
            if (!unit.CanLevelUp || !Money.Check(UnitsInfo.GetLevel(unit.Level).Price))
            {
                return false;
            }
            Money.Add(-UnitsInfo.GetLevel(unit.Level).Price);
            return unit.LevelUp();
        }

        static void UpgradeAndSelect()
        {
            StartGame();
            Units.Unit light = Units.Get("Tank_Light");
            Units.Unit heavy = Units.Get("Tank_Heavy");
            // On a fresh device only the light tank is available, and it is the one selected.
            Assert.Equal(new[] { light }, Units.GetAllAvailable());
            Assert.Same(light, Units.SelectedUnit);

            // The first try fails with no experience. After +130 experience it still fails with 20
            // coins. With 120 coins it passes, and the asserts show a cost of 100 of each: 130 −
            // 100 = 30 and 120 − 100 = 20.
            Assert.False(Upgrade(light));
            light.VacantExperience += 130;
            Assert.False(Upgrade(light));
            Money.Add(Money.Param.Money, 100);
            Assert.True(Upgrade(light));
            Assert.Equal(2, light.Level);
            Assert.Equal(30, light.VacantExperience);
            Assert.Equal(20, Money.Get(Money.Param.Money));

            // The heavy tank gets level 1 and skin 1 before it is selected and its skin is set, so
            // SelectedSkin = 1 holds for it.
            heavy.Level = 1;
            heavy.SetSkinAvailable(1);
            Units.SelectedUnit = heavy;
            heavy.SelectedSkin = 1;
            // The light tank never got skin 1, so this assignment leaves its selection at 0.
            light.SelectedSkin = 1;
            Assert.Equal(0, light.SelectedSkin);
            QuitGame();
        }

        static void ReadTheUnits()
        {
            StartGame();
            Units.Unit light = Units.Get("Tank_Light");
            Assert.Equal(2, light.Level);
            Assert.Equal(30, light.VacantExperience);
            Assert.Same(Units.Get("Tank_Heavy"), Units.SelectedUnit);
            Assert.Equal(1, Units.SelectedUnit.SelectedSkin);
            Assert.Equal(new[] { 0, 1 }, Units.SelectedUnit.GetAvailableSkins());

            light.Reset();
            Assert.Equal(1, light.Level);
            Assert.Equal(0, light.VacantExperience);
        }

        [Fact]
        public void CasesAreKeptAndOpenOnlyOnceTheirTimeHasPassed()
        {
            FreshStart.NewDevice();
            FreshStart.Run(GetCases);
            FreshStart.Run(OpenCases);
        }

        static void GetCases()
        {
            StartGame();
            // Four adds succeed and the one with 2 is refused; the counts split the successful
            // ones into three cases and one instant case.
            Assert.True(PlayerCases.AddCase(0));
            Assert.True(PlayerCases.AddCase("Case2"));
            Assert.True(PlayerCases.AddCase(0));
            Assert.False(PlayerCases.AddCase(2));
            Assert.True(PlayerCases.AddCase(1));
            Assert.Equal(3, PlayerCases.CaseCount);
            Assert.Equal(1, PlayerCases.InstantCaseCount);
            // A case that was just added can't be opened yet, so OpenCase returns null.
            Assert.Null(PlayerCases.OpenCase(PlayerCases.GetCase(0)));
            QuitGame();
        }

        static void OpenCases()
        {
            StartGame();
            Assert.Equal(3, PlayerCases.CaseCount);
            PlayerCases.CaseRow row = PlayerCases.GetCase(1);
            // The second row holds CaseID 2, and it is still closed after the restart.
            Assert.Equal(2, row.CaseID);
            Assert.Null(PlayerCases.OpenCase(row));

            // A boost moves the opening time to now, as the case panel's boost does.
            row.OpenAt = SynchronizedTime.Time;
            PlayerCases.CaseBoost(row);
            // The balances are read right before opening, so the differences below are the reward
            // alone: 100 to 200 coins and 5 to 15 premium money.
            int coins = Money.Get(Money.Param.Money);
            int crystals = Money.Get(Money.Param.PremiumMoney);
            PlayerCases.CaseReward reward = PlayerCases.OpenCase(row);

            Assert.Equal(2, PlayerCases.CaseCount);
            // The opened row is gone: CaseCount drops from 3 to 2, and opening the row again gives
            // null.
            Assert.Null(PlayerCases.OpenCase(row));
            Assert.Equal(3, reward.Money.Count);
            Assert.Equal("Tank_Light", reward.UnitName);
            Assert.Equal("Tank_Light", reward.SkinUnitName);
            Assert.InRange(Money.Get(Money.Param.Money) - coins, 100, 200);
            Assert.InRange(Money.Get(Money.Param.PremiumMoney) - crystals, 5, 15);
            // The reward also adds experience and skin 1 to the light tank, the unit the reward
            // names.
            Assert.InRange(Units.Get("Tank_Light").VacantExperience, 100, 200);
            Assert.True(Units.Get("Tank_Light").IsSkinAvailable(1));

            // The one instant case opens without a wait and leaves none behind.
            reward = PlayerCases.OpenInstantCase(PlayerCases.GetInstantCase(0));
            Assert.Equal(3, reward.LootCount);
            Assert.Equal(0, PlayerCases.InstantCaseCount);
        }

        [Fact]
        public void ThePlayerLevelFollowsExperience()
        {
            FreshStart.NewDevice();
            FreshStart.Run(GainLevels);
        }

        static void GainLevels()
        {
            StartGame();
            // Thresholds traced: 99 experience stays at level 1, 100 reaches level 2, and 300 in
            // total reaches level 3.
            Assert.Equal(1, PlayerLevel.Level);
            Assert.False(MapList.GetMap(2).IsAvailable);
            Money.Add(Money.Param.Experience, 99);
            Assert.Equal(1, PlayerLevel.Level);
            Money.Add(Money.Param.Experience, 1);
            Assert.Equal(2, PlayerLevel.Level);
            Money.Add(Money.Param.Experience, 200);
            Assert.Equal(3, PlayerLevel.Level);
            Assert.Equal(450, PlayerLevel.ExpToLevelUp);
            Assert.Equal(0.25f, PlayerLevel.ExpAmountToLevelUp);
            // Map 2 is locked at level 1 and open at level 3.
            Assert.True(MapList.GetMap(2).IsAvailable);
            Assert.Equal("2", PlayerLevelsList.GetReward(3).Value);
            Assert.Equal(2400, PlayerLevelsList.ExpToLevel(9));

            // A money reward whose value holds only its amount pays coins.
            Money.Add(new LevelReward { Type = LevelReward.RewardType.Money, Value = "50" }.Price);
            // The 20 starting coins plus 50 make 70.
            Assert.Equal(70, Money.Get(Money.Param.Money));
        }

        [Fact]
        public void StatisticsAndTheGeneratedNameAreKept()
        {
            FreshStart.NewDevice();
            FreshStart.Run(PlayAGame);
            FreshStart.Run(ReadTheStatistics);
        }

        static void PlayAGame()
        {
            StartGame();
            // The generated name is copied to Unity's PlayerPrefs so that the next run can compare
            // it.
            Assert.Matches(@"^Player#\d{4,5}$", PlayerStatistics.Name);
            // The first run already reads 2 sessions and the next run reads 3.
            Assert.Equal(2, PlayerStatistics.Get(PlayerStatistics.ParamType.Session));
            PlayerStatistics.Add(PlayerStatistics.ParamType.Kill, 3);
            PlayerStatistics.Add(PlayerStatistics.ParamType.GameStart);
            PlayerPrefs.SetString("name", PlayerStatistics.Name);
            QuitGame();
        }

        static void ReadTheStatistics()
        {
            StartGame();
            // The name equals the one from the previous run, so it was kept rather than made anew.
            Assert.Equal(PlayerPrefs.GetString("name"), PlayerStatistics.Name);
            Assert.Equal(3, PlayerStatistics.Get(PlayerStatistics.ParamType.Session));
            Assert.Equal(3, PlayerStatistics.Get(PlayerStatistics.ParamType.Kill));
            Assert.Equal(1, PlayerStatistics.Get(PlayerStatistics.ParamType.GameStart));
            PlayerStatistics.Name = "Ace";
            Host.Quit();
        }

        [Fact]
        public void DailyMissionsProgressAreClaimedAndRefreshedPerSlot()
        {
            FreshStart.NewDevice();
            FreshStart.Run(PlayTheFirstDay);
            FreshStart.Run(PlayTheNextDay);
            FreshStart.Run(ReadTheNextDay);
        }

        /// <summary>
        /// What DailyMissionsTracker does with a finished match or gained experience.
        /// </summary>
        static void Dispatch(DailyMissions.Mission.Goal goal, int delta, string condition = null)
        {
            // Every mission with this goal and a matching condition gets the delta. A goal that no
            // mission has, such as WinMode here, changes nothing.
            foreach (DailyMissions.Mission mission in DailyMissions.Instance.Missions)
            {
                if (mission.Type == goal && mission.MatchCondition(condition))
                {
                    mission.Progress += delta;
                }
            }
        }

        static void PlayTheFirstDay()
        {
            StartGame();
            DailyMissions.Mission[] missions = DailyMissions.Instance.Missions;
            // A new device gets the two predefined missions: finishing matches and earning
            // experience.
            Assert.Equal(new[] { DailyMissions.Mission.Goal.Finish, DailyMissions.Mission.Goal.EarnExperience }, missions.Select(m => m.Type));
            Assert.All(missions, m => Assert.True(m.IsPredefined));

            Dispatch(DailyMissions.Mission.Goal.Finish, 1);
            Dispatch(DailyMissions.Mission.Goal.EarnExperience, 40);
            Dispatch(DailyMissions.Mission.Goal.WinMode, 1, "0");
            Assert.True(missions[0].IsComplete);
            // Only the first slot is claimed, and this is what tells the two slots apart after the
            // refresh in PlayTheNextDay.
            missions[0].IsClaimed = true;
            Assert.Equal(40, missions[1].Progress);
            Host.Quit();
        }

        static void PlayTheNextDay()
        {
            StartGame();
            // Setting the refresh time to yesterday makes the missions due when they are read
            // next. The claimed slot comes back unclaimed with index 0 and a target of 2, while
            // the unclaimed slot keeps its 40.
            DailyMissions.TimeOfRefresh = DateTime.Today.AddDays(-1);
            DailyMissions.Mission[] missions = DailyMissions.Instance.Missions;
            Assert.False(missions[0].IsClaimed);
            Assert.Equal(0, missions[0].Index);
            Assert.Equal(2, missions[0].ProgressMax);
            Assert.Equal(40, missions[1].Progress);

            Dispatch(DailyMissions.Mission.Goal.Finish, 1);
            // After the missions were read and progressed, no refresh is pending.
            Assert.False(DailyMissions.NeedRefresh);
            Host.Quit();
        }

        static void ReadTheNextDay()
        {
            StartGame();
            DailyMissions.Mission[] missions = DailyMissions.Instance.Missions;
            // The new first mission kept 1 of its 2, and the second slot still holds 40 across the
            // restart.
            Assert.Equal(1, missions[0].Progress);
            Assert.Equal(2, missions[0].ProgressMax);
            Assert.Equal(40, missions[1].Progress);
        }
    }
}
