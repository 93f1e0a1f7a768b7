/*
 * A contact weapon: each shot pushes the owning unit forward every physics step and damages
 * destroyable objects that enter its trigger within the scatter angle of the sender's facing.
 * DoShoot stores the shot parameters and restarts the push coroutine. FinishShoot runs on
 * OnShootFinish and clears the parameters, the hit set and the coroutine handle, which ends both
 * hit detection and the push loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Unit {
    public class NearWeaponObject : WeaponObject {
        /// <summary>
        /// Objects already damaged in the current shot, so each one is hit at most once until
        /// FinishShoot clears the set.
        /// </summary>
        private HashSet<DestroyableObject> attacked = new HashSet<DestroyableObject>();

        [SerializeField]
        private bool resetCooldownOnKill = false;

        private ShootParams shootParams;

        private Coroutine offensiveRoutine;

        private void Awake() {
            OnShootFinish.AddListener(FinishShoot);
        }

        protected override void DoShoot(ShootParams shootParams, int shotIndex) {
            this.shootParams = shootParams;

            // Stopping the running routine first keeps a single push loop when shots overlap; the
            // hit set is kept as it is.
            if (offensiveRoutine != null) StopCoroutine(offensiveRoutine);
            offensiveRoutine = StartCoroutine(OffensiveRoutine());
        }

        protected void FinishShoot() {
            shootParams = null;
            attacked.Clear();
            offensiveRoutine = null;
        }

        private void OnTriggerEnter(Collider other) {
            if (shootParams == null) return;

            var obj = other.GetComponent<DestroyableObject>();
            if (obj == null) {
                var objCollider = other.GetComponent<DestroyableObjectCollider>();
                if (objCollider) {
                    obj = objCollider.Object;
                }
            }

            if (obj == null || attacked.Contains(obj)) return;

            // Measured from the sender's forward to the object's origin, so with a ScatterAngle of
            // 30 an object 45 degrees to the side is skipped and can still be hit later in the
            // same shot.
            var angle = Vector3.Angle(shootParams.sender.transform.forward,
                obj.transform.position - shootParams.sender.transform.position);

            if (angle > Weapon.ScatterAngle)
                return;

            attacked.Add(obj);
            obj.Hit(Weapon.GetDamage(shootParams.level), shootParams.sender);

            // Checked after Hit, so a blow that kills the target refills this weapon's charges at
            // once.
            if (resetCooldownOnKill && !obj.IsAlive) {
                WeaponController.ResetCooldown(Purpose);
            }
        }

        IEnumerator OffensiveRoutine() {
            var wait = new WaitForFixedUpdate();

            // The push is a velocity along the unit's forward at bullet speed, taken once per
            // shot; UnitPhysics multiplies it by MoveSpeed.
            var step = WeaponController.Unit.transform.forward * Weapon.BulletSpeed;
            // A near-zero step, such as a bullet speed of zero, ends the routine without pushing.
            if (step.sqrMagnitude < 0.000001f) {
                offensiveRoutine = null;
                yield break;
            }

            // StartCoroutine runs this up to the first yield before it hands back the handle, so
            // the loop waits a step for it. Runs until FinishShoot clears the handle, pushing the
            // unit every physics step.
            yield return wait;
            while (offensiveRoutine != null) {
                WeaponController.Unit.UnitPhysics.Move(step);
                yield return wait;
            }
        }
    }
}
