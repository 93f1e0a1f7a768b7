/*
 * Base weapon component that runs a timed burst on fixed steps. Shoot packs the unit's stats into
 * ShootParams and starts ShootRoutine. The routine waits BurstDelay and then, for each of
 * BurstVolume shots, waits AimDelay, fires through DoShoot, plays sound and effect, and waits out
 * ShotDuration. Subclasses change only how a shot is fired, by overriding DoShoot. Both Init
 * overloads set state read later: Shoot and the default DoShoot use WeaponController, and
 * subclasses use Purpose.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using Dordevel;

namespace Game.Unit
{
    public class WeaponObject : MonoBehaviour
    {
        [SerializeField]
        private int id;

        private Weapon weapon;

        [SerializeField]
        protected BulletController.BulletsType bulletsType;

        [SerializeField]
        protected Explosion shootEffect;

        [SerializeField]
        protected AudioClip sound;

        public Transform ShootPoint;

        private bool isShooting;

        public readonly UnityEvent OnPrepare = new UnityEvent();

        public readonly UnityEvent OnBurstStart = new UnityEvent();

        public readonly UnityEvent OnShootStart = new UnityEvent();

        public readonly UnityEvent OnShootFinish = new UnityEvent();

        /// <summary>
        /// One shared instance serves every fixed-step wait, instead of allocating a new one per
        /// yield.
        /// </summary>
        protected readonly YieldInstruction waitForFixedUpdate = new WaitForFixedUpdate();

        public int Id
        {
            get
            {
                return id;
            }
        }

        public Weapon Weapon
        {
            get
            {
                // Looked up from Data.WeaponList by id on first use, then cached.
                if (weapon == null)
                {
                    weapon = Data.WeaponList.GetWeapon(Id);
                }

                return weapon;
            }
        }

        protected Weapon.Purpose Purpose
        {
            get;
            private set;
        }

        protected WeaponController WeaponController
        {
            get;
            private set;
        }

        public void Init(Weapon.Purpose purpose)
        {
            Purpose = purpose;
        }

        public void Init(WeaponController weaponController)
        {
            WeaponController = weaponController;
        }

        public virtual void Prepare(bool prepare)
        {
            if (prepare)
            {
                OnPrepare.Invoke();
            }
        }

        public void Shoot(DestroyableObject sender, int team, UnitParams unitParams = null)
        {
            // A second call during a burst is dropped, not queued.
            if (isShooting)
            {
                return;
            }

            ShootParams shootParams = new ShootParams(sender, Weapon, unitParams, team, WeaponController.Unit.Level);

            StartCoroutine(ShootRoutine(shootParams));
        }

        private IEnumerator ShootRoutine(ShootParams shootParams)
        {
            // Set by the burst itself, since a burst that never waits ends before StartCoroutine
            // returns.
            isShooting = true;

            // Timing uses fixedTime and fixed-step waits, so delays advance with physics steps
            // rather than rendered frames.
            float burstEndTime = Time.fixedTime + Weapon.BurstDelay;

            while (Time.fixedTime < burstEndTime)
            {
                yield return waitForFixedUpdate;
            }

            for (int shotIndex = 0; shotIndex < Weapon.BurstVolume; shotIndex++)
            {
                OnShootStart.Invoke();

                // Both deadlines start at the same moment, so ShotDuration includes the aim delay.
                // With AimDelay 0.1 and ShotDuration 0.3, the shot fires at 0.1 s and finishes at
                // 0.3 s. A ShotDuration not above AimDelay adds no wait after the shot.
                float aimEndTime = Time.fixedTime + Weapon.AimDelay;
                float shootEndTime = Time.fixedTime + Weapon.ShotDuration;

                while (Time.fixedTime < aimEndTime)
                {
                    yield return waitForFixedUpdate;
                }

                DoShoot(shootParams, shotIndex);
                DoShootEffect(shootParams);

                while (Time.fixedTime < shootEndTime)
                {
                    yield return waitForFixedUpdate;
                }

                OnShootFinish.Invoke();
            }

            isShooting = false;
        }

        private void OnDisable()
        {
            // Deactivating the object stops the burst, so the next call starts a new one.
            isShooting = false;
        }

        protected virtual void DoShoot(ShootParams shootParams, int shotIndex)
        {
            float defaultAngle = Weapon.ScatterAngle * 0.5f;
            // Picks a uniform random yaw within half the scatter arc either side; ScatterAngle 30
            // gives -15 to 15 degrees.
            float angle = Random.Range(-defaultAngle, defaultAngle);
            BulletController.Launch(bulletsType, ShootPoint.position, ScatterDirection(WeaponController.AimDirection, angle), shootParams.level, shootParams.team, shootParams.bulletSpeed, shootParams.range, Weapon, shootParams.sender);
        }

        protected virtual void DoShootEffect(ShootParams shootParams)
        {
            if (sound)
            {
                SoundManager.Play(sound, ShootPoint.position, false);
            }

            if (shootEffect)
            {
                shootEffect.Show(ShootPoint.transform, true);
            }
        }

        protected static Vector3 ScatterDirection(Vector3 direction, float angle)
        {
            // Rotates the direction by the given degrees about the world Y axis.
            return Quaternion.Euler(0f, angle, 0f) * direction;
        }

        protected class ShootParams
        {
            public readonly DestroyableObject sender;

            public readonly float bulletSpeed;

            public readonly float range;

            public readonly int team;

            public readonly int level;

            public ShootParams(DestroyableObject sender, Weapon weapon, UnitParams unitParams, int team, int level)
            {
                this.sender = sender;

                bulletSpeed = weapon.BulletSpeed;
                range = weapon.Range;

                // Without unitParams the shot uses level 1 and the weapon's base range, ignoring
                // the level passed in. With unitParams, the range is passed through
                // unitParams.Modify for Range.
                if (unitParams != null)
                {
                    this.level = level;
                    range = unitParams.Modify(range, UnitParams.ParamType.Range);
                }
                else
                {
                    this.level = 1;
                }

                this.team = team;
            }
        }
    }

    /// <summary>
    /// Fires by spawning a copy of the zone prefab at the shoot point with its orientation, instead
    /// of launching bullets.
    /// </summary>
    public class ZoneWeaponObject : Game.Unit.WeaponObject
    {
        [SerializeField]
        private Game.Unit.ZoneObject damageObject;

        protected override void DoShoot(ShootParams shootParams, int shotIndex)
        {
            Instantiate(damageObject).Init(ShootPoint.position, ShootPoint.eulerAngles, 1f, shootParams.level, Weapon, shootParams.sender);
        }
    }
}
