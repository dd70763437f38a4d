// Stand-in for the billing plug-in (Prime31): not the plug-in itself, and no store is reached.
// It answers at once, through GoogleIABManager's events, from a store catalogue file of its own
// (catalogue.txt beside the program: one line a product, "Android id|title|price").
// It answers unpaid: a purchase fails unless a test's own call (testSetAcceptPurchases) says the
// store is to accept it. Nothing is owned unless bought through it, or set owned by a test's own
// call (testSetOwned). Nothing in the game, its data or its start calls the test switches.
using System;
using System.Collections.Generic;
using System.IO;

namespace Prime31
{
	public static class GoogleIAB
	{
		private const string CATALOGUE_FILE = "catalogue.txt";

		//the store's response codes the stand-in gives
		private const int RESPONSE_USER_CANCELED = 1;
		private const int RESPONSE_ITEM_UNAVAILABLE = 4;
		private const int RESPONSE_ERROR = 6;
		private const int RESPONSE_ITEM_ALREADY_OWNED = 7;

		private static bool _isLogging;
		private static bool _isBillingSupported;

		//test switches, off unless a test's own call sets them
		private static bool _testAcceptPurchases;

		//what the store records as owned on this device, in the order it was owned
		private static List<string> _ownedProductIds = new List<string>();

		public static void enableLogging(bool shouldEnable)
		{
			_isLogging = shouldEnable;
		}

		//a store key is needed to reach the store; without one billing is not supported
		public static void init(string publicKey)
		{
			if (string.IsNullOrEmpty(publicKey))
			{
				_isBillingSupported = false;
				log("init: no store key");
				GoogleIABManager.raiseBillingNotSupported("no store key");
				return;
			}

			_isBillingSupported = true;
			log("init: billing supported");
			GoogleIABManager.raiseBillingSupported();
		}

		//answers with every purchase owned and the catalogue's products among the asked ids
		public static void queryInventory(string[] skus)
		{
			if (!_isBillingSupported)
			{
				log("queryInventory: billing not initialised");
				GoogleIABManager.raiseQueryInventoryFailed("billing not initialised");
				return;
			}

			Dictionary<string, GoogleSkuInfo> catalogue = loadCatalogue();
			if (catalogue == null)
			{
				log("queryInventory: store catalogue unavailable");
				GoogleIABManager.raiseQueryInventoryFailed("store catalogue unavailable");
				return;
			}

			List<GoogleSkuInfo> skuInfos = new List<GoogleSkuInfo>();
			if (skus != null)
			{
				foreach (string sku in skus)
				{
					GoogleSkuInfo info;
					if (sku != null && catalogue.TryGetValue(sku, out info))
					{
						if (!skuInfos.Contains(info))
							skuInfos.Add(info);
					}
					else
					{
						log("queryInventory: no product [" + sku + "] in the store");
					}
				}
			}

			List<GooglePurchase> purchases = new List<GooglePurchase>();
			foreach (string productId in _ownedProductIds)
			{
				purchases.Add(new GooglePurchase(productId));
			}

			log("queryInventory: " + skuInfos.Count + " products, " + purchases.Count + " purchases");
			GoogleIABManager.raiseQueryInventorySucceeded(purchases, skuInfos);
		}

		//the store asks for payment; unpaid unless a test's own call set it to accept
		public static void purchaseProduct(string sku)
		{
			if (!_isBillingSupported)
			{
				log("purchaseProduct: billing not initialised");
				GoogleIABManager.raisePurchaseFailed("billing not initialised", RESPONSE_ERROR);
				return;
			}

			Dictionary<string, GoogleSkuInfo> catalogue = loadCatalogue();
			if (sku == null || catalogue == null || !catalogue.ContainsKey(sku))
			{
				log("purchaseProduct: item unavailable [" + sku + "]");
				GoogleIABManager.raisePurchaseFailed("item unavailable", RESPONSE_ITEM_UNAVAILABLE);
				return;
			}

			if (_ownedProductIds.Contains(sku))
			{
				log("purchaseProduct: item already owned [" + sku + "]");
				GoogleIABManager.raisePurchaseFailed("item already owned", RESPONSE_ITEM_ALREADY_OWNED);
				return;
			}

			if (!_testAcceptPurchases)
			{
				log("purchaseProduct: not paid [" + sku + "]");
				GoogleIABManager.raisePurchaseFailed("purchase not paid", RESPONSE_USER_CANCELED);
				return;
			}

			_ownedProductIds.Add(sku);
			log("purchaseProduct: purchased [" + sku + "]");
			GoogleIABManager.raisePurchaseSucceeded(new GooglePurchase(sku));
		}

		//test only: the store accepts (true) or refuses (false, the default) the purchases that follow
		public static void testSetAcceptPurchases(bool accept)
		{
			_testAcceptPurchases = accept;
		}

		//test only: the store records the product as owned (or not) on this device
		public static void testSetOwned(string sku, bool isOwned)
		{
			if (string.IsNullOrEmpty(sku))
				return;

			if (isOwned && !_ownedProductIds.Contains(sku))
				_ownedProductIds.Add(sku);
			else if (!isOwned)
				_ownedProductIds.Remove(sku);
		}

		//test only: back to the start: switches off, nothing owned, billing not initialised, and the
		//listeners of earlier starts in this process dropped
		public static void testReset()
		{
			GoogleIABManager.clearListeners();
			_testAcceptPurchases = false;
			_ownedProductIds.Clear();
			_isBillingSupported = false;
			_isLogging = false;
		}

		//the catalogue file, by Android id; null when there is none
		private static Dictionary<string, GoogleSkuInfo> loadCatalogue()
		{
			string path = Path.Combine(AppContext.BaseDirectory, CATALOGUE_FILE);
			if (!File.Exists(path))
				return null;

			Dictionary<string, GoogleSkuInfo> catalogue = new Dictionary<string, GoogleSkuInfo>();

			foreach (string rawLine in File.ReadAllLines(path))
			{
				string line = rawLine.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
					continue;

				string[] parts = line.Split('|');
				if (parts.Length != 3 || parts[0].Trim().Length == 0)
				{
					log("catalogue: bad line [" + line + "]");
					continue;
				}

				string productId = parts[0].Trim();
				catalogue[productId] = new GoogleSkuInfo(productId, parts[1].Trim(), parts[2].Trim());
			}

			return catalogue;
		}

		private static void log(string message)
		{
			if (_isLogging)
				Console.WriteLine("GoogleIAB: " + message);
		}
	}
}
