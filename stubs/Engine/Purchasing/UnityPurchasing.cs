// Stand-in for UnityEngine.Purchasing.UnityPurchasing (Unity IAP, not available here): the store
// answers at once, with the products asked for at the StoreStandIn prices.
using System.Globalization;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        sealed class StoreController : IStoreController
        {
            internal IStoreListener listener;

            public ProductCollection products { get; internal set; }

            /// <summary>
            /// The result ProcessPurchase returns is dropped, so nothing here waits for a pending
            /// purchase to be confirmed as Unity IAP does.
            /// </summary>
            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                if (product == null)
                    listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                else if (StoreStandIn.Pays)
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                else
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var all = builder.products.ConvertAll(d =>
            {
                if (!StoreStandIn.Prices.TryGetValue(d.id, out decimal price))
                    price = 0.99m;
                return new Product(d, new ProductMetadata("$" + price.ToString("0.00", CultureInfo.InvariantCulture), "USD", price));
            });
            listener.OnInitialized(new StoreController { listener = listener, products = new ProductCollection(all.ToArray()) });
        }
    }
}
