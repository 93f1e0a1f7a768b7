/*
 * In-app shop contract: availability check, buying by product id, listing purchase info, and an
 * event that carries a PurchaseInfo.
 */
using UnityEngine.Purchasing;

namespace Dordevel.Purchasing
{
    public interface IPurchaser
    {
        bool IsShopAvailable();
        void BuyProductWithId(string productId);
        PurchaseInfo[] GetPurchasesInfo();

        event System.Action<PurchaseInfo> OnBuyedAction;
    }
}
