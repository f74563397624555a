// Stand-in for UnityEngine.Purchasing.InitializationFailureReason (Unity IAP, not available here).
namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }
}
