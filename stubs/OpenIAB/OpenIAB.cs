// Stands in for the OpenIAB billing plugin (namespace OnePF): a plain stand-in. Nothing is ever paid:
// purchaseProduct answers with purchaseFailedEvent, unless a test has set OpenIAB.testPurchasesPaid.
// Answers come on the next frame (UnityEngine.Host.Post), as the store's would; Host.OnReset clears it all.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
	public enum OptionsVerifyMode { VERIFY_EVERYTHING }

	public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

	public class Options
	{
		public const int INVENTORY_CHECK_TIMEOUT_MS = 10000;
		public const int DISCOVER_TIMEOUT_MS = 5000;

		public int checkInventoryTimeoutMs = INVENTORY_CHECK_TIMEOUT_MS;
		public int discoveryTimeoutMs = DISCOVER_TIMEOUT_MS;
		public bool checkInventory = true;
		public OptionsVerifyMode verifyMode;
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
		public SearchStrategy storeSearchStrategy;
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
		public string Sku;

		public override string ToString() { return "{Sku: " + Sku + "}"; }
	}

	public static class OpenIAB
	{
		/// <summary>Test-only: when true, purchaseProduct of a mapped sku pays. False by default and after Host.OnReset.</summary>
		public static bool testPurchasesPaid;

		static readonly HashSet<string> s_skus = new HashSet<string>();

		static OpenIAB()
		{
			Host.OnReset += () => { testPurchasesPaid = false; s_skus.Clear(); };
		}

		public static void init(Options options)
		{
			Debug.Log("OpenIAB.init");
			Host.Post(OpenIABEventManager.RaiseBillingSupported);
		}

		public static void mapSku(string sku, string storeName, string storeSku)
		{
			Debug.Log("OpenIAB.mapSku " + sku + " -> " + storeName + ": " + storeSku);
			s_skus.Add(sku);
		}

		/// <summary>Unpaid, the user is taken to have cancelled; paid, a mapped sku is bought.</summary>
		public static void purchaseProduct(string sku)
		{
			Debug.Log("OpenIAB.purchaseProduct " + sku + (testPurchasesPaid ? " (test: paid)" : " (not paid)"));
			if (!testPurchasesPaid)
				Host.Post(() => OpenIABEventManager.RaisePurchaseFailed(1, "User cancelled: not paid"));
			else if (!s_skus.Contains(sku))
				Host.Post(() => OpenIABEventManager.RaisePurchaseFailed(5, "Unknown sku: " + sku));
			else
				Host.Post(() => OpenIABEventManager.RaisePurchaseSucceeded(new Purchase { Sku = sku }));
		}

		public static void consumeProduct(Purchase purchase)
		{
			Debug.Log("OpenIAB.consumeProduct " + purchase);
			Host.Post(() => OpenIABEventManager.RaiseConsumePurchaseSucceeded(purchase));
		}

		public static void unbindService()
		{
			Debug.Log("OpenIAB.unbindService");
		}
	}
}
