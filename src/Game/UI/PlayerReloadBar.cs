/*
 * Shows one progress bar per basic-weapon combo slot under a health bar and refreshes their fill
 * from the target's basic cooldown every frame while active. Show must run first, because Update
 * and Refresh read the target it stores.
 */
using Default.Utils;
using Game.Unit;
using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{
    public class PlayerReloadBar : MonoBehaviour
    {
        [SerializeField]
        List<SlicedProgressBar> shootBars;

        UnitObject target;

        public void Show(UnitObject target, Transform healthBar)
        {
            this.target = target;

            // Parents the bar under the health bar transform and resets its local position and
            // scale so it sits at the parent's origin at unit size.
            transform.SetParent(healthBar);

            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;

            // GetElementOrClone is called once for each index below the basic combo maximum.
            for (int i = 0; i < target.WeaponController.GetComboMax(Weapon.Purpose.Basic); i++)
                shootBars.GetElementOrClone(i);

            Refresh();

            gameObject.SetActive(true);
        }

        public void Refresh()
        {
            var fill = target.WeaponController.GetCooldown(Weapon.Purpose.Basic);
            // Walks every entry in the list, not just up to the combo maximum.
            for (int i = 0; i < shootBars.Count; i++)
            {
                shootBars[i].fillAmount = fill;
                // Bar i gets the cooldown value minus i, so 2.5 with three bars gives 2.5, 1.5 and
                // 0.5.
                fill -= 1;
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void Update()
        {
            Refresh();
        }
    }
}
