/*
 * Panel with the currency bar. Its two buy handlers only log a shop-click event to Amplitude, one
 * for money and one for crystals.
 */
using Data;
using UnityEngine;
using Dordevel;
using Dordevel.UI;

namespace Hangar {
    public class MoneyBar : AbstractPanel {
        [SerializeField] private Transform moneyPlus;
        [SerializeField] private Transform premiumPlus;

        public void BuyMoney() {
            Amplitude.Instance.logEvent("money_shop_click");
        }

        public void BuyPremiumMoney() {
            Amplitude.Instance.logEvent("crystal_shop_click");
        }
    }
}
