/*
 * Singleton in-app purchase manager. It maps each ShopProductsEnum value to a store ID, a
 * displayed price and a reward action. Awake initializes the IAP plugin, and Start requests
 * product data; that request is retried on null results. The completion handlers copy store prices
 * into the table, set productsDataDonwloaded, raise OnProductsDataDownloaded, and grant any
 * purchased Android items. Every grant, whether from a purchase, a restore or a receipt, goes
 * through ConsumeProduct. ConsumeProduct runs the product's OnPurchase and then OnConsumed, which
 * saves UserData by default.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class ShopManager : SingletonBehaviour<ShopManager> {
	
	/// <summary>
	/// Static, so it stays true across scene reloads once prices have been received; nothing here
	/// sets it back to false.
	/// </summary>
	[HideInInspector]public static bool productsDataDonwloaded = false;
	public bool showDebug = false;
	
	private static readonly string iapPrefix = "com.pridadex.noah.";
	
	// Product list >>>
	public enum ShopProductsEnum{
		/// <summary>
		/// Explicit values fix the numbering: coin packs are 0–4, revival packs 5–8, remove_ads 9
		/// and double_coins 10.
		/// </summary>
		coin_pack_1 = 0,coin_pack_2, coin_pack_3, coin_pack_4, coin_pack_5,
		revivals_3 = 5, revivals_12, revivals_25, revivals_50,
		remove_ads = 9,
		double_coins
	}
	
	/// <summary>
	/// The empty default lets callers invoke the action without a null check.
	/// </summary>
	public System.Action OnProductsDataDownloaded = () => {};
	public System.Action OnConsumed = () => UserData.Save();
	
	public class ShopProduct{
		public delegate void VoidDelegate();
		
		public string productId;
		/// <summary>
		/// Shown until a store response overwrites it.
		/// </summary>
		public string price = "pending...";
		public bool consumable = false;
		public VoidDelegate OnPurchase;
	}
	
	/// <summary>
	/// The static table is shared by all instances, so prices written by the handlers persist. All
	/// eleven enum values have entries. Only the coin and revival packs are marked consumable.
	/// </summary>
	private static readonly Dictionary<ShopProductsEnum, ShopProduct> shopProducts = new Dictionary<ShopProductsEnum, ShopProduct>(){
		{
			ShopProductsEnum.coin_pack_1, new ShopProduct{ productId = iapPrefix+"coin_pack_1", consumable = true, 
				OnPurchase = () => {
					UserData.coins+=7000;
				}
			}
		},
		{
			ShopProductsEnum.coin_pack_2, new ShopProduct{ productId = iapPrefix+"coin_pack_2", consumable = true,
				OnPurchase = () => {
					UserData.coins+=30000;
				}
			}
		},
		{
			ShopProductsEnum.coin_pack_3, new ShopProduct{ productId = iapPrefix+"coin_pack_3", consumable = true,
				OnPurchase = () => {
					UserData.coins+=50000;
				}
			}
		},
		{
			ShopProductsEnum.coin_pack_4, new ShopProduct{ productId = iapPrefix+"coin_pack_4", consumable = true,
				OnPurchase = () => {
					UserData.coins+=200000;
				}
			}
		},
		{
			ShopProductsEnum.coin_pack_5, new ShopProduct{ productId = iapPrefix+"coin_pack_5", consumable = true,
				OnPurchase = () => {
					UserData.coins+=300000;
				}
			}
		},
		{
			ShopProductsEnum.revivals_3, new ShopProduct{ productId = iapPrefix+"revivals_3", consumable = true,
				OnPurchase = () => {
					// Revival packs add to upgradeLevel_diamonds.
					UserData.upgradeLevel_diamonds+=3;
				}
			}
		},
		{
			ShopProductsEnum.revivals_12, new ShopProduct{ productId = iapPrefix+"revivals_12", consumable = true,
				OnPurchase = () => {
					UserData.upgradeLevel_diamonds+=12;
				}
			}
		},
		{
			ShopProductsEnum.revivals_25, new ShopProduct{ productId = iapPrefix+"revivals_25", consumable = true,
				OnPurchase = () => {
					UserData.upgradeLevel_diamonds+=25;
				}
			}
		},
		{
			ShopProductsEnum.revivals_50, new ShopProduct{ productId = iapPrefix+"revivals_50", consumable = true,
				OnPurchase = () => {
					UserData.upgradeLevel_diamonds+=50;
				}
			}
		},
		{
			ShopProductsEnum.remove_ads, new ShopProduct{ productId = iapPrefix+"remove_ads",
				OnPurchase = () => {
					UserData.removeAds = true;
				}
			}
		},
		{
			ShopProductsEnum.double_coins, new ShopProduct{ productId = iapPrefix+"double_coins",
				OnPurchase = () => {
					UserData.doubleCoins = 1;
				}
			}
		}
		
		
	};
	
	/// <summary>
	/// Counts null responses. With the limit of 10, at most ten requests are sent in total,
	/// including the first one from Start.
	/// </summary>
	private int requestsAttempts = 0;
	
	private void Awake(){
		IAP.init(PluginsConfiguration.googleIAPKey);
	}
	
	private void Start () {
		// The same ID array is passed for both ID arguments.
		IAP.requestProductData(ProductIdsToArray(), ProductIdsToArray(), OnRequestProductCompleted);
	}
	
	private void OnRequestProductCompleted (List<IAPProduct> products) {
		if(products == null){
			requestsAttempts++;
			if(showDebug) Debug.Log("GPG products data was null, attempt: "+requestsAttempts);
			
			if(requestsAttempts < 10){
				IAP.requestProductData(ProductIdsToArray(), ProductIdsToArray(), OnRequestProductCompleted);
			}
			return;
		}
		if(showDebug) Debug.Log("GPG OnRequestProductCompleted "+(products == null));
		if(showDebug) Debug.Log("GPG "+products.ToString());
		
		if(showDebug) Debug.Log("GPG products count "+products.Count);

		foreach (IAPProduct product in products){
			bool shopProductFoundFlag = false;
			
			if(showDebug) Debug.Log("GPG received product: "+product.productId+" "+product.price);
			
			// Linear match by ID string. A store product missing from the table is only logged.
			foreach (ShopProduct shopProduct in shopProducts.Values){
				if(shopProduct.productId == product.productId){
					shopProduct.price = product.price;
					shopProductFoundFlag = true;
					break;
				}
			}
			if(!shopProductFoundFlag){
				if(showDebug) Debug.Log("IAP OnRequestProductData: something went terribly wrong, no product found with product ID: "+product.productId);
			}
		}
		Debug.Log("GPG Products data downloaded");
		productsDataDonwloaded = true;
		OnProductsDataDownloaded();
		
		// Every item reported as Purchased is granted again through ConsumeProduct on each
		// completed product request. Refunded items are ignored.
		foreach (GooglePurchase purchase in IAP.androidPurchasedItems) {
			if(purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased){
				ConsumeProduct(purchase.productId);
			}
			else if(purchase.purchaseState == GooglePurchase.GooglePurchaseState.Refunded){
			}
		}
	}
	
	/// <summary>
	/// The dictionary indexer throws for a missing key, but every enum value has an entry.
	/// </summary>
	public string GetPrice(ShopProductsEnum product){
		return shopProducts[product].price;
	}
	
	/// <summary>
	/// IDs come out in the dictionary's enumeration order.
	/// </summary>
	private string[] ProductIdsToArray(){
		List<string> list = new List<string>();
		foreach (ShopProduct shopProduct in shopProducts.Values){
			list.Add(shopProduct.productId);
		}
		return list.ToArray();
	}
	
	public string GetProductId(ShopProductsEnum product){
		return shopProducts[product].productId;
	}
	
	public bool IsConsumable(ShopProductsEnum product){
		return shopProducts[product].consumable;
	}
	
	/// <summary>
	/// Grants the first product whose ID matches; an unknown ID does nothing.
	/// </summary>
	public void ConsumeProduct(string productId){
		foreach (ShopProduct shopProduct in shopProducts.Values){
			if(shopProduct.productId == productId){
				if(shopProduct.OnPurchase != null){
					shopProduct.OnPurchase();
					OnConsumed();
				}else{
					if(showDebug) Debug.Log("Purchase completed but there is no OnPurchase action!");
				}
				break;
			}
		}
	}
	
	public void ConsumeProduct(ShopProductsEnum product){
		if(shopProducts[product].OnPurchase != null){
			shopProducts[product].OnPurchase();
			OnConsumed();
		}else{
			if(showDebug) Debug.Log("Purchase completed but there is no OnPurchase action!");
		}
	}
	
	public void RestorePurchases(){
		// Each product ID handed to the callback is granted like a new purchase.
		IAP.restoreCompletedTransactions(RestorePurchasesCompleted);
	}
	
	private void RestorePurchasesCompleted(string productId){
		ConsumeProduct(productId);
	}
	
	/// <summary>
	/// Only logs whether the SDK reports test mode.
	/// </summary>
	private void onSdkAvailableEvent( bool isTestMode )
	{
		Debug.Log( "onSdkAvailableEvent. isTestMode: " + isTestMode );
	}
	private void purchaseUpdatesRequestFailedEvent()
	{
		Debug.Log( "purchaseUpdatesRequestFailedEvent" );
	}

	/// <summary>
	/// Grants each receipt's sku; revoked skus are only counted in the log.
	/// </summary>
	private void purchaseUpdatesRequestSuccessfulEvent( List<string> revokedSkus, List<AmazonReceipt> receipts )
	{
		Debug.Log( "purchaseUpdatesRequestSuccessfulEvent. revoked skus: " + revokedSkus.Count );
		foreach (var receipt in receipts){
			ConsumeProduct(receipt.sku);
		}
	}

	private void itemDataRequestFailedEvent()
	{
		Debug.Log( "itemDataRequestFailedEvent" );
	}

	/// <summary>
	/// Copies prices keyed by sku, like OnRequestProductCompleted, but grants no purchases
	/// afterwards.
	/// </summary>
	private void itemDataRequestFinishedEvent( List<string> unavailableSkus, List<AmazonItem> products )
	{
		Debug.Log( "itemDataRequestFinishedEvent. unavailable skus: " + unavailableSkus.Count + ", avaiable items: " + products.Count );
		
		if(showDebug) Debug.Log("Amazon OnRequestProductCompleted "+(products == null));
		if(showDebug) Debug.Log("Amazon "+products.ToString());
		
		if(showDebug) Debug.Log("Amazon products count "+products.Count);

		foreach (AmazonItem product in products){
			bool shopProductFoundFlag = false;
			
			if(showDebug) Debug.Log("GPG received product: "+product.sku+" "+product.price);
			
			foreach (ShopProduct shopProduct in shopProducts.Values){
				if(shopProduct.productId == product.sku){
					shopProduct.price = product.price;
					shopProductFoundFlag = true;
					break;
				}
			}
			if(!shopProductFoundFlag){
				if(showDebug) Debug.Log("IAP OnRequestProductData: something went terribly wrong, no product found with product ID: "+product.sku);
			}
		}
		Debug.Log("GPG Products data downloaded");
		productsDataDonwloaded = true;
		OnProductsDataDownloaded();
	}
}
