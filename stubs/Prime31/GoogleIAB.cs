// Stand-in for Prime31's Google In-App Billing plugin (Prime31.GoogleIAB, GoogleIABManager; the store is not
// here); only what src/ calls. Billing is not available on this machine: init reports billing not supported,
// and every query, purchase and consume reports failure, so nothing is ever paid for.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public static class GoogleIAB
    {
        const string Unavailable = "Billing service unavailable on device";
        const int BillingUnavailable = 3;   // the store's response code for this
        static bool s_Logging;

        public static void init(string publicKey)
        {
            GoogleIABManager.Raise(GoogleIABManager.billingNotSupportedEvent, Unavailable);
        }

        public static void enableLogging(bool shouldEnable) { s_Logging = shouldEnable; }

        public static void unbindService() { Log("unbindService"); }

        public static void queryInventory(string[] skus)
        {
            Log("queryInventory");
            GoogleIABManager.Raise(GoogleIABManager.queryInventoryFailedEvent, Unavailable);
        }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            Log("purchaseProduct " + sku);
            Action<string, int> e = GoogleIABManager.purchaseFailedEvent;
            if (e != null) e(Unavailable, BillingUnavailable);
        }

        public static void consumeProduct(string sku)
        {
            Log("consumeProduct " + sku);
            GoogleIABManager.Raise(GoogleIABManager.consumePurchaseFailedEvent, Unavailable);
        }

        static void Log(string what) { if (s_Logging) Debug.Log("[GoogleIAB] " + what + ": " + Unavailable); }
    }

    public static class GoogleIABManager
    {
        public static Action billingSupportedEvent;
        public static Action<string> billingNotSupportedEvent;
        public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static Action<string> queryInventoryFailedEvent;
        public static Action<GooglePurchase> purchaseSucceededEvent;
        public static Action<string, string> purchaseCompleteAwaitingVerificationEvent;
        public static Action<string, int> purchaseFailedEvent;
        public static Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static Action<string> consumePurchaseFailedEvent;

        internal static void Raise(Action<string> e, string message) { if (e != null) e(message); }
    }

    public class GooglePurchase
    {
        public string originalJson;
        public string signature;
    }

    public class GoogleSkuInfo
    {
    }
}
