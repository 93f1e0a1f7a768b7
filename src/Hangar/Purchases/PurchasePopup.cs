/*
 * Popup opened after a purchase. Show reads the PurchaseInfo passed as the first argument, if any,
 * and then defers to the base popup.
 */
using UnityEngine;
using Dordevel.UI;
using Dordevel.Purchasing;

namespace Hangar.Purchases
{
    public class PurchasePopup : AbstractPopup
    {
        public override void Show(object[] args = null)
        {
            if(args != null && args.Length > 0)
            {
                PurchaseInfo info = (PurchaseInfo)args[0];
            }
            base.Show(args);
        }
    }
}
