// Stand-in for UnityEngine.Purchasing.ProductMetadata (Unity IAP, not available here).
namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        /// <summary>
        /// Unlike Unity IAP, no localized title or description is kept.
        /// </summary>
        public ProductMetadata(string priceString, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }
    }
}
