// Stands in for the publisher's store (Dordevel.Purchasing.Purchaser over Unity IAP), which can't be had here: the shop
// is available and its catalogue is the game's PurchasesInfo data file, but a purchase is never paid: BuyProductWithId
// ends unpaid. Only a test's own call (CompletePurchase) makes it report a purchase.
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Dordevel.Purchasing
{
    public class Purchaser : IPurchaser
    {
        private static Purchaser instance;

        public static Purchaser Instance => instance ?? (instance = new Purchaser());

        public event Action<PurchaseInfo> OnBuyedAction;

        public bool IsShopAvailable()
        {
            return true;
        }

        public PurchaseInfo[] GetPurchasesInfo()
        {
            return Resources.Load<PurchasesInfo>("PurchasesInfo").Purchases;
        }

        public void BuyProductWithId(string productId)
        {
            Debug.Log("Store: " + productId + " was not paid (" + PurchaseFailureReason.PaymentDeclined + ")");
        }

        // For tests: the store reports the product as bought.
        public void CompletePurchase(string productId)
        {
            OnBuyedAction?.Invoke(Array.Find(GetPurchasesInfo(), p => p.Id == productId));
        }
    }
}
