/*
 * Shows a price as a currency icon and an amount. The icon comes from a serialized list of
 * type-to-sprite entries.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Hangar
{
    public class UIMoney : MonoBehaviour
    {

        /// <summary>
        /// The first entry whose type matches is used. A type with no entry leaves the sprite
        /// unchanged.
        /// </summary>
        [SerializeField]
        private List<PlayerInfo.MoneyIcon> icons;
        [SerializeField]
        private Image icon;
        [SerializeField]
        private Text label;

        public void SetMoney(PlayerInfo.Price price)
        {
            SetMoney(price.Type, price.Value);
        }

        public void SetMoney(PlayerInfo.Money.Param type, int amount)
        {
            // The icon and the label are each optional; a missing one is skipped.
            if (icon)
            {
                PlayerInfo.MoneyIcon moneyIcon = icons.Find((PlayerInfo.MoneyIcon icon) => { return icon.Type == type; });
                if (moneyIcon != null)
                {
                    this.icon.sprite = moneyIcon.Icon;
                }

            }
            if (label)
            {
                label.text = amount.ToString();
            }

            
        }
    }
}
