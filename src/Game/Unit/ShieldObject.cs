/*
 * A weapon that launches nothing. Preparing it shows the shield animation, listens to the unit's
 * hit event and runs down the weapon's cooldown. Once that cooldown is nearly gone, it unprepares
 * itself.
 */
using System.Collections;
using UnityEngine;

namespace Game.Unit
{
    public class ShieldObject : WeaponObject
    {
        [SerializeField]
        private ShieldAnimator animator;

        private Coroutine usageRoutine;

        [SerializeField]
        private bool ignoreHits;

        private void Awake()
        {
            enabled = false;
        }

        public override void Prepare(bool prepare)
        {
            base.Prepare(prepare);

            if (prepare)
            {
                // Removed first, so a second Prepare(true) does not heal each hit twice.
                WeaponController.Unit.UnitController.OnHit.RemoveListener(OnHit);
                WeaponController.Unit.UnitController.OnHit.AddListener(OnHit);

                if (usageRoutine != null)
                {
                    StopCoroutine(usageRoutine);
                }

                usageRoutine = StartCoroutine(UsageRoutine());
            }
            else
            {
                WeaponController.Unit.UnitController.OnHit.RemoveListener(OnHit);

                if (usageRoutine != null)
                {
                    StopCoroutine(usageRoutine);
                }

                usageRoutine = null;
            }

            if (animator)
            {
                animator.IsShowing = prepare;
            }
        }

        protected override void DoShoot(ShootParams shootParams, int shotIndex)
        {
            // Shooting still runs the base burst timing, events and shot effects; only the launch
            // is empty.
            return;
        }

        /// <summary>
        /// With ignoreHits set, heals the victim by the damage just dealt, cancelling any positive
        /// hit.
        /// </summary>
        private void OnHit(DestroyableObject victim, DestroyableObject damager, float damage)
        {
            if (ignoreHits)
            {
                if (damage > 0f)
                {
                    victim.Heal(damage, victim, false);
                }
            }
        }

        private IEnumerator UsageRoutine()
        {
            while (WeaponController.GetCooldown(Purpose) > Time.fixedDeltaTime)
            {
                // Each fixed step removes fixedDeltaTime times (1 + ComboRegenerationSpeed). With
                // 0.02 s steps and a speed of 0.5 that is 0.03 per step, so a cooldown of 3 lasts
                // 100 steps.
                WeaponController.AddCooldown(Purpose, -Time.fixedDeltaTime * (1f + Weapon.ComboRegenerationSpeed));

                yield return waitForFixedUpdate;
            }

            // Cleared before Prepare(false), which would otherwise stop this very coroutine.
            usageRoutine = null;

            Prepare(false);
        }
    }
}
