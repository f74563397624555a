// Stand-in for UnityEngine.Purchasing.ProductDefinition (Unity IAP, not available here).
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; }
        public ProductType type { get; }
    }
}
