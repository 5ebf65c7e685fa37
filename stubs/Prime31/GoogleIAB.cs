// Stand-in for the Prime31 Google billing plugin: answers unpaid; only a test's switch makes it paid.
// The store's side: its catalogue of the game's SKUs with their prices.
using System;
using System.Collections.Generic;

#pragma warning disable 67
namespace Prime31 {
	public static class GoogleIAB {
		// Test switch: set only by a test's own code, never by a start, setting, scene or data.
		public static bool testPaid;  // purchases succeed and can be consumed

		static Dictionary<string, string> catalogue = new Dictionary<string, string> {
			{ "crystals500", "$0.99" }, { "crystals1200", "$1.99" }, { "crystals2500", "$3.99" }, { "crystals6000", "$7.99" }
		};

		public static void init(string publicKey) {
			GoogleIABManager.billingSupported();
		}

		public static void queryInventory(string[] skus) {
			var found = new List<GoogleSkuInfo>();
			foreach (string sku in skus)
				if (catalogue.TryGetValue(sku, out string price)) found.Add(new GoogleSkuInfo { productId = sku, price = price });
			GoogleIABManager.inventory(found);
		}

		public static void purchaseProduct(string sku) {
			GoogleIABManager.purchase(sku, testPaid);
		}

		public static void consumeProduct(string sku) {
			GoogleIABManager.consume(sku, testPaid);
		}
	}

	public static class GoogleIABManager {
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void billingSupported() { billingSupportedEvent?.Invoke(); }

		internal static void inventory(List<GoogleSkuInfo> skus) {
			queryInventorySucceededEvent?.Invoke(new List<GooglePurchase>(), skus);
		}

		internal static void purchase(string sku, bool paid) {
			// response 1: the user did not pay
			if (paid) purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
			else purchaseFailedEvent?.Invoke("unpaid (stand-in)", 1);
		}

		internal static void consume(string sku, bool paid) {
			if (paid) consumePurchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
			else consumePurchaseFailedEvent?.Invoke("nothing bought (stand-in)");
		}
	}

	public class GooglePurchase {
		public string productId;
		public override string ToString() { return "productId: " + productId; }
	}

	public class GoogleSkuInfo {
		public string productId;
		public string price;
	}
}
