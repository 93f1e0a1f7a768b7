// Stands in for Unity IAP's UnityEngine.Purchasing, which the game's files import: the reason the store stand-in
// (stubs/Dordevel/Purchaser.cs) gives for every purchase it is asked for.
namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }
}
