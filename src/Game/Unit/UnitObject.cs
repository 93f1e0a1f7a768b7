/*
 * Assembles a complete unit on top of UnitBase.Create by adding physics, the weapon controller and
 * the unit controller in that order, then links each weapon object to the controller.
 */
using Data;
using UnityEngine;

namespace Game.Unit {
    public class UnitObject : UnitBase {
        public UnitController UnitController { get; private set; }

        public UnitPhysics UnitPhysics { get; private set; }

        public WeaponController WeaponController { get; private set; }

        public UnitsInfo.Unit UnitInfo { get; private set; }

        public static UnitObject Create(UnitCreateParams unit) {
            var obj = Create<UnitObject>(unit);

            var go = obj.gameObject;

            obj.UnitPhysics = go.AddComponent<UnitPhysics>();

            obj.UnitPhysics.Init(obj);

            obj.WeaponController = go.AddComponent<WeaponController>();
            obj.WeaponController.Init(obj);

            obj.UnitInfo = unit.Unit;

            foreach (var x in obj.WeaponObjects) {
                x.Value.Init(obj.WeaponController);
            }

            // Added last because its Init reads the health param, and its later Init() uses the
            // renderer, physics and weapon controller set up above.
            obj.UnitController = go.AddComponent<UnitController>();
            obj.UnitController.Init(obj);

            return obj;
        }
    }
}
