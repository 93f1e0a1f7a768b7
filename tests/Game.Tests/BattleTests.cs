/*
 * Exercises combat units without a map scene: each Fact points the game at an empty device and
 * runs its static body in a fresh load through FreshStart, so no static state carries over from
 * another test. A body calls StartBattle first, places units with Spawn, and moves time on with
 * Host. Shoot starts a weapon and then lets simulated time pass, so the bullet, zone or effect has
 * landed before the next assertion runs. Health is checked as a fraction of full, so 0.75 means a
 * quarter of the unit's health is gone.
 */
using Data;
using Default.Utils;
using Dordevel;
using Game.Unit;
using PlayerInfo;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BattleTests
    {
        /// <summary>
        /// What GameSceneInitializer does before it creates the units.
        /// </summary>
        static void StartBattle()
        {
            // Spawn adds units to GameInfo after this reset, so every body calls StartBattle
            // before its first Spawn.
            SavePrefs.Init();
            SynchronizedTime.Init();
            PlayerInfoInitializer.Init();
            GameInfo.Reset();
            ExplosionController.Init();
            BulletController.Init();
        }

        /// <summary>
        /// Creates a unit as the battle does, and brings it to life where a respawn would.
        /// </summary>
        static UnitObject Spawn(string unitName, int team, float x, float z, float yaw = 0f)
        {
            // The unit's name is its type followed by its team, so the shooter and the friend in
            // Fight both get "Tank_Light0" and the enemy gets "Tank_Light1".
            UnitObject unit = UnitObject.Create(new UnitCreateParams(unitName + team, UnitsInfo.GetUnit(unitName)));
            unit.UnitController.SetTeam(team);
            unit.UnitController.SetName(unitName + team);
            GameInfo.AddUnit(unit);
            // Position and yaw are set before Init, so the unit comes to life already in place. A
            // yaw of 180 turns it to face -z, back towards a shooter at the origin.
            unit.transform.position = new Vector3(x, 0f, z);
            unit.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
            unit.UnitController.Init();
            return unit;
        }

        /// <summary>
        /// Every shot is aimed along Vector3.forward. The default half second is long enough for a
        /// shot to reach a target a few units away, and callers pass more time where they need it.
        /// </summary>
        static void Shoot(UnitObject unit, Weapon.Purpose purpose, float seconds = 0.5f)
        {
            unit.WeaponController.Shoot(purpose, Vector3.forward);
            Host.Seconds(seconds);
        }

        [Fact]
        public void AUnitMovesAndItsGunKillsAnEnemyButNotAFriend()
        {
            // NewDevice gives the run empty prefs and an unreachable time server before Run loads
            // Fight afresh.
            FreshStart.NewDevice();
            FreshStart.Run(Fight);
        }

        static void Fight()
        {
            StartBattle();
            UnitObject shooter = Spawn("Tank_Light", 0, 0f, 0f);
            UnitObject friend = Spawn("Tank_Light", 0, 0f, 3f);
            UnitObject enemy = Spawn("Tank_Light", 1, 0f, 8f, 180f);
            // A light tank carries three weapon objects, and its ability slot holds a shield.
            Assert.Equal(3, shooter.WeaponObjects.Count);
            Assert.IsType<ShieldObject>(shooter.GetWeaponObject(Weapon.Purpose.Ability));
            int hits = 0;
            DestroyableObject killer = null;
            // These listeners count the enemy's hits and record who killed it, for the checks
            // after the shots.
            enemy.UnitController.OnHit.AddListener((victim, from, damage) => hits++);
            enemy.UnitController.OnDie.AddListener((victim, from) => killer = from);

            // Ten frames of backward control move the enemy from z 8 to z 7. After the control is
            // cleared, one more frame runs and z must still read 7 to two decimals, so the unit
            // stops once it has no control.
            enemy.UnitController.SetControl(() => Vector3.back);
            Host.Frames(10);
            enemy.UnitController.SetControl(null);
            Host.Frames(1);
            Assert.Equal(7f, enemy.transform.position.z, 2);

            // A single basic hit takes 0.25 of full health. Three more shots one second apart
            // bring the hits to 4, and 4 × 0.25 kills the enemy; this matches 4 shots and 100
            // damage, or 25 per hit.
            Shoot(shooter, Weapon.Purpose.Basic);
            Assert.Equal(1, hits);
            Assert.Equal(0.75f, enemy.UnitController.HealthAmount, 3);
            for (int i = 0; i < 3; i++)
            {
                Shoot(shooter, Weapon.Purpose.Basic, 1f);
            }

            Assert.Equal(4, hits);
            Assert.False(enemy.UnitController.IsAlive);
            Assert.Same(shooter.UnitController, killer);
            Assert.Equal(1, GameInfo.Kills[shooter.UnitController]);
            Assert.Equal(1, GameInfo.Deaths[enemy.UnitController]);
            Assert.Equal(1, GameInfo.TeamKills[0]);
            Assert.Equal(100f, GameInfo.DamageDone[shooter.UnitController]);
            Assert.Equal(4, GameInfo.Shots[shooter.UnitController]);
            // The friend stands on the line of fire at z 3 and is still at full health.
            Assert.Equal(1f, friend.UnitController.HealthAmount);

            // A dead unit stops; the next life starts at full health.
            enemy.UnitController.Init();
            // The assertion checks that Init brings a dead unit back at full health.
            Assert.Equal(1f, enemy.UnitController.HealthAmount);

            // A unit put away during its shot fires again once it is back.
            shooter.WeaponController.Shoot(Weapon.Purpose.Basic, Vector3.forward);
            // The unit is switched off and back on while its first shot is still pending. From a
            // fresh full life, 0.5 is two quarter hits.
            shooter.gameObject.SetActive(false);
            shooter.gameObject.SetActive(true);
            Shoot(shooter, Weapon.Purpose.Basic);
            Assert.Equal(0.5f, enemy.UnitController.HealthAmount, 3);
        }

        [Fact]
        public void AShotgunSpreadsItsPellets()
        {
            FreshStart.NewDevice();
            FreshStart.Run(ShootTheShotgun);
        }

        static void ShootTheShotgun()
        {
            StartBattle();
            UnitObject shooter = Spawn("Tank_Heavy", 0, 0f, 0f);
            UnitObject[] targets = new UnitObject[3];
            for (int i = 0; i < 3; i++)
            {
                // For i = 0, 1 and 2 the angle is -15°, 0° and +15°. At a radius of 5 the third
                // target sits at about (1.29, 4.83), so the three targets span a 30° arc in front
                // of the heavy tank.
                float angle = (i - 1) * 15f * Mathf.Deg2Rad;
                targets[i] = Spawn("Tank_Light", 1, 5f * Mathf.Sin(angle), 5f * Mathf.Cos(angle));
            }

            Shoot(shooter, Weapon.Purpose.Basic);

            // One burst takes 0.12 from every target in the arc. After the second burst the
            // expected health is 0.76, which is two bursts' worth.
            Assert.All(targets, target => Assert.Equal(0.88f, target.UnitController.HealthAmount, 3));

            // A burst that never waits is over at once: the next one fires.
            Shoot(shooter, Weapon.Purpose.Basic);
            Assert.All(targets, target => Assert.Equal(0.76f, target.UnitController.HealthAmount, 3));
        }

        [Fact]
        public void AMeleeUnitLungesAtAnEnemy()
        {
            FreshStart.NewDevice();
            FreshStart.Run(Lunge);
        }

        static void Lunge()
        {
            StartBattle();
            UnitObject attacker = Spawn("Tank_Support", 0, 0f, 0f);
            UnitObject enemy = Spawn("Tank_Light", 1, 0f, 3.5f);
            // Two frames pass before the attack, so both units are settled in place.
            Host.Frames(2);

            Shoot(attacker, Weapon.Purpose.Basic);

            // The support unit starts at the origin and must end past z 1, so the lunge carries it
            // towards the enemy at 3.5. The enemy loses 0.35 of its health.
            Assert.True(attacker.transform.position.z > 1f);
            Assert.Equal(0.65f, enemy.UnitController.HealthAmount, 3);
        }

        [Fact]
        public void AShieldCancelsDamageWhileItIsUp()
        {
            FreshStart.NewDevice();
            FreshStart.Run(HoldTheShield);
        }

        static void HoldTheShield()
        {
            StartBattle();
            UnitObject shooter = Spawn("Tank_Light", 1, 0f, 0f);
            UnitObject defender = Spawn("Tank_Light", 0, 0f, 6f, 180f);

            // With the ability prepared, the defender's shield is up and a hit leaves its health
            // at 1. Once the ability is put down, the same shot takes the usual 0.25.
            defender.WeaponController.PrepareWeapon(Weapon.Purpose.Ability, true);
            Shoot(shooter, Weapon.Purpose.Basic);
            Assert.Equal(1f, defender.UnitController.HealthAmount);

            defender.WeaponController.PrepareWeapon(Weapon.Purpose.Ability, false);
            Shoot(shooter, Weapon.Purpose.Basic);
            Assert.Equal(0.75f, defender.UnitController.HealthAmount, 3);

            // Raised twice, it cancels a hit once, and heals nothing more.
            defender.WeaponController.PrepareWeapon(Weapon.Purpose.Ability, true);
            defender.WeaponController.PrepareWeapon(Weapon.Purpose.Ability, true);
            Shoot(shooter, Weapon.Purpose.Basic);
            Assert.Equal(0.75f, defender.UnitController.HealthAmount, 3);
        }

        [Fact]
        public void AZoneAndAGrenadeDamageEnemiesAroundThem()
        {
            FreshStart.NewDevice();
            FreshStart.Run(PlaceAZoneAndThrowAGrenade);
        }

        static void PlaceAZoneAndThrowAGrenade()
        {
            StartBattle();
            UnitObject heavy = Spawn("Tank_Heavy", 0, 0f, 0f);
            // The friend at (1.5, 1) and the enemy at (-1, 2.5) both stand within reach of the
            // heavy's ultimate. ResetCooldown lets the ultimate fire at once.
            UnitObject friend = Spawn("Tank_Light", 0, 1.5f, 1f);
            UnitObject enemy = Spawn("Tank_Light", 1, -1f, 2.5f);
            heavy.WeaponController.ResetCooldown(Weapon.Purpose.Ultimate);

            Shoot(heavy, Weapon.Purpose.Ultimate);
            // The zone takes 0.4 from the enemy and nothing from the friend. The zone object
            // exists right after the cast and is gone three seconds later.
            Assert.Equal(0.6f, enemy.UnitController.HealthAmount, 3);
            Assert.Equal(1f, friend.UnitController.HealthAmount);
            Assert.NotNull(Object.FindObjectOfType<ZoneObject>());
            Host.Seconds(3f);
            Assert.Null(Object.FindObjectOfType<ZoneObject>());

            // The new pair stands at x 10, away from the first fight. The grenade gets a full
            // second to reach a target 5 ahead, and it halves that target's health.
            UnitObject thrower = Spawn("Tank_Light", 0, 10f, 0f);
            UnitObject target = Spawn("Tank_Light", 1, 10f, 5f);
            thrower.WeaponController.ResetCooldown(Weapon.Purpose.Ultimate);
            Shoot(thrower, Weapon.Purpose.Ultimate, 1f);
            Assert.Equal(0.5f, target.UnitController.HealthAmount, 3);

            // A grenade of team -1 takes everyone for an enemy.
            UnitObject loner = Spawn("Tank_Light", -1, 20f, 0f);
            // Both units are on team -1, and the second is hit all the same.
            UnitObject other = Spawn("Tank_Light", -1, 20f, 5f);
            loner.WeaponController.ResetCooldown(Weapon.Purpose.Ultimate);
            Shoot(loner, Weapon.Purpose.Ultimate, 1f);
            Assert.Equal(0.5f, other.UnitController.HealthAmount, 3);
        }

        [Fact]
        public void BulletsWithAffectorsPoisonSlowAndStun()
        {
            FreshStart.NewDevice();
            FreshStart.Run(ShootAffectors);
        }

        static void ShootAffectors()
        {
            StartBattle();
            // The two shooter and target pairs stand 10 apart on x, so each shot can only reach
            // its own target.
            UnitObject poisoner = Spawn("Tank_Heavy", 0, 0f, 0f);
            UnitObject support = Spawn("Tank_Support", 0, 10f, 0f);
            UnitObject poisoned = Spawn("Tank_Light", 1, 0f, 6f);
            UnitObject target = Spawn("Tank_Light", 1, 10f, 6f);

            Shoot(poisoner, Weapon.Purpose.Ability);
            // Ranges are used because poison ticks over time. The first hit leaves 0.85 to 0.9,
            // and three more seconds of ticks bring health to about 0.7.
            Assert.InRange(poisoned.UnitController.HealthAmount, 0.85f, 0.9f);
            Host.Seconds(3f);
            Assert.InRange(poisoned.UnitController.HealthAmount, 0.69f, 0.71f);

            Shoot(support, Weapon.Purpose.Ability);
            // The slow halves the move speed multiplier, and the multiplier is back to 1 after 2.5
            // seconds.
            Assert.Equal(0.5f, target.UnitParams.GetMultiplier(UnitParams.ParamType.MoveSpeed));
            Host.Seconds(2.5f);
            Assert.Equal(1f, target.UnitParams.GetMultiplier(UnitParams.ParamType.MoveSpeed));

            support.WeaponController.ResetCooldown(Weapon.Purpose.Ultimate);
            Shoot(support, Weapon.Purpose.Ultimate);
            // The stun makes the target inactive, and it is active again two seconds later.
            Assert.False(target.UnitController.IsActive);
            Host.Seconds(2f);
            Assert.True(target.UnitController.IsActive);

            // An effect that has ended leaves the target's death alone.
            target.UnitController.Hit(1000f, support.UnitController);
            // A lethal hit after the stun has ended still leaves the unit inactive.
            Assert.False(target.UnitController.IsActive);
        }
    }
}
