using UnityEngine;

namespace Dordevel.Purchasing
{
    /// <summary>
    /// The store's catalogue.
    /// </summary>
    public class PurchasesInfo : ScriptableObject
    {
        public PurchaseInfo[] Purchases;
    }
}
