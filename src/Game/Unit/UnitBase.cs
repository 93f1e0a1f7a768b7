/*
 * Builds the shared part of a unit: a root object named after the unit and player, the body prefab
 * for the chosen skin, one weapon instance per available purpose mounted on the body, level-based
 * params and a renderer. Lookups by purpose return null for purposes the unit lacks. Each fixed
 * step refreshes the params so that timed bonuses can expire.
 */
using System;
using System.Collections.Generic;
using Data;
using UnityEngine;

namespace Game.Unit {
    public class UnitBase : MonoBehaviour {
        public int Level { get; private set; }
        public BodyObject BodyObject { get; private set; }
        public Dictionary<Weapon.Purpose, WeaponObject> WeaponObjects { get; private set; }

        public WeaponObject GetWeaponObject(Weapon.Purpose purpose) {
            return WeaponObjects.TryGetValue(purpose, out var value) ? value : null;
        }

        public Dictionary<Weapon.Purpose, Weapon> Weapons { get; private set; }

        public Weapon GetWeapon(Weapon.Purpose purpose) {
            return Weapons.TryGetValue(purpose, out var value) ? value : null;
        }

        public UnitParams UnitParams { get; private set; }
        public UnitRenderer UnitRenderer { get; private set; }

        protected static UnitSpecific Create<UnitSpecific>(UnitCreateParams unit) where UnitSpecific : UnitBase {
            var go = new GameObject($"{unit.Unit.Name}({unit.PlayerName})");
            var obj = go.AddComponent<UnitSpecific>();
            
            obj.Level = unit.Level;

            obj.BodyObject = Instantiate(unit.Unit.GetBodyPrefab(unit.SkinId), obj.transform);

            obj.WeaponObjects = new Dictionary<Weapon.Purpose, WeaponObject>();
            obj.Weapons = new Dictionary<Weapon.Purpose, Weapon>();
            // A purpose is kept only when the unit has a weapon prefab for it and WeaponList knows
            // that prefab's id; otherwise neither dictionary gets an entry, so both always hold
            // the same keys.
            foreach (Weapon.Purpose purpose in Enum.GetValues(typeof(Weapon.Purpose))) {
                var prefab = unit.Unit.GetWeaponPrefab(purpose);
                if (prefab == null) continue;
                
                var weapon = WeaponList.GetWeapon(prefab.Id);
                if (weapon == null) continue;
                
                var instance = Instantiate(prefab, obj.BodyObject.GetWeaponPlace(purpose));
                // Only the purpose is set here; UnitObject.Create later gives each weapon its
                // controller.
                instance.Init(purpose);
                obj.Weapons.Add(purpose, weapon);
                obj.WeaponObjects.Add(purpose, instance);
            }

            obj.UnitParams = new UnitParams(unit.Unit, obj.Level);
            // UnitRenderer gathers child renderers on first use, and by then the body and the
            // weapons are already children of this object.
            obj.UnitRenderer = go.AddComponent<UnitRenderer>();

            // The tank layer is applied to the root only; children keep the layers from their prefabs.
            go.layer = HitMasks.TankLayer;

            return obj;
        }

        private void FixedUpdate() {
            // Bonuses expire only when their params are refreshed.
            UnitParams.Refresh();
        }
    }
}
