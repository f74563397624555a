// Stand-in for UnityEngine.Purchasing.ProductType (Unity IAP, not available here).
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }
}
