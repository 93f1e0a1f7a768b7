/*
 * Manages a unit's weapons: a charge counter per purpose, shooting, aiming and facing.
 * Non-ultimate weapons start full and regain charge over time; the ultimate starts empty and
 * charges only from damage this unit deals to other teams after a non-ultimate shot. A shot needs
 * at least one full charge and spends one. Each fixed step the unit turns toward the aim
 * direction, which is either set directly or, when near zero, predicted from the target's position
 * and velocity.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Default.Utils;

namespace Game.Unit {
    public class WeaponController : MonoBehaviour {
        /// <summary>
        /// Caps, in seconds, how far ahead auto-aim leads a moving target.
        /// </summary>
        private const float maxAimPredictionTime = 0.33333334f;

        private Weapon.Purpose lastShootPurpose;

        private Rigidbody targetBody;
        private Transform target;
        private Vector3 aimDirection;
        private bool isPreparing;

        public Event<DestroyableObject, Weapon> OnWeaponShoot = new Event<DestroyableObject, Weapon>();
        /// <summary>
        /// Charge per purpose counted in shots: 2.5 allows two shots. Values stay between 0 and
        /// GetComboMax for the unit's level.
        /// </summary>
        private Dictionary<Weapon.Purpose, float> weaponCooldown = new Dictionary<Weapon.Purpose, float>();

        public readonly UnityEvent<Weapon.Purpose, bool> OnPrepare = new UnityEventPrepare();

        public Dictionary<Weapon.Purpose, WeaponObject> WeaponObjects => Unit.WeaponObjects;
        public Dictionary<Weapon.Purpose, Weapon> Weapons => Unit.Weapons;

        public Weapon GetWeapon(Weapon.Purpose purpose) {
            return Unit.GetWeapon(purpose);
        }

        public UnitObject Unit { get; private set; }

        public Transform Target {
            get => target;
            set {
                target = value;
                targetBody = target ? target.GetComponent<Rigidbody>() : null;
            }
        }

        public Vector3 TargetVelocity => targetBody ? targetBody.velocity : Vector3.zero;

        /// <summary>
        /// Without a target this points 10 units ahead along the physics forward, so auto-aim and
        /// the gizmos still have a direction.
        /// </summary>
        public Vector3 TargetPosition =>
            Target ? Target.position : transform.position + (Unit.UnitPhysics ? Unit.UnitPhysics.Forward : transform.forward) * 10f;

        public Vector3 AimDirection {
            // Auto-aim applies whenever the stored direction is shorter than 0.1, so setting
            // Vector3.zero switches it back on.
            get => AutoAim ? PredictAimDirection(CurrentWeaponPurpose) : aimDirection;
            set {
                aimDirection = value;
                aimDirection.y = 0f;
            }
        }

        public Vector3 PredictAimDirection(Weapon.Purpose purpose) {
            var weapon = GetWeapon(purpose);
            if (weapon == null) {
                return TargetPosition - transform.position;
            }

            var directAimDirection = TargetPosition - transform.position;
            // Lead time is the bullet's travel time capped at a third of a second: a target 20
            // away with bullet speed 40 gives 0.5 s, capped to 0.333, so a target moving at 6 is
            // led by 2 units.
            var aimPredictionTime =
                Mathf.Min(maxAimPredictionTime, directAimDirection.magnitude / weapon.BulletSpeed);

            return directAimDirection + TargetVelocity * aimPredictionTime;
        }

        private bool AutoAim => aimDirection.sqrMagnitude < 0.01f;

        public Weapon.Purpose CurrentWeaponPurpose { get; private set; }

        public void Init(UnitObject unit) {
            Unit = unit;
            weaponCooldown.Clear();
            foreach (var weapon in unit.Weapons) {
                weaponCooldown.Add(weapon.Key,
                    weapon.Key == Weapon.Purpose.Ultimate ? 0f : weapon.Value.GetComboMax(unit.Level));
            }

            // Global hits charge the ultimate; OnDestroy removes this listener.
            GameInfo.OnHit.AddListener(OnHit);
            // Assigning Target again refreshes the cached rigidbody for a target set before Init.
            Target = Target;
        }

        private void FixedUpdate() {
            foreach (var weapon in Unit.Weapons) {
                if (weapon.Key != Weapon.Purpose.Ultimate) {
                    // With ComboRegenerationSpeed 0.5, one shot comes back every two seconds.
                    AddCooldown(weapon.Key, Time.fixedDeltaTime * weapon.Value.ComboRegenerationSpeed);
                }
            }

            if (Unit.UnitController.IsActive == false) {
                Target = null;
            }

            timeSincePrepare += Time.fixedDeltaTime;
            // With auto-aim, no target and no preparing for at least a second, the unit faces its
            // movement; otherwise it faces the aim.
            var look = AutoAim && (Target == false && isPreparing == false && timeSincePrepare >= 1) ?
                Unit.UnitPhysics.Body.velocity
                : AimDirection;

            if (look.sqrMagnitude > 0.000001f)
                Unit.UnitPhysics.Look(look);
        }

        private void OnDestroy() {
            GameInfo.OnHit.RemoveListener(OnHit);
        }

        private float timeSincePrepare;

        /// <summary>
        /// Purpose and preparing state change even when the unit lacks that weapon; only the weapon
        /// call and OnPrepare are skipped.
        /// </summary>
        public void PrepareWeapon(Weapon.Purpose purpose, bool prepare) {
            CurrentWeaponPurpose = purpose;
            isPreparing = prepare;
            timeSincePrepare = 0f;

            var weapon = Unit.GetWeaponObject(purpose);
            if (weapon == null) {
                return;
            }
            
            weapon.Prepare(prepare);
            OnPrepare.Invoke(purpose, prepare);
        }

        public void Shoot(Weapon.Purpose purpose, Vector3 worldAimDirection) {
            // Purpose and aim are stored before the active check, so an inactive unit still
            // updates its aim.
            CurrentWeaponPurpose = lastShootPurpose = purpose;
            AimDirection = worldAimDirection;

            if (!Unit.UnitController.IsActive) {
                return;
            }

            // A purpose with no entry or less than one full charge falls to the empty branch,
            // which plays a sound only for the player's unit.
            if (weaponCooldown.TryGetValue(purpose, out var value) && value >= 1) {
                var weaponObject = Unit.GetWeaponObject(purpose);
                if (weaponObject == null) {
                    return;
                }

                var weapon = Unit.GetWeapon(purpose);
                if (weapon == null) {
                    return;
                }

                weaponObject.Shoot(Unit.UnitController, Unit.UnitController.Team, Unit.UnitParams);
                weaponCooldown[purpose] = value - 1f;

                // Fires after the charge is spent; UnitController listens to it to reveal the
                // shooter.
                OnWeaponShoot.Invoke(Unit.UnitController, weapon);
            } else if (Unit == GameInfo.PlayerUnit) {
                Dordevel.SoundManager.Play("empty", false);
            }
        }

        public float GetCooldown(Weapon.Purpose purpose) {
            return weaponCooldown.TryGetValue(purpose, out var value) ? value : 0f;
        }

        public void ResetCooldown(Weapon.Purpose purpose) {
            if (weaponCooldown.ContainsKey(purpose)) {
                // Fills the charge to its maximum; purposes the unit lacks are ignored.
                weaponCooldown[purpose] = Weapons[purpose].GetComboMax(Unit.Level);
            }
        }

        public void AddCooldown(Weapon.Purpose purpose, float delta) {
            if (weaponCooldown.TryGetValue(purpose, out var value)) {
                weaponCooldown[purpose] = Mathf.Clamp(value + delta, 0f, Weapons[purpose].GetComboMax(Unit.Level));
            }
        }

        public Vector3 GetHitPosition() {
            var basicWeapon = Unit.GetWeaponObject(Weapon.Purpose.Basic);
            // Casts 100 units from the basic weapon's shoot point against the bullet hit mask.
            var hits = Physics.RaycastAll(basicWeapon.ShootPoint.position, basicWeapon.ShootPoint.forward, 100f,
                Data.HitMasks.BulletHit);
            if (hits != null && hits.Length > 0) {
                // Sorted so that the loop returns the first hit, in that order, that is not
                // skipped.
                Default.Utils.Utils.SortRaycastResult(hits);
                for (int i = 0; i < hits.Length; i++) {
                    var obj = hits[i].collider.gameObject.GetComponent<DestroyableObject>();
                    if (obj == null) {
                        var coll = hits[i].collider.gameObject.GetComponent<DestroyableObjectCollider>();
                        if (coll != null) {
                            obj = coll.Object;
                        }
                    }

                    // Skips this unit itself and same-team objects on the shield layer.
                    if (obj != null && (obj == Unit.UnitController ||
                                        (obj.gameObject.layer == Data.HitMasks.ShieldLayer &&
                                         obj.Team == Unit.UnitController.Team)))
                        continue;

                    return hits[i].point;
                }
            }

            // When no hit is accepted, the point at full range is returned.
            return basicWeapon.ShootPoint.position + basicWeapon.ShootPoint.forward * 100f;
        }

        public Vector3 GetTargetPosition() {
            return TargetPosition;
        }

        public void ResetTarget() {
            Target = null;
        }

        private void OnHit(DestroyableObject victim, DestroyableObject killer, float damage) {
            // Only damage this unit deals to another team charges the ultimate, and only while the
            // last Shoot call was not for the ultimate.
            if (killer == Unit.UnitController && victim && victim.Team != Unit.UnitController.Team &&
                lastShootPurpose != Weapon.Purpose.Ultimate) {
                var ult = GetWeapon(Weapon.Purpose.Ultimate);

                // Comparing before and after finds the moment the ultimate fills: with max 100,
                // charge 95 and damage 10 at speed 1, the charge clamps to 100 and the sound plays
                // once.
                var before = weaponCooldown[Weapon.Purpose.Ultimate] >=
                             ult.GetComboMax(Unit.Level);
                AddCooldown(Weapon.Purpose.Ultimate, damage * ult.ComboRegenerationSpeed);
                var after = weaponCooldown[Weapon.Purpose.Ultimate] >=
                            ult.GetComboMax(Unit.Level);
                
                if (Unit == GameInfo.PlayerUnit && before == false && after) {
                    Dordevel.SoundManager.Play("ult", false);
                }
            }
        }

        public float GetComboMax(Weapon.Purpose purpose) {
            // Returns 0 for purposes the unit has no weapon for.
            if (Weapons.ContainsKey(purpose)) return Weapons[purpose].GetComboMax(Unit.Level);
            return 0f;
        }

        private void OnDrawGizmosSelected() {
            var height = Vector3.up * 2f;

            Gizmos.color = Color.yellow;
            // Yellow runs from the unit to the target point, red from the target point to the aim
            // end, orange from the unit to the aim end, all drawn 2 units up.
            Gizmos.DrawLine(transform.position + height, TargetPosition + height);

            Gizmos.color = Color.red;
            Gizmos.DrawLine(TargetPosition + height, transform.position + AimDirection + height);

            Gizmos.color = (Color.yellow + Color.red) * 0.5f;
            Gizmos.DrawLine(transform.position + height, transform.position + AimDirection + height);
        }

        private class UnityEventPrepare : UnityEvent<Weapon.Purpose, bool> {
        }
    }
}
