// Stand-in for the OpenIAB (OnePF) billing plugin and its store: prices its own SKUs, takes no payment.
using System.Collections.Generic;

namespace OnePF
{
    public static class OpenIAB
    {
        static readonly Dictionary<string, string> prices = new Dictionary<string, string>
        {
            { "com.minevex.oligarch2.doublecash", "99.00" },
            { "com.minevex.oligarch2.doublespeed", "229.00" },
            { "com.minevex.oligarch2.bigcash", "29.00" },
            { "com.minevex.oligarch2.mmm", "299.00" },
            { "com.minevex.oligarch2.cut_a_melon", "149.00" },
            { "com.minevex.oligarch2.lottery", "79.00" },
            { "com.minevex.oligarch2.tcgold", "179.00" },
            { "com.minevex.oligarch2.cell", "59.00" },
            { "com.minevex.oligarch2.moneypress", "15.00" }
        };

        public static void init(Options options)
        {
            OpenIABEventManager.billingSupportedEvent?.Invoke();
        }

        public static void queryInventory(string[] skus)
        {
            List<SkuDetails> details = new List<SkuDetails>();
            foreach (string sku in skus)
                if (prices.ContainsKey(sku))
                    details.Add(new SkuDetails { Sku = sku, PriceValue = prices[sku], CurrencyCode = "RUB" });
            OpenIABEventManager.queryInventorySucceededEvent?.Invoke(new Inventory(details, new List<Purchase>()));
        }

        public static void purchaseProduct(string sku, string payload)
        {
            OpenIABEventManager.purchaseFailedEvent?.Invoke(1, "Purchase of " + sku + " not paid");
        }

        public static void consumeProduct(Purchase purchase)
        {
            OpenIABEventManager.consumePurchaseSucceededEvent?.Invoke(purchase);
        }
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public static class OpenIAB_iOS
    {
        public static string StoreSku2Sku(string storeSku)
        {
            return storeSku;
        }
    }
}
