// Stand-in for UnityEngine.Purchasing.PurchaseFailureReason (Unity IAP, not available here).
namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PaymentDeclined,
        ProductUnavailable
    }
}
