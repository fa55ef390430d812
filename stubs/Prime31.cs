// Stand-in for the Prime31 store and social plug-ins (Google billing, Facebook, Play Games): answers as a device where nothing is paid or shared.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Prime31
{
    /// <summary>A purchase made in the store.</summary>
    public class GooglePurchase
    {
        public string productId;
        public string orderId;
        public long purchaseTime;

        public override string ToString()
        {
            return "<GooglePurchase> productId: " + productId + ", orderId: " + orderId + ", purchaseTime: " + purchaseTime;
        }
    }

    /// <summary>A product that the store sells.</summary>
    public class GoogleSkuInfo
    {
        public string productId;
        public string price;

        public override string ToString()
        {
            return "<GoogleSkuInfo> productId: " + productId + ", price: " + price;
        }
    }

    /// <summary>The store's answers, raised by GoogleIAB.</summary>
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

        internal static void RaiseBillingSupported()
        {
            if (billingSupportedEvent != null) billingSupportedEvent();
        }

        internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
        }

        internal static void RaisePurchaseCompleteAwaitingVerification(string purchaseData, string signature)
        {
            if (purchaseCompleteAwaitingVerificationEvent != null) purchaseCompleteAwaitingVerificationEvent(purchaseData, signature);
        }

        internal static void RaisePurchaseSucceeded(GooglePurchase purchase)
        {
            if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
        }

        internal static void RaisePurchaseFailed(string error, int response)
        {
            if (purchaseFailedEvent != null) purchaseFailedEvent(error, response);
        }

        internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase)
        {
            if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase);
        }
    }

    /// <summary>Google Play billing. Answers at once through GoogleIABManager's events.</summary>
    public static class GoogleIAB
    {
        /// <summary>The products the store sells; empty unless a test fills it.</summary>
        public static List<GoogleSkuInfo> catalogue = new List<GoogleSkuInfo>();

        /// <summary>Whether purchases are paid; only a test sets it.</summary>
        public static bool testPays;

        private static int orders;

        public static void init(string publicKey)
        {
            // Billing is reported as supported at once, every time, and the public key is ignored;
            // the plug-in checks the device's store first and can raise billingNotSupportedEvent
            // instead.
            GoogleIABManager.RaiseBillingSupported();
        }

        /// <summary>Answers with the catalogue entries asked for; nothing has been bought before.</summary>
        public static void queryInventory(string[] skus)
        {
            List<string> asked = new List<string>(skus);
            List<GoogleSkuInfo> found = catalogue.FindAll(info => asked.Contains(info.productId));
            GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(), found);
        }

        public static void purchaseProduct(string sku)
        {
            if (!testPays)
            {
                // Unless testPays is set, every purchase fails with this cancel message and no
                // purchase dialog is shown.
                GoogleIABManager.RaisePurchaseFailed("User canceled", 1);
                return;
            }

            orders++;
            GooglePurchase purchase = new GooglePurchase
            {
                productId = sku,
                orderId = "stand-in." + orders,
                purchaseTime = DateTime.UtcNow.toEpochTime()
            };
            // The purchase data passed here is this class's ToString text and the signature is
            // empty, whereas the store passes its own purchase record and signature.
            GoogleIABManager.RaisePurchaseCompleteAwaitingVerification(purchase.ToString(), string.Empty);
            GoogleIABManager.RaisePurchaseSucceeded(purchase);
        }

        public static void consumeProduct(string sku)
        {
            // Consuming always succeeds, for any sku, even one never bought, and the purchase
            // given back carries only productId; the store instead reports a failure for an item
            // that isn't owned.
            GoogleIABManager.RaiseConsumePurchaseSucceeded(new GooglePurchase { productId = sku });
        }
    }

    /// <summary>Facebook's answers, raised by FacebookAndroid.</summary>
    public static class FacebookManager
    {
        public static event Action<string> shareDialogSucceededEvent;

        internal static void RaiseShareDialogSucceeded(string postId)
        {
            if (shareDialogSucceededEvent != null) shareDialogSucceededEvent(postId);
        }
    }

    public static class FacebookAndroid
    {
        /// <summary>The post id a share answers with; null (not shared) unless a test sets it.</summary>
        public static string testPostId;

        public static void showFacebookShareDialog(Dictionary<string, object> parameters)
        {
            // No dialog is shown and the parameters are ignored; success is raised every time,
            // carrying testPostId.
            FacebookManager.RaiseShareDialogSucceeded(testPostId);
        }
    }

    /// <summary>Google Play Games: never signed in.</summary>
    public static class PlayGameServices
    {
        public static bool isSignedIn()
        {
            return false;
        }

        /// <summary>
        /// Does nothing: no achievement is unlocked and no notification is shown.
        /// </summary>
        public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
        {
        }
    }

    public static class Utils
    {
        /// <summary>Prints the object with Debug.Log; a list or dictionary element by element.</summary>
        public static void logObject(object obj)
        {
            Debug.Log(Describe(obj));
        }

        private static string Describe(object obj)
        {
            if (obj == null) return "null";

            IDictionary dictionary = obj as IDictionary;
            if (dictionary != null)
            {
                StringBuilder text = new StringBuilder("{");
                foreach (DictionaryEntry entry in dictionary)
                {
                    text.Append("\n    ").Append(entry.Key).Append(": ").Append(Describe(entry.Value));
                }
                return text.Append(dictionary.Count > 0 ? "\n}" : "}").ToString();
            }

            IEnumerable list = obj as IEnumerable;
            if (list != null && !(obj is string))
            {
                StringBuilder text = new StringBuilder("[");
                bool any = false;
                foreach (object element in list)
                {
                    text.Append("\n    ").Append(Describe(element));
                    any = true;
                }
                return text.Append(any ? "\n]" : "]").ToString();
            }

            return obj.ToString();
        }
    }

    public static class DateTimeExtensions
    {
        /// <summary>Whole seconds since 1970-01-01 UTC.</summary>
        public static long toEpochTime(this DateTime self)
        {
            return new DateTimeOffset(self.ToUniversalTime()).ToUnixTimeSeconds();
        }
    }
}
