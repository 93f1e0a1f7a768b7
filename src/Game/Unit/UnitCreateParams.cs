/*
 * Holds the inputs for creating a unit, clamping the level to at least 1 and the skin id into
 * 0..SkinsCount-1, so a skinId of 5 with 3 skins becomes 2.
 */
using Data;
using UnityEngine;

namespace Game.Unit {
    public class UnitCreateParams {
        public readonly string PlayerName;
        public readonly UnitsInfo.Unit Unit;
        public readonly int Level;
        public readonly int SkinId;

        public UnitCreateParams(string name, UnitsInfo.Unit unit, int level = 1, int skinId = 0) {
            PlayerName = name;
            Unit = unit;
            Level = Mathf.Max(1, level);
            SkinId = Mathf.Min(Mathf.Max(0, skinId), Unit.SkinsCount - 1);
        }
    }
}
