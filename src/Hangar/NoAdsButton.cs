/*
 * Shows the remove-ads button only when it can lead to a purchase. Start hides the object if the
 * shop is unavailable, if the no_ads flag is already saved as 1, or if no product has the id
 * no_ads. GetPurchase stores that product so Buy can pass it on.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel.Purchasing;
using Hangar.Purchases;
using Dordevel;

namespace Hangar
{
    public class NoAdsButton : MonoBehaviour
    {
        private PurchaseInfo noAdsPurchase;

        void Start()
        {
            // The checks short-circuit, so GetPurchase runs only when the shop is available and
            // the flag is not set.
            if (!Purchaser.Instance.IsShopAvailable() || SavePrefs.GetInt("no_ads") == 1 || !GetPurchase())
            {
                gameObject.SetActive(false);
            }
        }

        public void Buy()
        {
            // Does nothing if no product was found.
            if (noAdsPurchase == null) return;
            PurchasesManager.Buy(noAdsPurchase);
        }

        /// <summary>
        /// Linear search for the first product whose Id is no_ads. It caches that product and
        /// returns true, or returns false if none matches.
        /// </summary>
        private bool GetPurchase()
        {
            PurchaseInfo[] infos = Purchaser.Instance.GetPurchasesInfo();
            for (int i = 0; i < infos.Length; i++)
            {
                if (infos[i].Id == "no_ads")
                {
                    noAdsPurchase = infos[i];
                    return true;
                }
            }
            return false;
        }
    }
}
