/*
 * Loads purchase info, signals through onLoaded, and returns the result from GetPurchasesInfo.
 */
namespace Dordevel.Purchasing
{
    public interface IPurchasesInfoLoader
    {
        void Load(System.Action onLoaded);
        PurchasesInfo GetPurchasesInfo();
    }
}
