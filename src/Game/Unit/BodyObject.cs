/*
 * Returns the mount transform for a weapon purpose, using the enum value as the index, or the
 * body's own transform when the index is out of range.
 */
using UnityEngine;

namespace Game.Unit {
    public class BodyObject : MonoBehaviour {
        [SerializeField]
        private Transform[] weaponPlaces;

        public Transform GetWeaponPlace(Weapon.Purpose purpose) {
            var index = (int) purpose;
            return 0 <= index && index < weaponPlaces.Length ? weaponPlaces[index] : transform;
        }
    }
}
