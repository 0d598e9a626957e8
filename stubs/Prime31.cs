// Stand-in for the Prime31 Google Play billing plugin. There is no store here, so it answers unpaid:
// queryInventory lists each asked product with no price and no purchases, and purchaseProduct fails.
// Only a test's own call to setPurchased makes a product bought.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31 {
	public class GooglePurchase {
		public enum GooglePurchaseState { Purchased, Canceled, Refunded }
		public string productId;
		public GooglePurchaseState purchaseState;
		public override string ToString() => "<GooglePurchase> productId: " + productId + ", purchaseState: " + purchaseState;
	}

	public class GoogleSkuInfo {
		public string productId, price;
		public override string ToString() => "<GoogleSkuInfo> productId: " + productId + ", price: " + price;
	}

	public static class GoogleIAB {
		static HashSet<string> bought = new HashSet<string>();

		// For tests only: no start, setting or example calls this.
		public static void setPurchased(string productId, bool purchased) {
			if (purchased) bought.Add(productId);
			else bought.Remove(productId);
		}

		public static void init(string publicKey) {
		}

		public static void queryInventory(string[] skus) {
			List<GoogleSkuInfo> found = skus.Select(id => new GoogleSkuInfo { productId = id, price = string.Empty }).ToList();
			List<GooglePurchase> purchases = skus.Where(bought.Contains).Select(id => new GooglePurchase { productId = id, purchaseState = GooglePurchase.GooglePurchaseState.Purchased }).ToList();
			GoogleIABManager.queryInventorySucceeded(purchases, found);
		}

		public static void purchaseProduct(string sku) {
			if (bought.Contains(sku)) GoogleIABManager.purchaseSucceeded(new GooglePurchase { productId = sku, purchaseState = GooglePurchase.GooglePurchaseState.Purchased });
			else GoogleIABManager.purchaseFailed("no billing on this machine", 3);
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

		internal static void queryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) => queryInventorySucceededEvent?.Invoke(purchases, skus);
		internal static void purchaseSucceeded(GooglePurchase purchase) => purchaseSucceededEvent?.Invoke(purchase);
		internal static void purchaseFailed(string error, int response) => purchaseFailedEvent?.Invoke(error, response);
	}

	public static class Utils {
		public static void logObject(object obj) {
			if (obj is IEnumerable list && !(obj is string)) {
				foreach (object item in list) Debug.Log(item);
			}
			else Debug.Log(obj);
		}
	}
}
