/*
 * Handles in-app purchase requests and their results. Init subscribes OnBuyed to the purchaser
 * once, guarded by a static flag. The Buy overloads forward a product id. OnBuyed saves the
 * remove-ads flag and may open a purchase popup on the menu scene.
 */
using UnityEngine;
using Dordevel.Purchasing;
using Dordevel;
using UnityEngine.SceneManagement;
using Dordevel.UI;

namespace Hangar.Purchases
{
    public class PurchasesManager : MonoBehaviour
    {
        private static PurchasesManager instance;
        private static bool initialized = false;

        public static void Init()
        {
            // The static flag stops repeated Init calls from adding the handler more than once.
            if (!initialized)
            {
                
                IPurchaser purchaser = Purchaser.Instance;
                purchaser.OnBuyedAction += OnBuyed;
                initialized = true;
            }
        }

        public static void Buy(PurchaseInfo purchaseInfo)
        {

            Purchaser.Instance.BuyProductWithId(purchaseInfo.Id);

        }

        public static void Buy(string purchaseId)
        {
            Purchaser.Instance.BuyProductWithId(purchaseId);
        }

        public static void OnBuyed(PurchaseInfo purchaseInfo)
        {
            // Stays false unless the bought product is no_ads and the flag was already 1 before
            // this purchase.
            bool noAds = false;
            if(purchaseInfo.Id == "no_ads")
            {
                // Reads the flag before it is written below, so it tells whether no_ads had been
                // bought earlier.
                noAds = SavePrefs.GetInt("no_ads") == 1;
                Amplitude.Instance.logEvent("purchase", new System.Collections.Generic.Dictionary<string, object>()
                {
                    {"no_ads", "bought" }
                });
                // Saved at once so the setting survives a restart. RightBar, if present, is then
                // refreshed.
                SavePrefs.SetInt("no_ads", 1);
                SavePrefs.Save();
                RightBar rightBar = FindObjectOfType<RightBar>();
                if(rightBar != null)
                {
                    rightBar.Refresh();
                }
            }

            // The popup appears for any other product and for a first no_ads purchase, and only
            // while the active scene is Menu_scene.
            if (!noAds)
            {
                if (SceneManager.GetActiveScene().name == "Menu_scene")
                {
                    ScreenController.Show<PurchasePopup>(new object[] { purchaseInfo });
                }
            }
        }
    }
}
