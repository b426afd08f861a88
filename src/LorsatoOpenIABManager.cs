/*
 * Handles in-app purchases through OpenIAB. Awake builds the SKU list, OnEnable subscribes to the
 * billing events, and Start initializes the store through InitOptions. When billing is supported,
 * the inventory query fills the shared static prices and currency and consumes any purchases still
 * owned. A new purchase is counted and consumed, and its consume event passes it to
 * PlayfabConnector.VerifyReceipt. PurchaseVerifiedWithPlayfab checks the Google Play signature on
 * Android, grants the reward for the SKU and saves stats. OnDisable removes every handler that
 * OnEnable added.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using OnePF; 

public class LorsatoOpenIABManager : MonoBehaviour {

	/// <summary>
	/// Currency code of the last SKU read from the inventory; GetPrice appends it directly to the
	/// price.
	/// </summary>
	public static string currency;
	/// <summary>
	/// Maps each SKU to its rounded whole price as text. It is static so that GetPrice and the
	/// reward code can read it without an instance.
	/// </summary>
	public static Dictionary<string, string> prices = new Dictionary<string, string>();
	public const string DOUBLE_MONEY        = "com.minevex.oligarch2.doublecash";
	public const string DOUBLE_REVENUE      = "com.minevex.oligarch2.doublespeed";
	public const string LOTS_OF_MONEY 			= "com.minevex.oligarch2.bigcash";
	public const string MMM         		    = "com.minevex.oligarch2.mmm";
	public const string CUT_A_MELON             = "com.minevex.oligarch2.cut_a_melon";
	public const string LOTTERY             = "com.minevex.oligarch2.lottery";
	public const string MALL             = "com.minevex.oligarch2.tcgold";
	public const string CELL             = "com.minevex.oligarch2.cell";
	public const string PRESS             = "com.minevex.oligarch2.moneypress";
	string[] skus;

	
	void OnEnable(){
		Debug.Log ("#PurchaseManager Enabled");
		OpenIABEventManager.billingSupportedEvent += HandlebillingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent += HandlebillingNotSupportedEvent;
		OpenIABEventManager.purchaseSucceededEvent += PurchaseSucceededHandler;
		OpenIABEventManager.purchaseFailedEvent += PurchaseFailedHandler;
		
		OpenIABEventManager.queryInventorySucceededEvent +=HandlequeryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent +=HandlequeryInventoryFailedEvent;

		OpenIABEventManager.consumePurchaseSucceededEvent += HandleconsumePurchaseSucceededEvent;
	}

	/// <summary>
	/// Joins price and currency with no space, so "99" and "RUB" give "99RUB". An unknown SKU, or
	/// any SKU before the inventory has arrived, gives an empty string.
	/// </summary>
	public static string GetPrice(string name){
		if (prices.ContainsKey (name)) {
			return prices[name]+currency;
		}
		return string.Empty;
	}

	/// <summary>
	/// Built in Awake so the array exists before the billing-supported event passes it to
	/// queryInventory.
	/// </summary>
	void Awake(){
		skus = new string[] {
			DOUBLE_MONEY, DOUBLE_REVENUE, LOTS_OF_MONEY, MMM, CUT_A_MELON, LOTTERY
			,MALL, CELL, PRESS
		};
	}
	
	/// <summary>
	/// Purchase the specified sku.
	/// </summary>
	/// <param name="sku">Sku.</param>
	public static void Purchase(string sku){
		Debug.Log("sku purchase "+sku);
		OpenIAB.purchaseProduct(sku, "");
	}
	

	
	/// <summary>
	/// Reached once OpenIAB has consumed a purchase. The receipt goes on to
	/// PlayfabConnector.VerifyReceipt instead of being rewarded here.
	/// </summary>
	public void HandleconsumePurchaseSucceededEvent (Purchase purchase)
	{
		Debug.Log ("consumed "+purchase);
		PlayfabConnector.VerifyReceipt (purchase);
	}

	/// <summary>
	/// On Android outside the editor, a failed signature check returns with no reward and no save.
	/// On iOS, store SKUs are mapped back to the constants with StoreSku2Sku. In the editor or on
	/// other platforms purchased stays empty, no case matches, and only SaveStats runs.
	/// </summary>
	public static void PurchaseVerifiedWithPlayfab(string originalJson, string base64Signature, string purchaseSku){
		bool isGoodReceipt = true;
		
		if(!Application.isEditor && Application.platform == RuntimePlatform.Android)
			isGoodReceipt = GooglePlayPurchaseGuard.Verify(originalJson, base64Signature);
		
		if(!isGoodReceipt){
			Debug.LogError("inapp verification on consume failed");
			return;
		}

		double price=0;
		string purchased = string.Empty;
		if(!Application.isEditor && Application.platform == RuntimePlatform.IPhonePlayer)
			purchased = OpenIAB_iOS.StoreSku2Sku(purchaseSku);
		else if(!Application.isEditor && Application.platform == RuntimePlatform.Android)
			purchased = purchaseSku;


		// Money rewards scale with GetBequestReward: LOTS_OF_MONEY adds it once, LOTTERY ten times
		// and CUT_A_MELON twenty times. A reward of 1000 therefore gives 1000, 10000 or 20000, and
		// each amount is also added to its own money_inc_ total.
		switch(purchased){
		case LorsatoOpenIABManager.DOUBLE_MONEY:
			// Adds an amount equal to the current money and records it in money_inc_doublemoney.
			GlobalStat.inst.money_inc_doublemoney += GlobalStat.inst.money;
			GlobalStat.inst.AddMoney(GlobalStat.inst.money);
			AnalyticsController.Instance.SendDonateEvent("Double your cash",prices[purchaseSku],currency,"shop","boost_speed");
			break;
		case LorsatoOpenIABManager.DOUBLE_REVENUE:
			GlobalStat.inst.DoubleRevenue();
			AnalyticsController.Instance.SendDonateEvent("Double earning speed",prices[purchaseSku],currency,"shop","boost_speed");
			break;
		case LorsatoOpenIABManager.LOTS_OF_MONEY:
			price = GlobalStat.inst.GetBequestReward();
			GlobalStat.inst.AddMoney(price);
			GlobalStat.inst.money_inc_lostofmoney += price;
			AnalyticsController.Instance.SendDonateEvent("Get bequest", prices[purchaseSku],currency,"shop","rubles");
			break;
		case LorsatoOpenIABManager.MMM:
			GlobalStat.inst.mmm = true;
			AnalyticsController.Instance.SendDonateEvent("MMM",prices[purchaseSku],currency,"shop","boost_click");
			break;
		case LorsatoOpenIABManager.CUT_A_MELON:
			price = GlobalStat.inst.GetBequestReward() * 20;
			GlobalStat.inst.AddMoney(price);
			GlobalStat.inst.money_inc_cutamelon += price;
			AnalyticsController.Instance.SendDonateEvent("Get much bigger cash",prices[purchaseSku],currency,"shop","rubles");
			break;
		case LorsatoOpenIABManager.LOTTERY:
			price = GlobalStat.inst.GetBequestReward() * 10;
			GlobalStat.inst.AddMoney(price);
			GlobalStat.inst.money_inc_lottery += price;
			AnalyticsController.Instance.SendDonateEvent("Win in a Lottery",prices[purchaseSku],currency,"shop","rubles");
			break;
		case LorsatoOpenIABManager.MALL:
			GlobalStat.inst.mall++;
			AnalyticsController.Instance.SendDonateEvent("Shopping Mall Golden",prices[purchaseSku],currency,"interface","boost_speed");
			break;
		case LorsatoOpenIABManager.CELL:
			GlobalStat.inst.cell++;
			AnalyticsController.Instance.SendDonateEvent("Bank Depositary",prices[purchaseSku],currency,"interface","rubles");
			break;
		case LorsatoOpenIABManager.PRESS:
			GlobalStat.inst.press++;
			AnalyticsController.Instance.SendDonateEvent("Money Press",prices[purchaseSku],currency,"interface","boost_click");
			break;
		}
		GlobalStat.inst.SaveStats();
	}
	/// <summary>
	/// Verifies an RSA signature over the UTF-8 bytes of the purchase JSON, using SHA-1 and the key
	/// in xmlPublicKey. Any exception, such as bad Base64, is logged and gives false.
	/// </summary>
	public static class GooglePlayPurchaseGuard
	{
		private static string xmlPublicKey = "<RSAKeyValue><Modulus>YOUR_GOOGLE_PLAY_KEY_MODULUS</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
		public static bool Verify(string purchaseJson, string base64Signature){
			using(var rsa = new System.Security.Cryptography.RSACryptoServiceProvider())
			{
				try
				{
					rsa.FromXmlString(xmlPublicKey);
					var signature = Convert.FromBase64String(base64Signature);
					var data = new System.Security.Cryptography.SHA1Managed();
					var hash = System.Text.Encoding.UTF8.GetBytes(purchaseJson);
					
					return rsa.VerifyData(hash, data, signature);
				}
				catch(Exception ex)
				{
					Debug.Log(ex);
				}
				return false;
			}
		}
	}

	void HandlebillingNotSupportedEvent (string obj)
	{
		Debug.Log("#Billing Not Supported "+obj.ToString());
	}
	
	/// <summary>
	/// The inventory is requested here because checkInventory is off in InitOptions.
	/// </summary>
	void HandlebillingSupportedEvent ()
	{
		Debug.Log("#Billing Supported");
		OpenIAB.queryInventory(skus);
	}
	
	void OnDisable(){
		Debug.Log ("#PurchaseManager Disabled");
		
		OpenIABEventManager.billingSupportedEvent -= HandlebillingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent -= HandlebillingNotSupportedEvent;
		OpenIABEventManager.purchaseSucceededEvent -= PurchaseSucceededHandler;
		OpenIABEventManager.purchaseFailedEvent -= PurchaseFailedHandler;
		
		OpenIABEventManager.queryInventorySucceededEvent -=HandlequeryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent -=HandlequeryInventoryFailedEvent;

		OpenIABEventManager.consumePurchaseSucceededEvent -= HandleconsumePurchaseSucceededEvent;
	}
	void HandlequeryInventoryFailedEvent (string obj)
	{
		Debug.Log("InventoryFailed because: "+obj);
	}
	
	/// <summary>
	/// Rounds each price to a whole number, so "1.99" becomes "2", and keeps the currency of the
	/// last SKU. Purchases still owned are consumed so that each one passes through the consume
	/// handler and receipt verification.
	/// </summary>
	void HandlequeryInventorySucceededEvent (Inventory obj)
	{
		Debug.Log("Inventory sucess!! "+obj);
		foreach (SkuDetails sku in obj.GetAllAvailableSkus()) {
			currency = sku.CurrencyCode;
			prices.Add(sku.Sku, Math.Round(float.Parse(sku.PriceValue)).ToString());
		}
		foreach (Purchase purchase in obj.GetAllPurchases()) {
			Debug.Log("consume " + purchase);
			OpenIAB.consumeProduct(purchase);
		}
		Debug.Log("Currency "+currency);
	}
	
	void PurchaseFailedHandler (int arg1, string arg2)
	{
		Debug.Log ("#PURCHASE FAILED " + arg1 + " " + arg2);
		ScreenLog.AddMessage ("#PURCHASE FAILED " + arg1 + " " + arg2);
	}

	
	/// <summary>
	/// firstPay counts successful purchases: both branches store the previous value plus one, with
	/// 0 becoming 1. No reward is granted here; consuming raises the event that leads to
	/// verification.
	/// </summary>
	void PurchaseSucceededHandler(Purchase purchase){
		Debug.Log ("#PURCHASE SUCCEEDED " + purchase.Sku);
		ScreenLog.AddMessage ("#PURCHASE SUCCEEDED " + purchase.Sku);
		
		int curValue = PlayerPrefs.GetInt ("firstPay");
		if (curValue == 0) {
			curValue = 1;
			PlayerPrefs.SetInt ("firstPay", curValue);
		} else {
			curValue++;
			PlayerPrefs.SetInt ("firstPay", curValue);
		}
		OpenIAB.consumeProduct(purchase);
		Dictionary<string, string> parameters = new Dictionary<string, string>
		{
			{"purchaseType", purchase.Sku}
		};
		GlobalStat.inst.SaveStats();
	}
	
	void Start(){
		DontDestroyOnLoad (this);
		MapPurchases ();
		InitOptions ();
	}
	
	void MapPurchases() {
	}
	
	/// <summary>
	/// Prefers the Google store, falls back to the installer store and then the best fit, and asks
	/// OpenIAB to verify every purchase.
	/// </summary>
	void InitOptions(){
		Options opt = new Options ();
		
		opt.checkInventory = false;
		
		// use this in case of BILLING NOT SUPPORTED if you want 
		opt.prefferedStoreNames = new string[]{ OpenIAB_Android.STORE_GOOGLE };
		opt.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
		
		// you have to put it here to fix IOS reciepts 
		opt.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;

		// paste here your google base64 key
		opt.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, "YOUR_GOOGLE_PLAY_BASE64_PUBLIC_KEY" );
		
		OpenIAB.init(opt);
	}
}
