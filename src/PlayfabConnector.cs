/*
 * A lazily created singleton that logs in to PlayFab with the device ID and validates store
 * purchase receipts. VerifyReceipt only queues a receipt in GlobalStat.inst.receiptsForVerify.
 * Once connected, Update sends the first queued receipt, one at a time as guarded by inProcess.
 * After a failed validation it waits out delay before retrying. A verified receipt leaves the
 * queue and is reported to LorsatoOpenIABManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using OnePF;
using PlayFab;
using PlayFab.ClientModels;
using System.Linq;


public class PlayfabConnector : MonoBehaviour
{
	const string TITLE_ID = "YOUR_PLAYFAB_TITLE_ID";

	static PlayfabConnector _instance;
	
	/// <summary>
	/// First access builds a GameObject kept across scene loads, so Update keeps draining the queue
	/// after scene changes.
	/// </summary>
	public static PlayfabConnector Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject connectorObject = new GameObject("playfab");
				_instance = connectorObject.AddComponent<PlayfabConnector>();
				GameObject.DontDestroyOnLoad(connectorObject);
			}
			return _instance;
		}
	}

    /// <summary>
    /// Only a successful login sets this, and nothing here clears it.
    /// </summary>
    bool connected;
    /// <summary>
    /// True while a validation request is waiting for an answer, so Update sends nothing else.
    /// </summary>
    bool inProcess;
    /// <summary>
    /// Seconds left before the next attempt after a validation error.
    /// </summary>
    float delay;

    public void Login()
    {
        // Only a completed login short-circuits this; calls made while a login is pending start
        // another request.
        if (connected)
            return;

        Debug.Log("playfab: try login");

        PlayFabSettings.TitleId = TITLE_ID;

        // On platforms that are neither Android nor iPhone, no login is attempted and connected
        // stays false.
        if (IsAndroid())
        {
            PlayFabClientAPI.LoginWithAndroidDeviceID(new LoginWithAndroidDeviceIDRequest() {
                TitleId = TITLE_ID,
                AndroidDevice = SystemInfo.deviceModel,
                CreateAccount = true,
                AndroidDeviceId = SystemInfo.deviceUniqueIdentifier,
                OS = SystemInfo.operatingSystem
            },
            result =>
            {
                Debug.Log("connected to playfab");
                connected = true;
            }, error =>
            {
                Debug.Log("playfab:" + error.ErrorMessage);
                // A failed login schedules itself again every 3 seconds until it succeeds.
                Invoke("Login", 3f);
            }
            , null);
        }
        else if(IsIphone())
        {
            PlayFabClientAPI.LoginWithIOSDeviceID(new LoginWithIOSDeviceIDRequest
                {
                    CreateAccount = true,
                    TitleId = TITLE_ID,
                    DeviceId = String.Empty
                },
                result =>
                {
                    connected = true;
                },
                error =>
                {
                    Invoke("Login", 3f);
                },
                null);
        }
    }

    public static void VerifyReceipt(Purchase purchase)
    {
        // Login is only started here; the receipt is queued either way and waits in Update until
        // connected is true.
        Instance.Login();

        int price = 0;
        if (IsAndroid() || IsIphone())
        {
            string strPrice = LorsatoOpenIABManager.prices[purchase.Sku];
            // On mobile the stored price text for this SKU must be an integer; int.Parse throws
            // otherwise, before anything is queued.
            price = int.Parse(strPrice);
        }
        var receiptForVerify = new GlobalStat.ReceiptForVerify()
        {
            receipt = purchase.Receipt,
            type = purchase.ItemType,
            currency = LorsatoOpenIABManager.currency,
            price = price,
            androidSignature = purchase.Signature,
            originalJson = purchase.OriginalJson,
            sku = purchase.Sku
        };
        GlobalStat.inst.receiptsForVerify.Add(receiptForVerify);
    }

    void Update()
    {
        // All four conditions must hold. The first entry stays at the head until it is verified,
        // so a failing receipt is retried every 3 seconds and the ones behind it wait.
        if (connected && !inProcess && GlobalStat.inst.receiptsForVerify.Count > 0 && delay <= 0f)
        {
            Verify(GlobalStat.inst.receiptsForVerify.First());
        }

        // Counts down only while positive, so 3 after an error reaches zero about 3 seconds of
        // frames later.
        if (delay > 0f)
            delay -= Time.deltaTime;
    }

    void Verify(GlobalStat.ReceiptForVerify receiptForVerify)
    {
        // Set before the request, so Update does not resend this receipt while PlayFab answers.
        inProcess = true;

        if(IsIphone())
        {
            PlayFabClientAPI.ValidateIOSReceipt(new ValidateIOSReceiptRequest() {
                CurrencyCode = receiptForVerify.currency,
                PurchasePrice = receiptForVerify.price,
                ReceiptData = receiptForVerify.receipt
            },
            result => { 
                inProcess = false; 
                PurchaseVerified(receiptForVerify); 
            },
            error => { 
                // The receipt stays queued; clearing inProcess with a 3-second delay makes Update
                // retry it.
                delay = 3f;
                inProcess = false; 
            }, 
            null);
        }
        else if(IsAndroid())
        {
            // The Google Play request uses the original JSON and signature rather than the receipt
            // field.
            PlayFabClientAPI.ValidateGooglePlayPurchase(new ValidateGooglePlayPurchaseRequest()
            {
                CurrencyCode = receiptForVerify.currency,
                PurchasePrice = (uint)receiptForVerify.price,
                ReceiptJson = receiptForVerify.originalJson,
                Signature = receiptForVerify.androidSignature
            },
                result => {
                    Debug.Log("playfab verify: " + result);
                    inProcess = false;
                    PurchaseVerified(receiptForVerify);
                },
                error => {
                    Debug.Log("playfab verify: " + error.ErrorMessage + " " + error.Error);
                    delay = 3f;
                    inProcess = false;
                },
                null);
        }
        else
        {
            // With no store platform the receipt counts as verified at once.
            PurchaseVerified(receiptForVerify);
            inProcess = false;
        }
    }

    void PurchaseVerified(GlobalStat.ReceiptForVerify receipt)
    {
        // Removes this receipt from the shared queue, then passes its JSON, signature and SKU back
        // to the purchase manager.
        GlobalStat.inst.receiptsForVerify.Remove(receipt);
        LorsatoOpenIABManager.PurchaseVerifiedWithPlayfab(receipt.originalJson, receipt.androidSignature, receipt.sku);
    }

    /// <summary>
    /// Both platform checks require isMobilePlatform, so the editor counts as neither.
    /// </summary>
    static bool IsIphone()
    {
        return Application.isMobilePlatform && Application.platform == RuntimePlatform.IPhonePlayer;
    }

    static bool IsAndroid()
    {
        return Application.isMobilePlatform && Application.platform == RuntimePlatform.Android;
    }
}
