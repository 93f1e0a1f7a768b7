/*
 * Plays matches on the map scenes. A body either loads a map straight with OpenMap, after seeding
 * Random, or reaches it from the hangar's Fight button. StopBots turns off every Bot, so the test
 * can position units with Place and Ahead and switch single bots back on. Checks read GameInfo,
 * the map's info components, the weapon controllers and screen lines. OpenMap can write a patched
 * copy of a scene's JSON to shorten or lengthen a timer. Where a clock runs on real time, a test
 * sleeps the thread before it advances frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Game.AI;
using Game.UI;
using Game.Unit;
using PlayerInfo;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.Player;

namespace Game.Tests
{
    /// <summary>
    /// Battles as a player plays them, on the map scenes.
    /// </summary>
    public class MatchTests
    {
        /// <summary>
        /// Loads a map as Fight does, with the dice fixed. With from and to, a copy of the map with
        /// that text changed: the round's and the crystals' clocks run on real time.
        /// </summary>
        static void OpenMap(string scene, string from = null, string to = null)
        {
            Assembly.Load("Game");
            // A fixed seed makes random choices repeat from run to run.
            UnityEngine.Random.InitState(7);
            // With from and to given, the scene text must contain from. For example,
            // "\"roundTime\": 150" becomes "\"roundTime\": 1" in Map_TDM_Test.json, written beside
            // the original, and that copy is the scene that loads.
            if (from != null)
            {
                string folder = Path.Combine(AppContext.BaseDirectory, "Scenes");
                string text = File.ReadAllText(Path.Combine(folder, scene + ".json"));
                Assert.Contains(from, text);
                scene += "_Test";
                File.WriteAllText(Path.Combine(folder, scene + ".json"), text.Replace(from, to));
            }
            SceneManager.LoadScene(scene);
            // Ten frames let the scene's objects start before the body goes on.
            Host.Frames(10);
        }

        static UnitObject Me => GameInfo.PlayerUnit;

        /// <summary>
        /// Every unit whose team differs from the player's counts as an enemy, in GameInfo's order.
        /// </summary>
        static List<UnitObject> Enemies => GameInfo.Units.FindAll(unit => unit.UnitController.Team != Me.UnitController.Team);

        /// <summary>
        /// The bots stand still and hold fire, so the test places the units.
        /// </summary>
        static void StopBots()
        {
            foreach (Bot bot in UnityEngine.Object.FindObjectsOfType<Bot>())
            {
                bot.enabled = false;
            }
        }

        static void Place(UnitObject unit, Vector3 position)
        {
            unit.transform.position = position;
            // Two frames pass so the move takes effect before the caller goes on.
            Host.Frames(2);
        }

        /// <summary>
        /// A point ahead of the player, towards the map's centre, and to its right.
        /// </summary>
        static Vector3 Ahead(float forward, float right)
        {
            // The direction towards the centre is flattened and normalised. (z, 0, -x) is that
            // direction turned a quarter turn to the right. For direction (0, 0, 1) from the
            // origin, Ahead(6, -3) gives (-3, 0, 6).
            Vector3 direction = UnityEngine.Object.FindObjectOfType<MapInfo>().Center - Me.transform.position;
            direction.y = 0f;
            direction.Normalize();
            return Me.transform.position + direction * forward + new Vector3(direction.z, 0f, -direction.x) * right;
        }

        [Fact]
        public void FightSpawnsTwoNamedTeamsOfThreeOnTheirPoints()
        {
            FreshStart.NewDevice();
            FreshStart.Run(SpawnTeams);
        }

        static void SpawnTeams()
        {
            OpenHangar();
            Back();
            Assert.True(Host.Click("BottomBar/Fight"));
            Host.Frames(2);
            Assert.Equal("Map_TDM", SceneManager.GetActiveScene().name);
            Assert.Equal(PlayerStatistics.Name, Me.UnitController.Name);
            // The six units have six distinct names. The first three of each team stand on that
            // team's spawn points in order.
            Assert.Equal(6, GameInfo.Units.Select(unit => unit.UnitController.Name).Distinct().Count());
            MapInfo map = UnityEngine.Object.FindObjectOfType<MapInfo>();
            for (int team = 0; team < 2; team++)
            {
                List<UnitObject> units = GameInfo.Units.FindAll(unit => unit.UnitController.Team == team);
                Transform[] points = map.GetRespPoints(team);
                Assert.Equal(3, units.Count);
                for (int i = 0; i < 3; i++)
                {
                    Assert.True((units[i].transform.position - points[i].position).magnitude < 0.01f);
                }
            }
            Assert.All(GameInfo.Units, unit => Assert.InRange(unit.Level, 1, 3));
        }

        [Fact]
        public void ThePlayerDrivesWithTheJoystickAndFiresEachWeapon()
        {
            FreshStart.NewDevice();
            FreshStart.Run(DriveAndFire);
        }

        static void DriveAndFire()
        {
            OpenMap("Map_TDM");
            StopBots();
            Vector3 start = Me.transform.position;
            // A 200-pixel upward drag on the move stick carries the player more than one unit.
            Assert.True(Host.Drag("InputMove", 0, 200));
            Assert.True((Me.transform.position - start).magnitude > 1f);

            UnitObject enemy = Enemies[0];
            Place(enemy, Ahead(6f, 0f));
            Host.Frames(10);
            // Each tap lasts 25 frames. The basic weapon reads 3 when full and about 2.5 after a
            // shot. Two hits do 50 damage and fill the ultimate to 1.
            Tap("InputWeapon/Basic", 25);
            Assert.Equal(2.5f, Me.WeaponController.GetCooldown(Weapon.Purpose.Basic), 1);
            Tap("InputWeapon/Basic", 25);
            Assert.Equal(50f, GameInfo.DamageDone[Me.UnitController]);
            // Two hits fill the ultimate; it fires where the stick aims it.
            Assert.Equal(1f, Me.WeaponController.GetCooldown(Weapon.Purpose.Ultimate));
            Assert.Equal("InputWeapon/InputWeapon/Ultimate/Fill: [filled 1.00]", Line("InputWeapon/Ultimate/Fill"));
            // Dragging the ultimate button fires it and empties it to 0. The ability then reads
            // between 1 and 1.5.
            Assert.True(Host.Drag("InputWeapon/Ultimate", 0, 150));
            Assert.Equal(0f, Me.WeaponController.GetCooldown(Weapon.Purpose.Ultimate));
            Tap("InputWeapon/Ability");
            Assert.InRange(Me.WeaponController.GetCooldown(Weapon.Purpose.Ability), 1f, 1.5f);

            Host.Seconds(3);
            // After three idle seconds the basic weapon is back to 3.
            Assert.Equal(3f, Me.WeaponController.GetCooldown(Weapon.Purpose.Basic));
        }

        [Fact]
        public void ATappedEnemyIsTargetedElseTheNearestOne()
        {
            FreshStart.NewDevice();
            FreshStart.Run(Target);
        }

        static void Target()
        {
            OpenMap("Map_TDM");
            StopBots();
            UnitObject near = Enemies[0];
            UnitObject far = Enemies[1];
            Place(near, Ahead(6f, -3f));
            Place(far, Ahead(12f, 3f));
            Host.Frames(10);
            // With no tap, the target is the nearer enemy, 6 ahead. A click on the farther enemy's
            // object switches the target to it and shows the lock fill.
            Assert.Same(near.transform, Me.WeaponController.Target);

            Assert.True(Host.Click(far.gameObject.name));
            Host.Frames(10);
            Assert.Same(far.transform, Me.WeaponController.Target);
            Assert.True(Shown("PlayerTargetting/TargetLocker/fill"));
        }

        [Fact]
        public void BotsFightUnitsDieAndComeBackWithTheirMessagesAndBars()
        {
            FreshStart.NewDevice();
            FreshStart.Run(BotsFight);
        }

        static void BotsFight()
        {
            OpenMap("Map_TDM");
            List<UnitObject> bots = GameInfo.Units.FindAll(unit => unit != Me);
            Dictionary<UnitObject, Vector3> spawns = bots.ToDictionary(bot => bot, bot => bot.transform.position);
            var fired = new HashSet<string>();
            foreach (UnitObject bot in bots)
            {
                // A shot from the ability weapon counts as "ability", and any other shot counts as
                // "weapon".
                bot.WeaponController.OnWeaponShoot.AddListener((who, weapon) => fired.Add(weapon == bot.GetWeapon(Weapon.Purpose.Ability) ? "ability" : "weapon"));
            }
            Host.Seconds(30);
            // After 30 seconds at least one bot has moved more than 3 from its spawn, both kinds
            // of shot have been seen, and some bot has taken damage.
            Assert.Contains(bots, bot => (bot.transform.position - spawns[bot]).magnitude > 3f);
            Assert.Equal(new[] { "ability", "weapon" }, fired.OrderBy(x => x));
            Assert.Contains(bots, bot => GameInfo.DamageTaken[bot.UnitController] > 0f);
            Assert.Equal("HealthBarsController/Bars/Bar[7]/text: \"" + Me.UnitController.Name + "\"", Line("HealthBarsController/Bars/Bar[7]/text"));

            UnitObject enemy = Enemies[0];
            enemy.UnitController.Hit(1000f, Me.UnitController);
            Host.Frames(5);
            Assert.Equal("KillMessage/message: \"You destroyed " + enemy.UnitController.Name + "\"", Line("KillMessage/message"));
            Me.UnitController.Hit(1000f, enemy.UnitController);
            Host.Frames(5);
            Assert.Equal("DeathMessage/message: \"Killed by " + enemy.UnitController.Name + "\"", Line("DeathMessage/message"));
            // The player's death shows the killer's name and a respawn count of 5.
            Assert.Equal("RespawnTimer/count: \"5\"", Line("RespawnTimer/count"));
            Assert.False(Me.UnitController.IsAlive);

            Host.Seconds(6);
            // After six seconds both units are alive again, and the player stands on one of its
            // team's spawn points.
            Assert.True(Me.UnitController.IsAlive && enemy.UnitController.IsAlive);
            Assert.False(Shown("DeathMessage/message"));
            Assert.Contains(UnityEngine.Object.FindObjectOfType<MapInfo>().GetRespPoints(Me.UnitController.Team), point => (point.position - Me.transform.position).magnitude < 0.01f);
        }

        [Fact]
        public void ABotDrivesToACrystalFifteenUnitsAway()
        {
            FreshStart.NewDevice();
            FreshStart.Run(BotTakesACrystal);
        }

        static void BotTakesACrystal()
        {
            // The first-crystal delay is raised to 500, so only the crystal the test spawns
            // exists.
            OpenMap("Map_Crystals", "\"firstCrystalDelay\": 5", "\"firstCrystalDelay\": 500");
            StopBots();
            UnitObject bot = Enemies[0];
            bot.GetComponent<Bot>().enabled = true;
            // It lands 11 to 19 from the bot, farther from its teammates.
            UnityEngine.Object.FindObjectOfType<CrystalSpawner>().SpawnCrystal(bot.transform.position + new Vector3(-15f, 0f, 0f));
            Host.Seconds(10);
            // The bot must carry that crystal within ten seconds.
            Assert.Equal(1, UnityEngine.Object.FindObjectOfType<MapInfoCrystals>().UnitsWithCrystals[bot.UnitController]);
        }

        [Fact]
        public void ABotFiresAtALiveEnemyWhileADeadOneLiesNearer()
        {
            FreshStart.NewDevice();
            FreshStart.Run(FireByTheDead);
        }

        static void FireByTheDead()
        {
            OpenMap("Map_TDM");
            StopBots();
            UnitObject bot = Enemies[0];
            // These are the bot's foes. The one 5 away is killed, and the one 8 away must lose
            // health within three seconds.
            List<UnitObject> foes = GameInfo.Units.FindAll(unit => unit.UnitController.Team == Me.UnitController.Team);
            Place(foes[0], bot.transform.position + new Vector3(-5f, 0f, 0f));
            Place(foes[1], bot.transform.position + new Vector3(0f, 0f, -8f));
            foes[0].UnitController.Hit(1000f, bot.UnitController);
            bot.GetComponent<Bot>().enabled = true;
            Host.Seconds(3);
            Assert.True(foes[1].UnitController.HealthAmount < 1f);
        }

        [Fact]
        public void ABushHidesAUnitFromTheOtherTeamUntilItFires()
        {
            FreshStart.NewDevice();
            FreshStart.Run(HideInABush);
        }

        static void HideInABush()
        {
            OpenMap("Map_TDM");
            StopBots();
            UnitObject enemy = Enemies[0];
            Place(enemy, UnityEngine.Object.FindObjectOfType<MapInfo>().Bushes[0].transform.position);
            Host.Frames(10);
            // In the bush the enemy is missing from the player team's visible set, its renderers
            // are off, and its name is not on screen.
            Assert.DoesNotContain(enemy, VisibilityController.GetTeamVisible(Me.UnitController.Team));
            Assert.All(enemy.GetComponentsInChildren<Renderer>(), renderer => Assert.False(renderer.enabled));
            Assert.DoesNotContain("\"" + enemy.UnitController.Name + "\"", Host.ScreenText());

            enemy.WeaponController.Shoot(Weapon.Purpose.Basic, Vector3.forward);
            Host.Frames(10);
            // Ten frames after it fires, the enemy is visible and rendered again.
            Assert.Contains(enemy, VisibilityController.GetTeamVisible(Me.UnitController.Team));
            Assert.All(enemy.GetComponentsInChildren<Renderer>(), renderer => Assert.True(renderer.enabled));
        }

        [Fact]
        public void TeamDeathmatchScoresKillsAndTheRoundTimeEndsIt()
        {
            FreshStart.NewDevice();
            FreshStart.Run(Deathmatch);
        }

        static void Deathmatch()
        {
            OpenMap("Map_TDM", "\"roundTime\": 150", "\"roundTime\": 1");
            StopBots();
            bool? won = null;
            ScoreCounter.OnGameFinish.AddListener(win => won = win);
            Enemies[0].UnitController.Hit(1000f, Me.UnitController);
            Host.Frames(2);
            // The kill counts on the left score. The one-second round has not ended yet.
            Assert.Equal("TwoTeamsScore/leftText: \"1\"", Line("TwoTeamsScore/leftText"));
            Assert.Null(won);

            // The round clock runs on real time, so the thread sleeps past it before the frames
            // let the win register.
            Thread.Sleep(1100);
            Host.Frames(60);
            Assert.True(won);
            Assert.True(Shown("GameOverTwoTeams/Win"));
        }

        [Fact]
        public void CrystalsArePickedUpDroppedByTheDeadAndWinAfterTheDelay()
        {
            FreshStart.NewDevice();
            FreshStart.Run(Crystals);
        }

        /// <summary>
        /// Spawns the crystals at the spawner and walks the unit over each.
        /// </summary>
        static void Collect(UnitObject unit, int count)
        {
            var map = UnityEngine.Object.FindObjectOfType<MapInfoCrystals>();
            CrystalSpawner spawner = UnityEngine.Object.FindObjectOfType<CrystalSpawner>();
            for (int i = 0; i < count; i++)
            {
                // Each crystal is spawned at the spawner, and 1.2 seconds pass before the unit is
                // walked over them.
                spawner.SpawnCrystal(spawner.transform.position);
            }
            Host.Seconds(1.2f);
            // The list is copied first, because picking a crystal up removes it from map.Crystals.
            foreach (CollectableObject crystal in map.Crystals.ToList())
            {
                Place(unit, crystal.transform.position);
            }
        }

        static void Crystals()
        {
            // With the first-crystal delay at 0, one crystal is there within 1.2 seconds.
            OpenMap("Map_Crystals", "\"firstCrystalDelay\": 5", "\"firstCrystalDelay\": 0");
            StopBots();
            var map = UnityEngine.Object.FindObjectOfType<MapInfoCrystals>();
            Host.Seconds(1.2f);
            Assert.Single(map.Crystals);
            Place(Me, map.Crystals[0].transform.position);
            Assert.Empty(map.Crystals);
            Assert.Equal(1, map.UnitsWithCrystals[Me.UnitController]);
            Assert.Equal("CrystalsScore/leftText: \"1\"", Line("CrystalsScore/leftText"));

            UnitObject enemy = Enemies[0];
            Me.UnitController.Hit(1000f, enemy.UnitController);
            // The dead player's crystal drops back onto the map, and its team score returns to 0.
            Assert.Single(map.Crystals);
            Assert.Equal(0, map.TeamScore[Me.UnitController.Team]);

            // Collect walks the enemy over 9 new crystals and the dropped one, so the enemy team
            // reaches 10.
            Collect(enemy, 9);
            Assert.Equal(10, map.TeamScore[enemy.UnitController.Team]);
            Host.Seconds(14);
            // Fourteen seconds later the win timer shows 1, and 1.5 more seconds end the match in
            // a loss.
            Assert.Equal("CrystalsScore/WinTimer/Text: \"1\"", Line("CrystalsScore/WinTimer/Text"));
            Host.Seconds(1.5f);
            Assert.True(Shown("GameOverTwoTeams/Lose"));
        }

        [Fact]
        public void AHoldPointIsCapturedHeldThroughOvertimeAndWon()
        {
            FreshStart.NewDevice();
            FreshStart.Run(HoldThePoint);
        }

        static void HoldThePoint()
        {
            OpenMap("Map_HoldPoint");
            StopBots();
            bool? won = null;
            ScoreCounter.OnGameFinish.AddListener(win => won = win);
            var map = UnityEngine.Object.FindObjectOfType<MapInfoPoint>();
            UnitObject enemy = Enemies[0];
            Vector3 away = enemy.transform.position;
            Place(Me, map.HoldPoint.transform.position);
            Host.Seconds(9);
            // After nine seconds on the point it is still uncontrolled (-1). At 10.5 seconds the
            // player's team controls it.
            Assert.Equal(-1, map.PointControlled);
            Host.Seconds(1.5f);
            Assert.Equal(Me.UnitController.Team, map.PointControlled);

            // An enemy on the point when the hold time is reached holds the owner in overtime.
            Host.Seconds(70);
            Place(enemy, map.HoldPoint.transform.position);
            Host.Seconds(30);
            // An enemy on the point when the hold time comes keeps the match in overtime without a
            // win.
            Assert.Equal("HoldPointScore/Overtime: \"overtime\"", Line("HoldPointScore/Overtime"));
            Assert.False(Shown("GameOverTwoTeams/Win"));

            Place(enemy, away);
            // Once the enemy leaves, 10.5 seconds bring the win, and OnGameFinish reports true.
            Host.Seconds(10.5f);
            Assert.True(Shown("GameOverTwoTeams/Win"));
            Assert.True(won);
        }

        [Fact]
        public void PickupsTakeEffectAndComeBackAfterTheirDelay()
        {
            FreshStart.NewDevice();
            FreshStart.Run(PickUp);
        }

        static void PickUp()
        {
            // Patching "Time" from 10 to 2 shortens the pickups' effects. The two pickups the
            // player drives over both switch off.
            OpenMap("Map_TDM", "\"Time\": 10", "\"Time\": 2");
            StopBots();
            CollectablePlace[] places = UnityEngine.Object.FindObjectOfType<MapInfo>().CollectablePlaces;
            UnitObject enemy = Enemies[0];
            Vector3 start = Me.transform.position;
            Place(Me, places[0].transform.position);
            Place(Me, places[1].transform.position);
            Place(Me, start);
            Assert.All(places, place => Assert.False(place.Object.gameObject.activeSelf));

            // The gun reaches 12: twice that with both range bonuses, until they expire.
            Place(enemy, Me.transform.position + new Vector3(0f, 0f, 20f));
            Me.WeaponController.Shoot(Weapon.Purpose.Basic, Vector3.forward);
            Host.Seconds(1f);
            float health = enemy.UnitController.HealthAmount;
            Assert.True(health < 1f);
            // The bonuses run on real time, so after a 2.1-second sleep they have expired and the
            // same shot leaves the enemy's health unchanged.
            Thread.Sleep(2100);
            Host.Seconds(1f);
            Me.WeaponController.Shoot(Weapon.Purpose.Basic, Vector3.forward);
            Host.Seconds(1f);
            Assert.Equal(health, enemy.UnitController.HealthAmount);

            Host.Seconds(12.5f);
            // After 12.5 more seconds both pickups are active again.
            Assert.All(places, place => Assert.True(place.Object.gameObject.activeSelf));
        }

        [Fact]
        public void TheGameOverCreditsTheMatchAndItsRewardGoesBackToTheHangar()
        {
            FreshStart.NewDevice();
            FreshStart.Run(WinAndGoBack);
        }

        static void WinAndGoBack()
        {
            OpenHangar();
            Back();
            Tap("BottomBar/Maps");
            // The third map field is selected before Fight, and the match that loads is a crystal
            // match.
            Tap("MapField[2]/Select");
            Tap("BottomBar/Fight", 10);
            StopBots();
            Enemies[0].UnitController.Hit(1000f, Me.UnitController);
            Collect(Me, 10);
            // The kill and the ten crystals win the match 16 seconds later.
            Host.Seconds(16);
            Assert.True(Shown("GameOverTwoTeams/Win"));
            Assert.Equal("GameOverTwoTeams/Left/Row/name: \"" + Me.UnitController.Name + "\"", Line("GameOverTwoTeams/Left/Row/name"));
            Assert.Equal("GameOverTwoTeams/Left/Row/damage: \"1000\"", Line("GameOverTwoTeams/Left/Row/damage"));
            Assert.Equal("GameOverTwoTeams/Right/Row[3]/death: \"0\"", Line("GameOverTwoTeams/Right/Row[3]/death"));
            // The win credits 20 + 1 + 5 experience, one case, one won game and progress on the
            // first daily mission.
            Assert.Equal(20 + 1 + 5, Money.Get(Money.Param.Experience));
            Assert.Equal(1, PlayerCases.CaseCount);
            Assert.Equal(1, PlayerStatistics.Get(PlayerStatistics.ParamType.GameWon));
            Assert.Equal(1, Data.DailyMissions.Instance.Missions[0].Progress);

            // A tap during the tally ends it once: the next tap shows the case.
            Tap("GameOverTwoTeams/Hangar");
            // The next tap, after 150 frames, shows a damage value of 5. The following tap leaves
            // the reward screen up.
            Tap("BattleReward/Click", 150);
            Assert.Equal("BattleReward/damageValue: \"5\"", Line("BattleReward/damageValue"));
            Tap("BattleReward/Click", 60);
            Assert.True(Shown("BattleReward/Click"));
            // The last tap logs an interstitial, returns to Menu_scene and shows the earned case
            // in the first slot.
            string said = Console(() => Tap("BattleReward/Click"));
            Assert.Contains("Dordevel: interstitial shown", said);
            Assert.Equal("Menu_scene", SceneManager.GetActiveScene().name);
            Assert.True(Shown("BottomBar/Fight") && Shown("CasePanel/CaseSlot1/icon/Open"));
        }
    }
}
