// Billing stand-in (not the store): every purchase is answered unpaid, unless a test's own call has
// marked that SKU paid.
using System;
using System.Collections.Generic;

public static class OpenIABEventManager
{
    public static Action billingSupportedEvent;
    public static Action<string> billingNotSupportedEvent;
    public static Action<OnePF.Inventory> queryInventorySucceededEvent;
    public static Action<string> queryInventoryFailedEvent;
    public static Action<OnePF.Purchase> purchaseSucceededEvent;
    public static Action<int, string> purchaseFailedEvent;
    public static Action<OnePF.Purchase> consumePurchaseSucceededEvent;
    public static Action<string> consumePurchaseFailedEvent;
    public static Action<string> transactionRestoredEvent;
    public static Action restoreSucceededEvent;
    public static Action<string> restoreFailedEvent;
}

namespace OnePF
{
    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public class Options
    {
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }

    public class Purchase
    {
        public string Sku;
        public override string ToString() => "Purchase " + Sku;
    }

    public class Inventory
    {
        readonly List<Purchase> purchases;
        public Inventory(List<Purchase> purchases) { this.purchases = purchases; }
        public List<Purchase> GetAllPurchases() => new List<Purchase>(purchases);
    }

    public static class OpenIAB
    {
        static bool ready;
        static readonly HashSet<string> paid = new HashSet<string>();
        static readonly List<Purchase> owned = new List<Purchase>();

        // Test hook: the only way a purchase of this SKU can succeed.
        public static void MarkPaid(string sku) => paid.Add(sku);

        /// <summary>
        /// mapSku ignores its arguments in this stub, while OpenIAB records the mapping from the
        /// SKU to that store's SKU.
        /// </summary>
        public static void mapSku(string sku, string storeName, string storeSku) { }

        public static void init(Options options)
        {
            // init ignores the options and reports billing supported at once, unlike OpenIAB,
            // which first connects to the store's billing service.
            ready = true;
            OpenIABEventManager.billingSupportedEvent?.Invoke();
        }

        public static void queryInventory(string[] skus)
        {
            if (!ready) { OpenIABEventManager.queryInventoryFailedEvent?.Invoke("Billing is not set up"); return; }
            OpenIABEventManager.queryInventorySucceededEvent?.Invoke(new Inventory(owned.FindAll(p => Array.IndexOf(skus, p.Sku) >= 0)));
        }

        public static void purchaseProduct(string sku, string payload)
        {
            if (!paid.Remove(sku)) { OpenIABEventManager.purchaseFailedEvent?.Invoke(-1005, "Unpaid: " + sku); return; }
            var purchase = new Purchase { Sku = sku };
            owned.Add(purchase);
            OpenIABEventManager.purchaseSucceededEvent?.Invoke(purchase);
        }

        public static void consumeProduct(Purchase purchase)
        {
            owned.Remove(purchase);
            OpenIABEventManager.consumePurchaseSucceededEvent?.Invoke(purchase);
        }

        public static void restoreTransactions()
        {
            foreach (var p in owned.ToArray()) OpenIABEventManager.transactionRestoredEvent?.Invoke(p.Sku);
            OpenIABEventManager.restoreSucceededEvent?.Invoke();
        }
    }
}
