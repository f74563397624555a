// Stand-in for UnityEngine.Purchasing.IStoreController (Unity IAP, not available here).
namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }
}
