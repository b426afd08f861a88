// Stands in for the GameAnalytics analytics service: each event is written to the log.
using UnityEngine;

namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		/// <summary>
		/// Initialize sets nothing up here; the real SDK reads its settings and starts a session.
		/// </summary>
		public static void Initialize()
		{
			Debug.Log("GameAnalytics: initialized");
		}

		public static void NewDesignEvent(string eventName)
		{
			Debug.Log("GameAnalytics: design " + eventName);
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			Debug.Log("GameAnalytics: design " + eventName + " = " + eventValue);
		}

		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
		{
			Debug.Log("GameAnalytics: business " + itemType + ":" + itemId + " " + amount + " " + currency + " (" + cartType + ")");
		}

		public static void SetCustomDimension01(string customDimension)
		{
			Debug.Log("GameAnalytics: dimension01 " + customDimension);
		}

		public static void SetCustomId(string customId)
		{
			Debug.Log("GameAnalytics: custom id " + customId);
		}
	}
}
