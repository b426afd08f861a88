// Stand-in for the OpenIAB (OnePF) billing plugin: the store's items, purchases and inventory.
using System.Collections.Generic;

namespace OnePF
{
    /// <summary>
    /// Only the id, price and currency are kept; the plugin's item also carries title and
    /// description.
    /// </summary>
    public class SkuDetails
    {
        public string Sku { get; set; }
        public string PriceValue { get; set; }
        public string CurrencyCode { get; set; }
    }

    public class Purchase
    {
        public string Sku { get; set; }
        public string ItemType { get; set; }
        public string Receipt { get; set; }
        public string Signature { get; set; }
        public string OriginalJson { get; set; }
    }

    public class Inventory
    {
        List<SkuDetails> skus;
        List<Purchase> purchases;

        public Inventory(List<SkuDetails> skus, List<Purchase> purchases)
        {
            this.skus = skus;
            this.purchases = purchases;
        }

        public List<SkuDetails> GetAllAvailableSkus()
        {
            return skus;
        }

        public List<Purchase> GetAllPurchases()
        {
            return purchases;
        }
    }
}
