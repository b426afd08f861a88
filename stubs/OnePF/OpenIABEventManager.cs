// Stand-in for the OpenIAB (OnePF) billing plugin: the store's answers, raised as static delegates.
using System;

namespace OnePF
{
    public static class OpenIABEventManager
    {
        public static Action billingSupportedEvent;
        public static Action<string> billingNotSupportedEvent;
        public static Action<Purchase> purchaseSucceededEvent;
        public static Action<int, string> purchaseFailedEvent;
        public static Action<Inventory> queryInventorySucceededEvent;
        public static Action<string> queryInventoryFailedEvent;
        public static Action<Purchase> consumePurchaseSucceededEvent;
    }
}
