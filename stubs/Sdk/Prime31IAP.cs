// Stand-in for the Prime31 IAP Combo plugin: a plain stand-in (no network, no store products, nothing bought).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class IAPProduct
	{
		public string productId;
		public string price;
	}

	public class GooglePurchase
	{
		public enum GooglePurchaseState { Purchased, Refunded }

		public string productId;
		public GooglePurchaseState purchaseState;
	}

	public class AmazonItem
	{
		public string sku;
		public string price;
	}

	public class AmazonReceipt
	{
		public string sku;
	}

	public static class IAP
	{
		static List<GooglePurchase> purchases = new List<GooglePurchase>();
		static Action<List<IAPProduct>> productHandler;

		public static List<GooglePurchase> androidPurchasedItems
		{
			get { return purchases; }
		}

		/// <summary>
		/// The public key is ignored; the plugin verifies purchases with it.
		/// </summary>
		public static void init(string androidPublicKey)
		{
			Debug.Log("IAP: init");
		}

		// No network: the store cannot be reached and the query fails (the handler gets null). Only once a test has reported a purchase
		// does the store answer: no products, the owned purchases in androidPurchasedItems, consumed once the handler has seen them.
		public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
		{
			productHandler = completionHandler;
			if (purchases.Count == 0)
			{
				Debug.Log("IAP: requestProductData: the store cannot be reached");
				completionHandler(null);
				return;
			}
			completionHandler(new List<IAPProduct>());
			purchases.Clear();
		}

		// Nothing was bought on this device, so there is nothing to restore and the handler is not called.
		public static void restoreCompletedTransactions(Action<string> completionHandler)
		{
			Debug.Log("IAP: restoreCompletedTransactions: nothing to restore");
		}

		// Test only: records a completed purchase and reports it to the game through the product data answer, as the store would.
		public static void TestCompletePurchase(string productId)
		{
			purchases.Add(new GooglePurchase { productId = productId, purchaseState = GooglePurchase.GooglePurchaseState.Purchased });
			if (productHandler != null) requestProductData(null, null, productHandler);
		}
	}
}
