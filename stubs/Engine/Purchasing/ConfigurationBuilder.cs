// Stand-in for UnityEngine.Purchasing.ConfigurationBuilder (Unity IAP, not available here).
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// Unlike Unity IAP, Instance takes no purchasing module.
        /// </summary>
        public static ConfigurationBuilder Instance()
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }
}
