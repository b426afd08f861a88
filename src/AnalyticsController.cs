/*
 * Wraps GameAnalytics calls in a lazily made singleton. The first Instance access creates a
 * persistent "analytics" object, whose Awake initializes the SDK before any event method runs.
 * Each method turns game values into a design event, a business event, a custom dimension or a
 * custom ID.
 */
using System;
using UnityEngine;
using GameAnalyticsSDK;

public class AnalyticsController : MonoBehaviour
{
	static AnalyticsController _instance;

	public static AnalyticsController Instance
	{
		get
		{
			// Made on first access and kept across scene loads by DontDestroyOnLoad.
			if (_instance == null)
			{
				GameObject analyticsObject = new GameObject("analytics");
				_instance = analyticsObject.AddComponent<AnalyticsController>();
				GameObject.DontDestroyOnLoad(analyticsObject);
			}
			return _instance;
		}
	}

	void Awake()
	{
		GameAnalytics.Initialize();
	}

	public void GameLoadComplete()
	{
		// Sends the load time as seconds elapsed since GameInitializer.startLoading.
		GameAnalytics.NewDesignEvent("game:load_time", (float)(DateTime.Now - GameInitializer.startLoading).TotalSeconds);
	}

	// upgradeType: "pu" passive, "su" safe, "bu" bill; number and level count from 1
	public void SendMoneyDecEvent(string upgradeType, double price, int number, int level)
	{
		// For example, "pu", number 3 and level 2 give "money_dec:pu_3:level_2", with the price as
		// the value.
		GameAnalytics.NewDesignEvent("money_dec:" + upgradeType + "_" + number + ":level_" + level, (float)price);
	}

	public void UpdateCustomDimensions()
	{
		GameAnalytics.SetCustomDimension01("bill_" + Utils.GetNumberRepresentation(GlobalStat.inst.GetCurrentBillSize()));
	}

	// price is a whole number of the store currency; the service takes cents
	public void SendDonateEvent(string itemName, string price, string currency, string cartType, string itemType)
	{
		// A price of "5" is sent as 500.
		GameAnalytics.NewBusinessEvent(currency, int.Parse(price) * 100, itemType, itemName, cartType);
	}

	public void SendGameStartOver()
	{
		GameAnalytics.NewDesignEvent("game:start_over");
	}

	public void SendUserProfile(string userName, string gender, string birthYear)
	{
		GameAnalytics.SetCustomId(userName);
	}

	public void FriendInvitedChanged()
	{
		GameAnalytics.NewDesignEvent("vk:friends_invited", GlobalStat.inst.totalFriendsInvited);
	}
}
