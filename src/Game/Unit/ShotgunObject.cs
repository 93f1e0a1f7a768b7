/*
 * Fires each shot of a burst at an evenly spaced angle across the scatter arc.
 */
namespace Game.Unit
{
    public class ShotgunObject : WeaponObject
    {
        protected override void DoShoot(ShootParams shootParams, int shotIndex)
        {
            // For example, BurstVolume 5 and ScatterAngle 40 give the shots -20, -10, 0, 10 and 20
            // degrees.
            float ratio = (float)shotIndex / (Weapon.BurstVolume - 1);
            float angle = Weapon.ScatterAngle * (ratio - 0.5f);
            BulletController.Launch(bulletsType, ShootPoint.position, ScatterDirection(WeaponController.AimDirection, angle), shootParams.level, shootParams.team, shootParams.bulletSpeed, shootParams.range, Weapon, shootParams.sender);
        }
    }
}
