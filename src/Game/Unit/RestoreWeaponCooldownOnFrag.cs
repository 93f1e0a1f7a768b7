/*
 * Refills the charges of one weapon purpose on the parent WeaponController whenever the global
 * kill event names this unit's controller as the killer. It subscribes in Start and unsubscribes
 * in OnDestroy.
 */
using UnityEngine;

namespace Game.Unit {
    public class RestoreWeaponCooldownOnFrag : MonoBehaviour {
        [SerializeField]
        private Weapon.Purpose purpose;

        private WeaponController weaponController;

        private void Start() {
            weaponController = GetComponentInParent<WeaponController>();
            GameInfo.OnKill.AddListener(OnKill);
        }

        private void OnDestroy() {
            GameInfo.OnKill.RemoveListener(OnKill);
        }

        private void OnKill(DestroyableObject victim, DestroyableObject killer) {
            if (killer == weaponController.Unit.UnitController) {
                weaponController.ResetCooldown(purpose);
            }
        }
    }
}
