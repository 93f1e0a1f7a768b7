/*
 * Computes each unit parameter as a base value times a multiplier plus an additive. Base values
 * exist only for health (by level) and move speed; any other type reads a base of 1. Timed bonuses
 * add their values to the multipliers when added, and subtract them when Refresh finds them older
 * than their Time in seconds, measured with DateTime.Now.
 */
using System;
using System.Collections.Generic;
using Data;
using Default.Utils;
using UnityEngine;

namespace Game.Unit {
    public class UnitParams {
        public enum ParamType {
            Health,
            MoveSpeed,
            Damage,
            Range
        }

        [Serializable]
        public class ParamValue {
            public ParamType Type;
            public float Value;
        }

        [Serializable]
        public class Bonus {
            public ParamValue[] Values;
            public float Time;
        }

        private const float eps = 1e-06f;

        private readonly Dictionary<ParamType, float> initials = new Dictionary<ParamType, float>();
        private readonly Dictionary<ParamType, float> multipliers = new Dictionary<ParamType, float>();
        private readonly Dictionary<ParamType, float> additives = new Dictionary<ParamType, float>();

        private List<ValuePair<Bonus, DateTime>> bonusList = new List<ValuePair<Bonus, DateTime>>();

        public UnitParams(UnitsInfo.Unit unit, int level) {
            initials[ParamType.Health] = unit.GetHealth(level);
            initials[ParamType.MoveSpeed] = unit.MoveSpeed;
        }

        public float this[ParamType param] {
            get {
                // A move speed of 5 with multiplier 1.2 and additive 1 reads 5 * 1.2 + 1 = 7.
                var value = initials.TryGetValue(param, out var v) ? v : 1f;
                return Modify(value, param);
            }
        }

        public float Modify(float initialValue, ParamType param) {
            return initialValue * GetMultiplier(param) + GetAdditive(param);
        }

        public void SetMultiplier(ParamType param, float ratio) {
            // A ratio within eps of 1 removes the entry, leaving the default of 1.
            if (Mathf.Abs(ratio - 1f) < eps) multipliers.Remove(param);
            else multipliers[param] = ratio;
        }

        public float GetMultiplier(ParamType param) {
            return multipliers.TryGetValue(param, out var v) ? v : 1f;
        }

        public void SetAdditive(ParamType param, float amount) {
            // A near-zero amount removes the entry, leaving the default of 0.
            if (Mathf.Abs(amount) < eps) additives.Remove(param);
            else additives[param] = amount;
        }

        public float GetAdditive(ParamType param) {
            return additives.TryGetValue(param, out var v) ? v : 0f;
        }

        public void AddBonus(Bonus bonus) {
            bonusList.Add(new ValuePair<Bonus, DateTime>(bonus, DateTime.Now));

            for (var i = 0; i < bonus.Values.Length; i++) {
                var param = bonus.Values[i];
                // Bonus values add to the multiplier, so two bonuses of 0.2 on MoveSpeed give 1 +
                // 0.2 + 0.2 = 1.4.
                SetMultiplier(param.Type, GetMultiplier(param.Type) + param.Value);
            }
        }

        private void RemoveBonus(Bonus bonus) {
            for (var i = 0; i < bonusList.Count; i++) {
                if (bonusList[i].Key == bonus) {
                    RemoveBonus(i);
                    return;
                }
            }
        }

        private void RemoveBonus(int id) {
            for (var i = 0; i < bonusList[id].Key.Values.Length; i++) {
                var param = bonusList[id].Key.Values[i];
                // Subtracting the same value restores the multiplier; once it is back within eps
                // of 1, SetMultiplier drops the entry.
                SetMultiplier(param.Type, GetMultiplier(param.Type) - param.Value);
            }

            bonusList.RemoveAt(id);
        }

        /// <summary>
        /// Must be called for bonuses to expire; the unit that holds the params calls it each fixed step.
        /// </summary>
        public void Refresh() {
            var now = DateTime.Now;

            for (var i = 0; i < bonusList.Count; i++) {
                // A bonus with Time 5 expires on the first refresh more than 5 seconds after it
                // was added.
                if ((now - bonusList[i].Value).TotalSeconds > bonusList[i].Key.Time) {
                    RemoveBonus(i);
                    // Steps back because RemoveAt shifts the next bonus into index i.
                    i--;
                }
            }
        }
    }
}
