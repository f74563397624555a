// Stand-in for UnityEngine.Purchasing.ProductCollection (Unity IAP, not available here).
namespace UnityEngine.Purchasing
{
    public class ProductCollection
    {
        internal ProductCollection(Product[] all)
        {
            this.all = all;
        }

        public Product[] all { get; }

        public Product WithID(string id)
        {
            return System.Array.Find(all, p => p.definition.id == id);
        }
    }
}
