// Stand-in only: the store's side of the billing stand-in (not a Unity API). Each product gets a
// price (Prices[id] if set, else 0.99 USD); a purchase fails with PaymentDeclined unless Pays is true
// (only a test's own call sets it).
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class StoreStandIn
    {
        public static bool Pays;
        public static Dictionary<string, decimal> Prices = new Dictionary<string, decimal>();
    }
}
