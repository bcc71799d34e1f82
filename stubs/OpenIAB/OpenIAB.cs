// Stands in for the OpenIAB billing plugin (namespace OnePF): a plain stand-in. Nothing is ever paid:
// purchaseProduct answers with purchaseFailedEvent, unless a test has set OpenIAB.testPurchasesPaid.
// Answers come on the next frame (UnityEngine.Host.Post), as the store's would; Host.OnReset clears it all.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
	public enum OptionsVerifyMode { VERIFY_EVERYTHING, VERIFY_SKIP, VERIFY_ONLY_KNOWN }

	public enum SearchStrategy { INSTALLER, BEST_FIT, INSTALLER_THEN_BEST_FIT }

	public class Options
	{
		public const int INVENTORY_CHECK_TIMEOUT_MS = 10000;
		public const int DISCOVER_TIMEOUT_MS = 5000;

		public int checkInventoryTimeoutMs = INVENTORY_CHECK_TIMEOUT_MS;
		public int discoveryTimeoutMs = DISCOVER_TIMEOUT_MS;
		public bool checkInventory = true;
		public OptionsVerifyMode verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
		public SearchStrategy storeSearchStrategy = SearchStrategy.INSTALLER;
	}

	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	/// <summary>What the store says the user owns. Nothing here queries it, so it stays empty.</summary>
	public class Inventory
	{
		public override string ToString() { return "{purchases: []}"; }
	}

	public class Purchase
	{
		public string ItemType = "inapp";
		public string OrderId;
		public string Sku;
		public string AppstoreName;
		public string DeveloperPayload;

		public override string ToString()
		{
			return "{Sku: " + Sku + ", OrderId: " + OrderId + ", ItemType: " + ItemType + ", AppstoreName: " + AppstoreName + ", DeveloperPayload: " + DeveloperPayload + "}";
		}
	}

	public static class OpenIAB
	{
		public const int RESULT_USER_CANCELED = 1;
		public const int RESULT_BILLING_UNAVAILABLE = 3;
		public const int RESULT_DEVELOPER_ERROR = 5;

		/// <summary>Test-only: when true, purchaseProduct of a mapped sku pays. False by default and after Host.OnReset.</summary>
		public static bool testPurchasesPaid;

		static bool s_bound;
		static int s_orders;
		static readonly Dictionary<string, string[]> s_skus = new Dictionary<string, string[]>(); // sku -> {store, store sku}
		static readonly HashSet<string> s_unconsumed = new HashSet<string>();                    // order ids bought, not consumed

		static OpenIAB()
		{
			Host.OnReset += Reset;
		}

		static void Reset()
		{
			testPurchasesPaid = false;
			s_bound = false;
			s_orders = 0;
			s_skus.Clear();
			s_unconsumed.Clear();
		}

		public static void init(Options options)
		{
			Debug.Log("OpenIAB.init");
			if (options == null)
			{
				Host.Post(() => OpenIABEventManager.RaiseBillingNotSupported("no options"));
				return;
			}
			s_bound = true;
			Host.Post(OpenIABEventManager.RaiseBillingSupported);
		}

		public static void mapSku(string sku, string storeName, string storeSku)
		{
			Debug.Log("OpenIAB.mapSku " + sku + " -> " + storeName + ": " + storeSku);
			s_skus[sku] = new string[] { storeName, storeSku };
		}

		public static void purchaseProduct(string sku)
		{
			purchaseProduct(sku, string.Empty);
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			Debug.Log("OpenIAB.purchaseProduct " + sku + (testPurchasesPaid ? " (test: paid)" : " (not paid)"));
			string[] mapped;
			if (!s_bound)
				Fail(RESULT_BILLING_UNAVAILABLE, "Billing service is not set up: call init first");
			else if (!testPurchasesPaid)
				Fail(RESULT_USER_CANCELED, "User cancelled: not paid");
			else if (sku == null || !s_skus.TryGetValue(sku, out mapped))
				Fail(RESULT_DEVELOPER_ERROR, "Unknown sku: " + sku);
			else
			{
				Purchase purchase = new Purchase();
				purchase.Sku = sku;
				purchase.AppstoreName = mapped[0];
				purchase.OrderId = "test-order-" + (++s_orders);
				purchase.DeveloperPayload = developerPayload;
				s_unconsumed.Add(purchase.OrderId);
				Host.Post(() => OpenIABEventManager.RaisePurchaseSucceeded(purchase));
			}
		}

		public static void consumeProduct(Purchase purchase)
		{
			Debug.Log("OpenIAB.consumeProduct " + purchase);
			if (purchase != null && purchase.OrderId != null && s_unconsumed.Remove(purchase.OrderId))
				Host.Post(() => OpenIABEventManager.RaiseConsumePurchaseSucceeded(purchase));
			else
				Host.Post(() => OpenIABEventManager.RaiseConsumePurchaseFailed("Nothing to consume: " + purchase));
		}

		public static void unbindService()
		{
			Debug.Log("OpenIAB.unbindService");
			s_bound = false;
		}

		static void Fail(int code, string message)
		{
			Host.Post(() => OpenIABEventManager.RaisePurchaseFailed(code, message));
		}
	}
}
