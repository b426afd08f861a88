/*
 * Holds the game's saved state in one serializable object reached through the static inst, which
 * LoadStats fills from PersistentData or from defaults and SaveStats writes back under the same
 * "data" key. Upgrade levels live in three 24-slot arrays; their prices, amounts and names come
 * from static data that is deserialized on first use from a Resources asset. Income figures are
 * stored as base values and scaled on every read by lists of boost end times and by the press,
 * mall and cell counters. BuyUpgrade spends money, raises a level and records the purchase so
 * DismissLastUpgrade can undo it, while two coroutines prune expired boost entries and so shrink
 * the multipliers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;


[Serializable]
public class GlobalStat {
		
	/// <summary>
	/// Shared instance used by the rest of the game; it is null until LoadStats runs.
	/// </summary>
	public static  GlobalStat inst;
	
	public static class Constants
	{
		public static string interstitialAd {get{
				return "INTERSTITIAL_AD_UNIT_ID";
			}}
		public static string bannerAd {get{
				return "BANNER_AD_UNIT_ID";
			}}
	}
	
	[Serializable]
	public class ReceiptForVerify {
		public string receipt;
		public string type;
		public string currency;
		public int price;
		public string androidSignature;
		public string originalJson;
		public string sku;
	}

	/// <summary>
	/// OptionalField lets saves written without this list still deserialize; LoadStats then
	/// replaces the null with an empty list.
	/// </summary>
	[OptionalFieldAttribute]
	[UnityEngine.SerializeField]
	public List<ReceiptForVerify> receiptsForVerify;
	
	public static class PushMessages {
		public static string title {get{
				return LocalizationManager.GetString("title");
			}}
		/// <summary>
		/// Builds three localized variants on each read and returns one at random, because the int
		/// overload of Random.Range excludes its upper bound and so yields 0, 1 or 2.
		/// </summary>
		public static string day1 {get{
				string[] messages = {LocalizationManager.GetString("push_day1_1"), LocalizationManager.GetString("push_day1_2"), LocalizationManager.GetString("push_day1_3")
				};
			return messages[UnityEngine.Random.Range(0, messages.Length)];
			}}
		public static string day3 {get{
				return LocalizationManager.GetString("push_day3");
			}}
		public static string day7 {get{
				return LocalizationManager.GetString("push_day7");
			}}
		public static string day14 {get{
				return LocalizationManager.GetString("push_day14");
			}}
		public static string safe {get{
				return LocalizationManager.GetString("push_safe");
			}}
	}
	
	
	/// <summary>
	/// Growth factor per level for passive and safe upgrades: a level-2 upgrade costs base × 1.4² =
	/// base × 1.96.
	/// </summary>
	public static readonly float priceMultiplier = 1.4f;
	
	public enum UpgradeType {
		Passive = 0,
		Safe = 1,
		Bill = 2
	}
	
	/// <summary>
	/// Each array is indexed by upgrade slot (0–23 after LoadDefaults) and holds how many times
	/// that slot was bought.
	/// </summary>
	public int[] passiveUpgradesLevels;
	public int[] safeUpgradesLevels;
	public int[] billUpgradesLevels;
	public bool soundEnabled;
	public string lastBoughtUpgrade; 
	public double money;
	public double countr;
	public bool doubleEarning;
	public bool mmm;
	public bool free_mmm = true;
	
	public int friendInviteAvailable = 5;
	
	
	[OptionalFieldAttribute]
	public DateTime lastShowRateUsWindow = DateTime.MaxValue;
	
	[OptionalFieldAttribute]
	public bool needShowRateApp = true;
	
	double _passiveIncome;
	public DateTime lastFriendInviteTick;
	/// <summary>
	/// Runtime-only timestamp from Time.time for CheckPurchase; it is not saved and LoadStats sets
	/// it to 0.
	/// </summary>
	[NonSerialized]
	float purchaseTime;
	public int totalFriendsInvited = 0;
	public List<string> invitedVkIDs = new List<string>();
	// Safe Up
	public double bucketIncome {
		// The getter scales the stored base by 1.3^cell while the setter stores the raw base, so
		// setting 10 with cell 2 reads back as about 16.9.
		get {
			return _bucketIncome * Mathf.Pow(1.3f, cell);
		}
		set {
			_bucketIncome = value;
		}
	}
	/// <summary>
	/// Raw base income; BuyUpgrade and DismissLastUpgrade add to and subtract from it directly,
	/// bypassing the cell scaling.
	/// </summary>
	double _bucketIncome;
	public double _bucketSize;
	public double currentBucket;
	public long savingStartTime;
	
	// In App
	public bool inappPurchased;
	
	// Ad
	public float lastAdShown;
	public int adsShown;
	
	// Invites
	public bool friendInvitedFB;
	
	public bool vkLoginRewardApplied;
	
	public bool vkJoinRewardApplied;
	
	// Rate us
	public int launches;
	public bool showRateApp;
	
	// Analytics
	public string customer_id = string.Empty;
	public int session_num;
	public int install;
	public DateTime session_end;
	public DateTime session_start;
	// Interstitials
	[OptionalFieldAttribute]
	public DateTime lastInterstitalShowDateTime = DateTime.MinValue;
	[OptionalFieldAttribute]
	public int interstitial_shown_request;
	[OptionalFieldAttribute]
	public int interstitial_index;
	
	// money
	public double money_inc_total;
	public double money_dec_total;

	public double money_inc_click;
	public double money_inc_click_row;
	public double bill_click_count;
	public double money_inc_passive;
	public double money_inc_passive_row;
	public double money_inc_safe;
	public double money_inc_safe_row;
	
	public double money_inc_from_double_revenue;
	public double money_inc_press;
	public double money_inc_mall;
	public double money_inc_from_ads;
	public double money_inc_mmm;
	public double money_inc_deposit;
	public double money_inc_doublemoney;
	
	public double money_inc_lostofmoney;
	public double money_inc_cutamelon;
	public double money_inc_lottery;
	
	public double money_inc_invite_friends;
	public double money_inc_join_group;
	public double money_inc_login_vk;
	public double money_end_total;
	
	public double revenue_total;
	
	public int maxBu;
	public int maxSu;
	public int maxPu;
	
	public int earn5k;
	
	public List<long> ads_revenue_end_time_list;
	public List<long> double_revenue_end_time_list;
	public List<long> twenty_revenue_end_time_list;
	
	public float start_loading_time;
	public int tutor_played = 0;
	
	public int max_combo_chain = 0;
	public int gold_bill_num = 0;
	
	public double money_sum = 0;
	
	public int press = 0;
	public int mall = 0;
	public int cell = 0;
	
	public int paymentCount = 0;
	public double totalRealRevenueGain = 0;
	
	public VKProfileInfo vkProfile;

	static GameData _upgradesData;
	static double[] _billSizes;

	/// <summary>
	/// Adds to the balance and to both running totals; SpendMoney lowers the balance but touches
	/// neither total.
	/// </summary>
	public void AddMoney(double count)
	{
		money += count;
		money_sum += count;
		money_inc_total += count;
	}

	public void SpendMoney(double count)
	{
		money -= count;
		money_dec_total += count;
	}

	/// <summary>
	/// Multiplies the base by 2 per double-revenue entry, 2 per ads entry, 20 per twenty entry and
	/// 1.3 per mall level: base 10 with one double and one ads entry and mall 0 gives 40.
	/// </summary>
	public double passiveIncome 
	{
		get 
		{
			return _passiveIncome 
				 * Mathf.Pow(2, double_revenue_end_time_list.Count) 
				 * Mathf.Pow(2, ads_revenue_end_time_list.Count) 
				 * Mathf.Pow(20, twenty_revenue_end_time_list.Count)
				 * Mathf.Pow(1.3f, mall);
		}
	}
	
	
	/// <summary>
	/// Unboosted base, for places that must not see the multipliers.
	/// </summary>
	public double just_passiveIncome{ get{ return _passiveIncome;}}

	/// <summary>
	/// Same base-and-scale rule as bucketIncome: LoadDefaults stores 50, which reads as 50 ×
	/// 1.3^cell.
	/// </summary>
	public double bucketSize {
		get {
			return _bucketSize * Mathf.Pow(1.3f, cell);
		}
		set {
			_bucketSize = value;
		}
	}
	/// <summary>
	/// Starts the one-second window that CheckPurchase measures.
	/// </summary>
	public void InitiatePurchase()
	{
		purchaseTime = Time.time;
	}
	
	/// <summary>
	/// Returns true when no purchase is pending, or when more than one second of Time.time has
	/// passed, clearing the pending time; within that second it returns false.
	/// </summary>
	public bool CheckPurchase()
	{
		Debug.Log("purchase time: " + purchaseTime + " time: " + Time.time);
		if (purchaseTime <= 0)
		{
			return true;
		}

		if (Time.time - purchaseTime > 1)
		{
			purchaseTime = 0;
			return true;
		}

		return false; 
	}
	
	/// <summary>
	/// Bill value with boosts: the base size doubles per ads entry, per double-revenue entry and
	/// per press level, so size 5 with one ads entry and press 1 gives 20.
	/// </summary>
	public double currentBillSize
    {
        get
        {
            return GetCurrentBillSize() *
                              Mathf.Pow(2, ads_revenue_end_time_list.Count) *
                              Mathf.Pow(2, double_revenue_end_time_list.Count) *
                              Mathf.Pow(2, press);
        }
    }
	
	/// <summary>
	/// Finds the last bought bill slot i (the slot before the first zero, or the final slot) and
	/// maps it to a level: slots 0–3 give i+1, later slots add one level every three, so i=5 gives
	/// 4, i=6 gives 5 and i=23 gives 10.
	/// </summary>
	public int currentCityLevel
	{
		get 
		{
			int level = 0; 
			for (int i = 1; i <= billUpgradesLevels.Length; i++)
			{
				// Stepping i back turns the first unbought slot, or the array end, into the index
				// of the last bought one.
				if (i == billUpgradesLevels.Length || billUpgradesLevels[i] == 0)
				{
					i--;
					if (i < 4) 
					{
						level = i + 1;
					}
					else
						level = 4 + (i - 3) / 3;
					break;
				}
			}
			return level;
		}
	}
	
	/// <summary>
	/// Index of the first unbought bill slot, or the array length when every slot has a level.
	/// </summary>
	public int currentHolderNumber
	{
		get 
		{
			int level = billUpgradesLevels.Length; 
			for (int i = 0; i < billUpgradesLevels.Length; i++)
			{
				if (billUpgradesLevels[i] == 0)
				{
					level = i;
					Debug.Log("Holder Current lvl = " + level);
					break;
				}
			}
			return level;
		}
	}

	/// <summary>
	/// Lazily deserializes the StaticData TextAsset with BinaryFormatter on first access and caches
	/// it in a static, so later reads and the three descriptor accessors below reuse one object.
	/// </summary>
	public static GameData upgradesData
	{
		get
		{
			if (_upgradesData == null)
			{
				TextAsset asset = Resources.Load("StaticData") as TextAsset;
				MemoryStream stream = new MemoryStream(asset.bytes);
				IFormatter formatter = new BinaryFormatter();
				_upgradesData = formatter.Deserialize(stream) as GameData;
			}
			return _upgradesData;
		}
	}

	public static UpgradeDescriptor[] safeUpgrades
	{
		get
		{
			return upgradesData.safeUpgrades;
		}
	}

	public static UpgradeDescriptor[] billUpgrades
	{
		get
		{
			return upgradesData.billUpgrades;
		}
	}

	public static UpgradeDescriptor[] passiveUpgrades
	{
		get
		{
			return upgradesData.passiveUpgrades;
		}
	}

	/// <summary>
	/// Builds a 72-entry 1-2-5 series once: each group of three multiplies the previous base by 10,
	/// so entries 3, 4 and 5 are 10, 20 and 50.
	/// </summary>
	public static double[] billSizes
	{
		get
		{
			if (_billSizes == null)
			{
				_billSizes = new double[72];
				double size = 1;
				for (int i = 0; i < 72; i++)
				{
					switch (i % 3)
					{
					case 0:
						if (i > 0)
						{
							size *= 10;
						}
						_billSizes[i] = size;
						break;
					case 1:
						_billSizes[i] = size * 2;
						break;
					case 2:
						_billSizes[i] = size * 5;
						break;
					}
				}
			}
			return _billSizes;
		}
	}
	
	public static Color[] upgradeColors = {
		Utils.HexToColor("a1e66f"),
		Utils.HexToColor("39d862"),
		Utils.HexToColor("2fdcb1"),
		Utils.HexToColor("66a0ff"),
		Utils.HexToColor("0d7fff"),
		Utils.HexToColor("6a5cd3"),
		Utils.HexToColor("9a5cd3"),
		Utils.HexToColor("d35ccf"),
		Utils.HexToColor("d55579"),
		Utils.HexToColor("dc3362"),
		Utils.HexToColor("f20733"),
		Utils.HexToColor("b60000"),
		Utils.HexToColor("898989"),
		Utils.HexToColor("535353"),
		Utils.HexToColor("000000")};
	
	public static string[] billNames = {
		"61_1",
		"61_3",
		"61_5",
		"61_10",
		"61_25",
		"61_100",
		"93_100",
		"93_200",
		"93_500",
		"93_1000",
		"93_5000",
		"93_10000",
		"93_50000",
		"97_5",
		"97_10",
		"97_50",
		"97_100",
		"97_500",
		"97_1000",
		"97_5000",
		"Dollar_1",
		"Dollar_2",
		"Dollar_5",
		"Dollar_10",
		"Dollar_20",
		"Dollar_50",
		"Dollar_100",
		"Euro_5",
		"Euro_10",
		"Euro_20",
		"Euro_50",
		"Euro_100",
		"Euro_200",
		"Euro_500"
	};
	
	/// <summary>
	/// Stamps session_end before writing so the saved copy carries the time of the save.
	/// </summary>
	public void SaveStats()
	{
		Debug.Log("SAVE STATS");
		session_end = DateTime.Now;
		PersistentData.Save(this, "data");
	}
	
	/// <summary>
	/// Submits max_combo_chain only when the local user is signed in to Social; otherwise nothing
	/// is sent.
	/// </summary>
	public void ReportSwipeChain()
	{
		if (Social.localUser.authenticated)
		{
			string leaderboardID = "LEADERBOARD_ID"; // Android leaderboard ID in Google Play Game Services
			Social.ReportScore(max_combo_chain, leaderboardID, (bool success) => {
				Debug.Log("#Log leaderboard " + success);
			});
		}
	}
	
	/// <summary>
	/// data.dat under persistentDataPath; LoadStats deletes this file after a successful first
	/// load.
	/// </summary>
	static string savePath
	{
		get
		{
			return Application.persistentDataPath + "/data.dat";
		}
	}
	/// <summary>
	/// Must run before anything reads inst. It tries PersistentData.Load with true, then with
	/// false, then falls back to a fresh object with defaults.
	/// </summary>
	public static void LoadStats()
	{
		inst = PersistentData.Load<GlobalStat>("data", true);

		Debug.Log("old data == null  (" + (inst == null).ToString() + ") ");

		// A result from the first load causes the file at savePath to be deleted; otherwise the
		// second load is tried.
		if (inst != null) {
			File.Delete(savePath);
		} else {
			inst = PersistentData.Load<GlobalStat>("data", false);
			Debug.Log("new data == null  (" + (inst == null).ToString() + ") ");
		}

		if(inst == null) {
			inst = new GlobalStat();
			inst.LoadDefaults();
		}

		// Saves that lack this field leave it null, so it is created here before the count check.
		if(inst.receiptsForVerify == null) {
			inst.receiptsForVerify = new List<ReceiptForVerify>();
		}

		// Pending receipts start a Playfab login as soon as the stats are loaded.
		if(inst.receiptsForVerify.Count > 0) {
			PlayfabConnector.Instance.Login();
		}
		
		// Clears any pending purchase window so CheckPurchase returns true at startup.
		inst.purchaseTime = 0;
	}

	/// <summary>
	/// One tenth of the join reward: passive 10 and bill size 2 give a join reward of 7200 and a
	/// friend reward of 720.
	/// </summary>
	public double GetFriendReward()
	{
		return GetJoinReward() / 10;
	}
	
	/// <summary>
	/// (passiveIncome + bill size × 5) × 360, using the boosted passive income but the unboosted
	/// bill size.
	/// </summary>
	public double GetJoinReward()
	{
		return (passiveIncome + GetCurrentBillSize() * 5) * 360;
	}
	
	/// <summary>
	/// Half the join reward, 3600 in the example above.
	/// </summary>
	public double GetLoginReward()
	{
		return GetJoinReward() / 2;
	}
	
	/// <summary>
	/// 1800 × (bill size × 5 + passiveIncome) + 20000: passive 10 and bill 2 give 56000.
	/// </summary>
	public double GetBequestReward()
	{
		return 1800.0 * (GetCurrentBillSize() * 5 + passiveIncome) + 20000.0;
	}
	
	/// <summary>
	/// Pack 1 gives five times the base reward and pack 2 twenty times; 0 and any other value give
	/// the base reward.
	/// </summary>
	public double GetBequestReward(int pack)
	{
		if(pack == 0)
		{
			return GetBequestReward();
		}
		if(pack == 1)
		{
			return GetBequestReward() * 5;
		}
		if(pack == 2)
		{
			return GetBequestReward() * 20;
		}
		return GetBequestReward();
	}
	/// <summary>
	/// The doubleEarning flag keeps this to one ads entry at a time, 600 GetCurrentTime units
	/// ahead; DoubleRevenueListCheck clears the flag once the list empties.
	/// </summary>
	public void StartDoubleEarning() {
		if (!doubleEarning) {
			ads_revenue_end_time_list.Add(Utils.GetCurrentTime() + 600);
			doubleEarning = true;
		}
	}
	
	/// <summary>
	/// Taps left before ResetProgress acts; starts at 1 and is restored to 1 after a reset.
	/// </summary>
	int resetTapConter = 1;
	/// <summary>
	/// Needs two calls: the first shows the reset_tap message and drops the counter to 0, the
	/// second drops it to -1, which resets, saves, closes the menu and restarts the tutorial.
	/// </summary>
	public void ResetProgress() {
		if(resetTapConter == 1)
		{
			MessageScreen.ShowTextMessage(LocalizationManager.GetString("reset_tap"));
		}
		if(resetTapConter >= 0)
		{
			resetTapConter -= 1;
		}
		if(resetTapConter < 0)
		{
			resetTapConter = 1;
			LoadDefaults();
			SaveStats();
			GameController.instance.CloseGeneralMenu(true);
			GameController.instance.generalMenu.SetEntriesDefaultPosition();
			TutorialPlayer.instance.StartTutor();
		}
	}

	/// <summary>
	/// Unlike ResetProgress it does not save, so the cleared state persists only if something later
	/// calls SaveStats.
	/// </summary>
	public void ClearProgress() {
		Debug.Log("Clear progress");
		LoadDefaults();
		GameController.instance.UpdateVisuals();
	}

	/// <summary>
	/// Resets upgrades, bucket, income, money, boost lists and a few flags; fields not assigned
	/// here, such as the money_inc_* totals, counters and receipts, keep their values.
	/// </summary>
	void LoadDefaults() {

		long now = Utils.GetCurrentTime();

		passiveUpgradesLevels = new int[24];
		safeUpgradesLevels = new int[24];
		billUpgradesLevels = new int[24];
		for (int i = 0; i < 24; i++) {
			passiveUpgradesLevels[i] = 0;
			safeUpgradesLevels[i] = 0;
			billUpgradesLevels[i] = 0; 
		}
		// Bill slot 0 begins owned, which the bill scans and currentCityLevel depend on.
		billUpgradesLevels[0] = 1;
		
		// These go through the setters, so they store unscaled bases.
		bucketSize = 50;
		currentBucket = 0;
		bucketIncome = 0;
		savingStartTime = now;
		_passiveIncome = 0;
		lastBoughtUpgrade = string.Empty;
		money = 0;
		soundEnabled = true;
		friendInvitedFB = false;
		showRateApp = false;
		
		double_revenue_end_time_list = new List<long>();
		twenty_revenue_end_time_list = new List<long>();
		ads_revenue_end_time_list = new List<long>();
		tutor_played = 0;
		free_mmm = true;
	}
	
	/// <summary>
	/// The slot index is clamped to 0–23, so out-of-range numbers read the first or last slot.
	/// </summary>
	public int GetUpgradeLevel(int number, UpgradeType type)
	{
		number = Mathf.Clamp(number, 0, 23);
		switch(type)
		{
		case UpgradeType.Passive:
			return passiveUpgradesLevels[number];
		case UpgradeType.Safe:
			return safeUpgradesLevels[number];
		case UpgradeType.Bill:
			return billUpgradesLevels[number];
		}
		return 0;
	}
	
	/// <summary>
	/// Passive and safe prices grow by 1.4 per level; bill prices double per level but stop at
	/// level 2, so a base of 100 costs 100, 200, then 400 onward.
	/// </summary>
	public double GetUpgradePrice(int number, UpgradeType type)
	{
		number = Mathf.Clamp(number, 0, 23);
		double price;
		int upgradeLevel;
		switch(type)
		{
		case UpgradeType.Passive:
			return passiveUpgrades[number].price * Mathf.Pow(priceMultiplier, passiveUpgradesLevels[number]);
		case UpgradeType.Safe:
			return safeUpgrades[number].price * Mathf.Pow(priceMultiplier, safeUpgradesLevels[number]);
		case UpgradeType.Bill:
			price = billUpgrades[number].price;
		 	upgradeLevel = Mathf.Clamp(billUpgradesLevels[number], 0, 2);
			return price * Mathf.Pow(2, upgradeLevel);
		}	

		return 0;
	}
	
	/// <summary>
	/// Clamps into the palette, so high numbers all get its last color.
	/// </summary>
	public static Color GetUpgradeColor(int number)
	{
		number = Mathf.Clamp(number, 0, upgradeColors.Length - 1);
		return upgradeColors[number];
	}
	
	/// <summary>
	/// Returns the first of slots 0–22 that is below level 3, or at level 3 with the next slot
	/// unbought; 0 if none matches.
	/// </summary>
	public int GetBillUpgradeNumber()
	{
		int number = 0;
		for (int i = 0; i < 23; i++) {
			if (billUpgradesLevels[i] < 3 || (billUpgradesLevels[i] == 3 && billUpgradesLevels[i + 1] == 0)) {
				number = i;
				break;
			}
		}
		return number;
	}
	
	/// <summary>
	/// Same scan as GetBillUpgradeNumber but defaulting to 23.
	/// </summary>
	public int GetBillNumber()
	{
		int number = 23;
		for (int i = 0; i < 23; i++) {
			if (billUpgradesLevels[i] < 3 || (billUpgradesLevels[i] == 3 && billUpgradesLevels[i + 1] == 0)) {
				number = i;
				break;
			}
		}
		// Flattens slot and level into one index, three levels per slot: slot 2 at level 1 gives
		// 6.
		return 3 * number + billUpgradesLevels[number] - 1;
	}
	
    /// <summary>
    /// One-based index of the highest bought slot, 0 if none: slots 0 and 4 bought give 5.
    /// </summary>
    public int GetMaxSafeUpgrade()
	{
		int number = 0;
		for (int i = 0; i < safeUpgradesLevels.Length; i++) {
			if (safeUpgradesLevels[i] > 0) {
				number = i + 1;
			}
		}
		return number;
	}
	
    public int GetMaxPassiveUpgrade()
	{
		int number = 0;
		for (int i = 0; i < passiveUpgradesLevels.Length; i++) {
			if (passiveUpgradesLevels[i] > 0) {
				number = i + 1;
			}
		}
		return number;
	}
	
	/// <summary>
	/// Scans for the current bill slot like GetBillNumber, then scales its amount by 1, 2 or 5 for
	/// levels 1, 2 and 3.
	/// </summary>
	public double GetCurrentBillSize()
	{
		int number = 23;
		for (int i = 0; i < 23; i++) {
			if (billUpgradesLevels[i] < 3 || (billUpgradesLevels[i] == 3 && billUpgradesLevels[i + 1] == 0)) {
				number = i;
				break;
			}
		}
		switch (billUpgradesLevels[number]) {
		case 1:
			return billUpgrades[number].amount;
		case 2:
			return billUpgrades[number].amount * 2;
		case 3:
			return billUpgrades[number].amount * 5;
		// Level 0 or above 3 lands here: the amount is cast to long, then multiplied by 5.
		default:
			return (long)billUpgrades[number].amount * 5;
		}
	}

	/// <summary>
	/// Passive and safe return the descriptor amount as is; it is the per-purchase increment that
	/// BuyUpgrade adds.
	/// </summary>
	public double GetUpgradeAmount(int number, UpgradeType type)
	{

		number = Mathf.Clamp(number, 0, 23);

		switch(type)
		{
		case UpgradeType.Passive:
			return passiveUpgrades[number].amount;
		case UpgradeType.Safe:
			return safeUpgrades[number].amount;
		case UpgradeType.Bill:
            // Gives the size the bill will have after the next purchase, one level ahead of
            // GetCurrentBillSize: level 1 returns amount × 2, which GetCurrentBillSize shows after
            // level 2 is bought.
            switch (billUpgradesLevels[number])
            {
                case 0:
                    return billUpgrades[number].amount;
                case 1:
                    return billUpgrades[number].amount * 2;
                case 2:
                    return billUpgrades[number].amount * 5;
                default:
                    return billUpgrades[number].amount * 5;
            }
		}
		return 0;
	}

	/// <summary>
	/// First slot below level 3, or 24 when every slot is at level 3 or above.
	/// </summary>
	public int GetCurrentBillUpgrade() {
		for (int i = 0; i < 24; i++) {
			if (billUpgradesLevels[i] < 3) {
				return i;
			}
		}
		return 24;
	}

	/// <summary>
	/// lastBoughtUpgrade has the form "type_index" set by BuyUpgrade; an empty value returns null,
	/// and an unknown type returns an empty string.
	/// </summary>
	public string GetLastUpgradeName()
	{
		if (lastBoughtUpgrade == string.Empty) {
			return null;
		}
		string[] parts = lastBoughtUpgrade.Split(new char[]{'_'});
		int number = int.Parse(parts[1]);
		string upgradeName = string.Empty;
		switch (parts[0]) {
		case "bill":
			upgradeName = LocalizationManager.GetString(billUpgrades[number].stringID);
			break;
		case "passive":
			upgradeName = LocalizationManager.GetString(passiveUpgrades[number].stringID);
			break;
		case "safe":
			upgradeName = LocalizationManager.GetString(safeUpgrades[number].stringID);
			break;
		}
		return upgradeName;
	}

	/// <summary>
	/// Reverts the level and income or capacity effect of the last purchase, but not the money
	/// spent, then clears the record so it can be undone only once.
	/// </summary>
	public void DismissLastUpgrade()
	{
		if (lastBoughtUpgrade == null || lastBoughtUpgrade == string.Empty) {
			return;
		}
		string[] parts = lastBoughtUpgrade.Split(new char[]{'_'});
		int number = int.Parse(parts[1]);
		switch (parts[0]) {
		case "bill":
			billUpgradesLevels[number] -= 1;
			GameController.instance.UpdateHolder();
			GameController.instance.UpdateBill();
			break;
		case "passive":
			_passiveIncome -= GetUpgradeAmount(number, UpgradeType.Passive);
			passiveUpgradesLevels[number] -= 1;
			break;
		case "safe":
			// Capacity upgrades change the base size; afterwards the stored amount is clamped to
			// the new scaled bucketSize.
			if (safeUpgrades[number].note == "capacity") {
				_bucketSize -= GetUpgradeAmount(number, UpgradeType.Safe);
				if (currentBucket > bucketSize) {
					currentBucket = bucketSize;
				}
			} else {
				_bucketIncome -= GetUpgradeAmount(number, UpgradeType.Safe);
			}
			safeUpgradesLevels[number] -= 1;
			break;
		}
		lastBoughtUpgrade = string.Empty;
	}
	
	/// <summary>
	/// Each call appends its own 24 × 3600-unit entry, and each live entry doubles passiveIncome
	/// and currentBillSize, so two overlapping calls quadruple them.
	/// </summary>
	public void DoubleRevenue()
	{
		double_revenue_end_time_list.Add(Utils.GetCurrentTime() + 24 * 3600);
		Debug.Log("Double " + Utils.ListToString(double_revenue_end_time_list));
	}
	
	/// <summary>
	/// Clears the mmm flag, then either adds the first entry or extends the existing first entry,
	/// so repeated calls lengthen one 20× boost instead of stacking more.
	/// </summary>
	public void TwentyRevenue(int sec)
	{
		mmm = false;
		if (twenty_revenue_end_time_list.Count == 0) {
			twenty_revenue_end_time_list.Add(Utils.GetCurrentTime() + sec);
		} else {
			twenty_revenue_end_time_list[0] += sec;
		}
		Debug.Log("Twenty Revenue " + Utils.ListToString(twenty_revenue_end_time_list));
	}
	
	/// <summary>
	/// Same price rules as BuyUpgrade, but tested against money plus packMoney and without changing
	/// any state.
	/// </summary>
	public bool CheckUpgrade(int number, UpgradeType type, double packMoney)
	{
		number = Mathf.Clamp(number, 0, 23);
		double price = 0;
		bool result = false;
		double moneyPack = money + packMoney;
		switch(type)
		{
		case UpgradeType.Passive:
			price = passiveUpgrades[number].price * Mathf.Pow(priceMultiplier, passiveUpgradesLevels[number]);
			if(price <= moneyPack)
			{
				result = true;
			}
			break;
		case UpgradeType.Safe:
			price = safeUpgrades[number].price * Mathf.Pow(priceMultiplier, safeUpgradesLevels[number]);
			if(price <= moneyPack)
			{
				result = true;
			}
			break;
		case UpgradeType.Bill:
			price = GetUpgradePrice(number, type);
			if(price <= moneyPack)
			{
				result = true;
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// On success it spends the price, raises the slot level, records "type_index" (slot 3 bill
	/// gives "bill_3"), shows the purchase message and plays a sound; otherwise nothing changes and
	/// false is returned.
	/// </summary>
	public bool BuyUpgrade(int number, UpgradeType type)
	{
		number = Mathf.Clamp(number, 0, 23);
		double price = 0;
		bool result = false;
		switch(type)
		{
		case UpgradeType.Passive:
			price = passiveUpgrades[number].price * Mathf.Pow(priceMultiplier, passiveUpgradesLevels[number]);
			if(price <= money)
			{
				// The event is sent before the level rises, so the level is given as current + 1,
				// the level being bought.
				AnalyticsController.Instance.SendMoneyDecEvent("pu", price, number + 1, GetUpgradeLevel(number, type) + 1);
				
				SpendMoney(price);
				_passiveIncome += passiveUpgrades[number].amount;
				passiveUpgradesLevels[number] += 1;
				AnalyticsController.Instance.UpdateCustomDimensions();
				result = true;
			}
			break;
		case UpgradeType.Safe:
			price = safeUpgrades[number].price * Mathf.Pow(priceMultiplier, safeUpgradesLevels[number]);
			if(price <= money)
			{
				AnalyticsController.Instance.SendMoneyDecEvent("su", price, number + 1, GetUpgradeLevel(number, type) + 1);
				
				// When no safe income existed yet, the saving clock restarts from now.
				if(bucketIncome == 0)
				{
					savingStartTime = Utils.GetCurrentTime();
				}
				SpendMoney(price);
				if (safeUpgrades[number].note == "capacity") {
					_bucketSize += GetUpgradeAmount(number, UpgradeType.Safe);
				} else {
					_bucketIncome += GetUpgradeAmount(number, UpgradeType.Safe);
				}
				safeUpgradesLevels[number] += 1;
				AnalyticsController.Instance.UpdateCustomDimensions();
				result = true;
			}
			break;
		case UpgradeType.Bill:
			price = GetUpgradePrice(number, type);
			if(price <= money)
			{
				AnalyticsController.Instance.SendMoneyDecEvent("bu", price, number + 1, GetUpgradeLevel(number, type) + 1);
				SpendMoney(price);
				billUpgradesLevels[number] += 1;
				AnalyticsController.Instance.UpdateCustomDimensions();
				result = true;
			}
			break;
		}
		if(result == true)
		{
			switch(type)
			{
			case UpgradeType.Bill:
				lastBoughtUpgrade = "bill_";
				break;
			case UpgradeType.Passive:
				lastBoughtUpgrade = "passive_";
				break;
			case UpgradeType.Safe:
				lastBoughtUpgrade = "safe_";
				break;
			}
			lastBoughtUpgrade += number.ToString();
			MessageScreen.ShowMessage(MessageScreen.Type.UpgradePurchased);
			AudioController.instance.PlayPurchaseSound();
		}
		return result;
	}

	/// <summary>
	/// Returns true only when every slot of the chosen type has a level above 0; a null array also
	/// gives true.
	/// </summary>
	public bool AllBuyed(UpgradeType upg_type)
	{
		int[] levels = billUpgradesLevels;
		switch(upg_type)
		{
		case UpgradeType.Bill:
			levels = billUpgradesLevels;
			break;
		case UpgradeType.Passive:
			levels = passiveUpgradesLevels;
			break;
		case UpgradeType.Safe:
			levels = safeUpgradesLevels;
			break;
		}
		// The product stays 1 only if no slot is 0.
		int k = 1;
		if(levels!=null)
		{
			foreach(int j in levels)
			{
				k *= (j > 0) ? 1 : 0;
			}
		}

		return (k > 0) ? true : false;
	}
	
	/// <summary>
	/// Endless coroutine that must be started by a MonoBehaviour; every 10 seconds it drops expired
	/// double and ads entries, which lowers the multipliers that read their counts.
	/// </summary>
	public IEnumerator DoubleRevenueListCheck() {
		while (true) {
			yield return new WaitForSeconds(10);
			double_revenue_end_time_list.RemoveAll(t => t < Utils.GetCurrentTime());
			ads_revenue_end_time_list.RemoveAll(t => t < Utils.GetCurrentTime());
			// Clearing the flag lets StartDoubleEarning add a new ads entry.
			if (ads_revenue_end_time_list.Count == 0) {
				doubleEarning = false;
			}


		}
	}

	/// <summary>
	/// Endless coroutine that drops expired twenty-revenue entries every half second.
	/// </summary>
	public IEnumerator TwentyRevenueListCheck() {
		bool red_blinker = false;
		while (true) {
			yield return new WaitForSeconds(0.5f);
			twenty_revenue_end_time_list.RemoveAll(t => t < Utils.GetCurrentTime());
			if (twenty_revenue_end_time_list.Count > 0) {
				long max_t = 0;
				foreach(long t in twenty_revenue_end_time_list)
				{
					if(t > max_t) max_t = t;
				}
				long counter = max_t - Utils.GetCurrentTime();

				if (counter <= 10) {
					red_blinker = !red_blinker;
				} else {
					red_blinker = false;
				}
			}
		}
	}
}
