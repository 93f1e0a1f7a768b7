using Game.Unit;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// Under the player's unit: the circle of its basic weapon's range, and the weapon cursor on
    /// the screen where the basic weapon would hit.
    /// </summary>
    public class AimArea : MonoBehaviour
    {
        [SerializeField] private Transform area;
        [SerializeField] private WeaponCursor cursor;

        private void Start()
        {
            WeaponController weapons = GetComponentInParent<WeaponController>();
            Weapon basic = weapons.GetWeapon(Weapon.Purpose.Basic);
            area.localScale = Vector3.one * basic.Range;

            // The cursor shows the share of charges still reloading, and spreads fully at a
            // scatter of 90 degrees or more.
            cursor.Init(() => 1f - weapons.GetCooldown(Weapon.Purpose.Basic) / weapons.GetComboMax(Weapon.Purpose.Basic),
                weapons.GetHitPosition,
                () => basic.ScatterAngle / 90f);
        }
    }
}
