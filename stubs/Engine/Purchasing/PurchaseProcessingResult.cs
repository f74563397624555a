// Stand-in for UnityEngine.Purchasing.PurchaseProcessingResult (Unity IAP, not available here).
namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete
    }
}
