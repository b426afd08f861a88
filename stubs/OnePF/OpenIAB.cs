// Stand-in for the OpenIAB (OnePF) billing plugin and its store: prices its own SKUs, takes no payment.
using System.Collections.Generic;
using System.Globalization;

namespace OnePF
{
    public static class OpenIAB
    {
        // Prices in RUB, keyed by the item's own name: the part of its store id after the last dot.
        static readonly Dictionary<string, double> prices = new Dictionary<string, double>
        {
            { "doublecash", 99 },
            { "doublespeed", 229 },
            { "bigcash", 29 },
            { "mmm", 299 },
            { "cut_a_melon", 149 },
            { "lottery", 79 },
            { "tcgold", 179 },
            { "cell", 59 },
            { "moneypress", 15 }
        };

        public static void init(Options options)
        {
            OpenIABEventManager.billingSupportedEvent?.Invoke();
        }

        public static void queryInventory(string[] skus)
        {
            List<SkuDetails> details = new List<SkuDetails>();
            foreach (string sku in skus)
            {
                string name = sku.Substring(sku.LastIndexOf('.') + 1);
                // The store writes prices as the phone's language writes numbers.
                if (prices.ContainsKey(name))
                    details.Add(new SkuDetails { Sku = sku, PriceValue = prices[name].ToString("0.00", CultureInfo.CurrentCulture), CurrencyCode = "RUB" });
            }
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
