// Stand-in for Prime31's Google Play billing plug-in (GoogleIAB, GoogleIABManager and their data).
// No store is reached: every purchase answers unpaid, unless a test's own call has set purchases paid.
using System;
using System.Collections.Generic;
using UnityEngine;

[assembly: UnityStandIn.StandInAssembly]

namespace Prime31
{
    public class GooglePurchase
    {
        public enum GooglePurchaseState { Purchased, Canceled, Refunded }

        public string packageName;
        public string orderId;
        public string productId;
        public string developerPayload;
        public string type = "inapp";
        public long purchaseTime;
        public GooglePurchaseState purchaseState;
        public string purchaseToken;
        public string signature;
        public string originalJson;

        public override string ToString()
        {
            return string.Format("<GooglePurchase> packageName: {0}, orderId: {1}, productId: {2}, purchaseState: {3}, purchaseToken: {4}", packageName, orderId, productId, purchaseState, purchaseToken);
        }
    }

    public class GoogleSkuInfo
    {
        public string title;
        public string price;
        public string type = "inapp";
        public string productId;
        public string priceCurrencyCode;
        public long priceAmountMicros;
    }

    public static class GoogleIABManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
        internal static void QueryInventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) { queryInventorySucceededEvent?.Invoke(p, s); }
        internal static void PurchaseSucceeded(GooglePurchase p)
        {
            purchaseCompleteAwaitingVerificationEvent?.Invoke(p.originalJson, p.signature);
            purchaseSucceededEvent?.Invoke(p);
        }
        internal static void PurchaseFailed(string error, int response) { purchaseFailedEvent?.Invoke(error, response); }
        internal static void ConsumeSucceeded(GooglePurchase p) { consumePurchaseSucceededEvent?.Invoke(p); }
        internal static void ConsumeFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }
    }

    public static class GoogleIAB
    {
        /// Google's answer when the user doesn't pay.
        public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;

        static bool s_paidForTest;
        static int s_orders;
        static readonly List<GooglePurchase> s_owned = new List<GooglePurchase>();

        /// Only a test calls this: the purchases that follow are paid.
        public static void SetPurchasesPaidForTest(bool paid) { s_paidForTest = paid; }

        public static void init(string publicKey)
        {
            Debug.Log("[GoogleIAB] init");
            // Billing is reported as supported at once, inside init. The plug-in reports it later,
            // by an event from its Android side, and may report it as not supported.
            GoogleIABManager.BillingSupported();
        }

        /// <summary>
        /// This stub has an empty body, so logging is never switched on or off.
        /// </summary>
        public static void enableLogging(bool shouldEnable) { }

        /// Owned, unconsumed purchases and the products asked for, priced in US dollars.
        public static void queryInventory(string[] skus)
        {
            var infos = new List<GoogleSkuInfo>();
            foreach (string sku in skus)
                infos.Add(new GoogleSkuInfo { productId = sku, title = sku, price = "$0.99", priceCurrencyCode = "USD", priceAmountMicros = 990000 });
            GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(s_owned), infos);
        }

        public static void purchaseProduct(string sku) { purchaseProduct(sku, string.Empty); }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            Debug.Log("[GoogleIAB] purchaseProduct " + sku);
            if (!s_paidForTest)
            {
                GoogleIABManager.PurchaseFailed("User canceled: the purchase was not paid", BILLING_RESPONSE_RESULT_USER_CANCELED);
                return;
            }
            // The signature stays empty, whereas Google Play signs the data of each purchase.
            var purchase = new GooglePurchase
            {
                packageName = Application.bundleIdentifier,
                orderId = "GPA.standin." + (++s_orders),
                productId = sku,
                developerPayload = developerPayload,
                purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                purchaseState = GooglePurchase.GooglePurchaseState.Purchased,
                purchaseToken = Guid.NewGuid().ToString("N"),
                signature = string.Empty,
            };
            purchase.originalJson = string.Format("{{\"orderId\":\"{0}\",\"productId\":\"{1}\",\"purchaseToken\":\"{2}\"}}", purchase.orderId, sku, purchase.purchaseToken);
            s_owned.Add(purchase);
            GoogleIABManager.PurchaseSucceeded(purchase);
        }

        public static void consumeProduct(string sku)
        {
            GooglePurchase owned = s_owned.Find(p => p.productId == sku);
            if (owned == null)
            {
                GoogleIABManager.ConsumeFailed("Item not owned: " + sku);
                return;
            }
            s_owned.Remove(owned);
            GoogleIABManager.ConsumeSucceeded(owned);
        }

        public static void consumeProducts(string[] skus) { foreach (string sku in skus) consumeProduct(sku); }
    }
}
