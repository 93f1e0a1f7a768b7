/*
 * Hangar-side unit type with a typed factory that builds it from create parameters.
 */
using Data;
using Game.Unit;
using UnityEngine;

namespace Hangar {
    public class UnitHangar : UnitBase {
        public static UnitHangar Create(UnitCreateParams unit) {
            return Create<UnitHangar>(unit);
        }
    }
}
