using System;

namespace Dordevel.Purchasing
{
    /// <summary>
    /// One product of the store, by the ID the store knows it by.
    /// </summary>
    [Serializable]
    public class PurchaseInfo
    {
        public string Id;
    }
}
