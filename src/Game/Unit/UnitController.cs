/*
 * Drives a unit each physics step: it moves the unit along the direction returned by the delegate
 * from SetControl and tracks whether the unit is hidden. A unit counts as hidden while it is
 * active, inside at least one hide-layer trigger and has no pending reveal delay; shooting sets
 * that delay from the weapon, and taking a hit sets it to three seconds. Init(UnitObject) must run
 * before Init(), which resets this state on each spawn.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Unit {
    public class UnitController : DestroyableObject {
        public delegate Vector3 MoveDirection();

        private UnitObject unit;

        private MoveDirection moveDirection;

        private Vector3 WorldMoveDirection => moveDirection?.Invoke() ?? Vector3.zero;

        public HashSet<Collider> HideColliders { get; private set; }
        
        private float invisibleDelay;
        private bool invisibleState;

        public override void Init() {
            if (!initialized) {
                // Disabling physics on death makes UnitPhysics turn its body kinematic and switch
                // its colliders off.
                OnDie.AddListener((_, __) => {
                    unit.UnitPhysics.enabled = false;
                });

                unit.WeaponController.OnWeaponShoot.AddListener((obj, weapon) => {
                    invisibleDelay = weapon.InvisibleDelay;
                });
            }

            if (HideColliders == null) {
                HideColliders = new HashSet<Collider>();
            } else {
                HideColliders.Clear();
            }

            invisibleDelay = 0f;
            invisibleState = false;
            
            unit.UnitRenderer.SetInvisible(false);

            base.Init();

            unit.WeaponController.ResetTarget();

            unit.UnitPhysics.enabled = true;
        }

        public void Init(UnitObject tank) {
            unit = tank;
            
            maxHealth = tank.UnitParams[UnitParams.ParamType.Health];
        }

        public void SetControl(MoveDirection moveDirection) {
            this.moveDirection = moveDirection;
        }

        private void FixedUpdate() {
            // The reveal delay keeps counting below zero; IsVisible only checks whether it is
            // still positive.
            invisibleDelay -= Time.deltaTime;

            // Renderer alpha is changed only when visibility flips, not every step.
            if (!invisibleState && !IsVisible) {
                invisibleState = true;
                unit.UnitRenderer.SetInvisible(true);
            } else if (invisibleState && IsVisible) {
                invisibleState = false;
                unit.UnitRenderer.SetInvisible(false);
            }
            
            if (isActive) {
                unit.UnitPhysics.Move(WorldMoveDirection);
            }
        }

        public void OnTriggerEnter(Collider other) {
            // The hide layer marks hiding zones.
            if (other.gameObject.layer == Data.HitMasks.HideLayer) {
                HideColliders.Add(other);
            }
        }

        private void OnTriggerExit(Collider other) {
            if (other.gameObject.layer == Data.HitMasks.HideLayer) {
                HideColliders.Remove(other);
            }
        }

        /// <summary>
        /// Inactive units always count as visible; an active unit in one hide zone with
        /// invisibleDelay 0.5 stays visible until the delay drops to zero.
        /// </summary>
        public bool IsVisible => !isActive || HideColliders.Count == 0 || invisibleDelay > 0f;

        public override void Hit(float damage, DestroyableObject from) {
            base.Hit(damage, from);

            invisibleDelay = 3f;
        }
    }
}
