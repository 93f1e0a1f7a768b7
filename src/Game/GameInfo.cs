/*
 * Holds match-wide statistics in static state: the unit list, per-unit kill, death, damage, shot
 * and hit counters, and kills per team. Reset clears all of these at the start of a match. AddUnit
 * then registers each unit, seeds its counters at zero keyed by its UnitController, and subscribes
 * to its hit, death and shot events. Those handlers update the counters and re-raise events so
 * that other code can react to kills, hits and score changes.
 */
using System.Collections.Generic;
using Default.Utils;
using Game.Unit;
using UnityEngine;

namespace Game {
    public static class GameInfo {
        public static readonly Event<int> OnScoreChange = new Event<int>();
        public static readonly Event<DestroyableObject, DestroyableObject> OnKill = new Event<DestroyableObject, DestroyableObject>();
        public static readonly Event<DestroyableObject, DestroyableObject, float> OnHit = new Event<DestroyableObject, DestroyableObject, float>();

        public static readonly List<UnitObject> Units = new List<UnitObject>();
        public static readonly Dictionary<DestroyableObject, int> Kills = new Dictionary<DestroyableObject, int>();
        public static readonly Dictionary<DestroyableObject, int> Deaths = new Dictionary<DestroyableObject, int>();
        public static readonly Dictionary<DestroyableObject, float> DamageDone = new Dictionary<DestroyableObject, float>();
        public static readonly Dictionary<DestroyableObject, float> DamageTaken = new Dictionary<DestroyableObject, float>();
        public static readonly Dictionary<DestroyableObject, int> Shots = new Dictionary<DestroyableObject, int>();
        public static readonly Dictionary<DestroyableObject, int> Hits = new Dictionary<DestroyableObject, int>();
        public static readonly Dictionary<int, int> TeamKills = new Dictionary<int, int>();

        public static UnitObject PlayerUnit;
        public static float RespDelay = 5f;

        public static void Reset() {
            Units.Clear();
            Kills.Clear();
            Deaths.Clear();
            DamageDone.Clear();
            DamageTaken.Clear();
            Shots.Clear();
            Hits.Clear();
            TeamKills.Clear();
        }

        public static void AddUnit(UnitObject unit) {
            Units.Add(unit);
            // Counters are keyed by UnitController, the object that arrives as who or from in the
            // handlers. Dictionary.Add throws if the same controller is added twice without a
            // Reset.
            Kills.Add(unit.UnitController, 0);
            Deaths.Add(unit.UnitController, 0);
            DamageDone.Add(unit.UnitController, 0);
            DamageTaken.Add(unit.UnitController, 0);
            Shots.Add(unit.UnitController, 0);
            Hits.Add(unit.UnitController, 0);

            // All units of a team share one TeamKills entry, so only the first unit of that team
            // creates it.
            if (!TeamKills.ContainsKey(unit.UnitController.Team)) {
                TeamKills.Add(unit.UnitController.Team, 0);
            }

            unit.UnitController.OnHit.AddListener(OnTankHit);
            unit.UnitController.OnDie.AddListener(OnTankKill);
            unit.WeaponController.OnWeaponShoot.AddListener(OnWeaponShot);
        }

        public static void OnTankKill(DestroyableObject who, DestroyableObject from) {
            if (who != null && Deaths.ContainsKey(who)) {
                Deaths[who]++;
            }

            // Only killers registered through AddUnit score. A kill from an unknown source still
            // counts the death and still raises OnKill. OnScoreChange carries the scoring team's
            // id.
            if (from != null && Kills.ContainsKey(from)) {
                Kills[from]++;
                TeamKills[from.Team]++;
                OnScoreChange.Invoke(from.Team);
            }

            OnKill.Invoke(who, from);
        }

        public static void OnTankHit(DestroyableObject who, DestroyableObject from, float damage) {
            if (who != null && DamageTaken.ContainsKey(who)) {
                DamageTaken[who] += damage;
            }

            if (from != null && DamageDone.ContainsKey(from)) {
                DamageDone[from] += damage;
            }

			OnHit.Invoke(who, from, damage);
        }

        public static void OnWeaponShot(DestroyableObject who, Weapon what) {
            if (who != null) {
                Shots[who]++;
            }
        }
    }
}
