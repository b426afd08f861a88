/*
 * Checks game rules at unit level: number formatting and wrapping, prices, bills, city level,
 * rewards, undo and affordability in GlobalStat, rotated PersistentData saves, UpgradeDescriptor
 * levels, SafeBar segments, row-name parsing, VK friend filtering, purchase verification, window
 * stacking and tutorial locks. Most tests start a Play to get GlobalStat and scene objects. The
 * rest build their objects directly, and SafeBarSegments clears the host itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using L = LorsatoOpenIABManager;
using UT = GlobalStat.UpgradeType;

public class RuleTests
{
	[Fact]
	public void UtilsNumbersAndWrapping()
	{
		// Values keep three significant digits with a suffix, and rounding can move a value to the
		// next suffix: 999.5 becomes "1K" and 1234 becomes "1.23K". Past B the suffixes combine
		// with it: 1e12 is "KB", 1e18 is "BB" and 1e21 is "KBB".
		var numbers = new Dictionary<double, string> {
			[0] = "0", [12.5] = "13", [999.4] = "999", [999.5] = "1K", [1234] = "1.23K", [12345] = "12.3K", [1e5] = "100K",
			[999499] = "999K", [999500] = "1M", [1e9] = "1B", [1e12] = "1KB", [1e15] = "1MB", [3.55e18] = "3.55BB",
			[1e21] = "1KBB", [-1500] = "-1.5K" };
		foreach (var n in numbers)
			Assert.Equal(n.Value, Utils.GetNumberRepresentation(n.Key));
		// Lines wrap at spaces within the width: "cc dddd" is 7 characters, so it breaks at width
		// 6. A longer word such as "abcdefgh" stays whole, and existing newlines are kept.
		Assert.Equal("aaa bb\ncc\ndddd", Utils.FormatString("aaa bb cc dddd", 6));
		Assert.Equal("abcdefgh\nx y", Utils.FormatString("abcdefgh x y", 4));
		Assert.Equal("a\nb c", Utils.FormatString("a\nb c", 10));
	}

	static void Bills(GlobalStat s, params int[] levels)
	{
		// All 24 levels are zeroed first, so only the given leading levels are set.
		s.billUpgradesLevels = new int[24];
		levels.CopyTo(s.billUpgradesLevels, 0);
	}

	[Fact]
	public void GlobalStatPricesBillsAndCity()
	{
		using (var play = new Play(playTutorial: false))
		{
			var s = play.stat;
			s.passiveUpgradesLevels[0] = 3;
			// Passive and safe prices grow by 1.4 per level: 80 at level 3 costs 80·1.4³ ≈ 219.52.
			Assert.Equal(80 * 1.4 * 1.4 * 1.4, s.GetUpgradePrice(0, UT.Passive), 3);
			s.safeUpgradesLevels[2] = 2;
			Assert.Equal(1200 * 1.4 * 1.4, s.GetUpgradePrice(2, UT.Safe), 3);
			var price = GlobalStat.billUpgrades[1].price;
			// The bill price doubles per level up to level 2, and level 3 keeps the 4x price.
			foreach (var (level, times) in new[] { (0, 1), (1, 2), (2, 4), (3, 4) })
			{
				s.billUpgradesLevels[1] = level;
				Assert.Equal(price * times, s.GetUpgradePrice(1, UT.Bill));
			}
			// Each tuple is levels, bill size, bill number and city level. The bill number is the
			// sum of levels minus one: 3+3+2 gives 7, and all 24 at 3 give 71.
			var layouts = new[] {
				(new[] { 1 }, 1.0, 0, 1), (new[] { 2 }, 2.0, 1, 1), (new[] { 3 }, 5.0, 2, 1), (new[] { 3, 1 }, 10.0, 3, 2),
				(new[] { 3, 3, 2 }, 200.0, 7, 3), (new[] { 3, 3, 3, 3, 3, 1 }, 1e5, 15, 4), (new[] { 3, 3, 3, 3, 3, 3, 1 }, 1e6, 18, 5) };
			foreach (var (levels, size, number, city) in layouts)
			{
				Bills(s, levels);
				Assert.Equal(size, s.GetCurrentBillSize());
				Assert.Equal(number, s.GetBillNumber());
				Assert.Equal(city, s.currentCityLevel);
			}
			s.billUpgradesLevels = Enumerable.Repeat(3, 24).ToArray();
			Assert.Equal(71, s.GetBillNumber());
			s.billUpgradesLevels[23] = 0;
			// With every business at its top level, setting the last one to 0 still gives city
			// level 10.
			Assert.Equal(10, s.currentCityLevel);
			s.billUpgradesLevels[23] = 1;
			// every business bought: the city stays at its top level
			Assert.Equal(10, s.currentCityLevel);
		}
	}

	[Fact]
	public void GlobalStatRewardsPurchasesAndUndo()
	{
		using (var play = new Play())
		{
			var s = play.stat;
			// These rewards relate to each other: the join reward is twice the login reward, and
			// the friend reward is a fifth of it.
			Assert.Equal(2160, s.GetJoinReward());
			Assert.Equal(216, s.GetFriendReward());
			Assert.Equal(1080, s.GetLoginReward());
			Assert.Equal(new double[] { 30800, 154000, 616000, 30800 }, new[] { 0, 1, 2, 3 }.Select(s.GetBequestReward));

			// Two undos bring the tutorial's pu_0 back to level 0 and passive income to 0.
			s.DismissLastUpgrade();
			s.DismissLastUpgrade();
			Assert.Equal(0, s.passiveUpgradesLevels[0]);
			Assert.Equal(0, s.just_passiveIncome);
			s.money = 1e6;
			s.BuyUpgrade(1, UT.Safe);
			// Undoing safe upgrade 1 restores the bucket size to 50 and lowers the overfilled
			// current bucket to that size.
			s.currentBucket = 1000;
			s.DismissLastUpgrade();
			Assert.Equal(0, s.safeUpgradesLevels[1]);
			Assert.Equal(50, s.bucketSize);
			Assert.Equal(50, s.currentBucket);
			s.BuyUpgrade(0, UT.Safe);
			s.DismissLastUpgrade();
			Assert.Equal(0, s.bucketIncome);
			s.BuyUpgrade(0, UT.Bill);
			s.DismissLastUpgrade();
			Assert.Equal(1, s.billUpgradesLevels[0]);

			// CheckUpgrade adds the given amount to money: 50 + 350 reaches the price of 400,
			// while 50 + 349 falls short. Bill level 3 is likewise checked against 4 times its
			// base price.
			s.money = 50;
			Assert.True(s.CheckUpgrade(1, UT.Passive, 350));
			Assert.False(s.CheckUpgrade(1, UT.Passive, 349));
			Assert.True(s.CheckUpgrade(0, UT.Safe, 350));
			Assert.False(s.CheckUpgrade(0, UT.Safe, 349));
			s.billUpgradesLevels[1] = 3;
			var price = 4 * GlobalStat.billUpgrades[1].price;
			Assert.True(s.CheckUpgrade(1, UT.Bill, price - 50));
			Assert.False(s.CheckUpgrade(1, UT.Bill, price - 51));

			s.mmm = true;
			// A second TwentyRevenue extends the existing end time (5 + 60 = 65 seconds) instead
			// of adding an entry, and clears mmm.
			s.TwentyRevenue(5);
			Assert.Equal(new[] { Utils.GetCurrentTime() + 5 }, s.twenty_revenue_end_time_list);
			s.TwentyRevenue(60);
			Assert.Equal(new[] { Utils.GetCurrentTime() + 65 }, s.twenty_revenue_end_time_list);
			Assert.False(s.mmm);

			Assert.False(s.AllBuyed(UT.Passive));
			s.passiveUpgradesLevels = Enumerable.Repeat(1, 24).ToArray();
			Assert.True(s.AllBuyed(UT.Passive));
			s.safeUpgradesLevels = Enumerable.Repeat(2, 24).ToArray();
			s.safeUpgradesLevels[23] = 0;
			Assert.False(s.AllBuyed(UT.Safe));
			// every bill upgrade at its top level 3; the product of levels 3^24 overflows int
			s.billUpgradesLevels = Enumerable.Repeat(3, 24).ToArray();
			Assert.True(s.AllBuyed(UT.Bill));
		}
	}

	[Fact]
	public void PersistentDataRotatesAndFallsBack()
	{
		using (var play = new Play(playTutorial: false))
		{
			// A key that was never saved loads as null through both overloads.
			Assert.Null(PersistentData.Load<string>("t"));
			Assert.Null(PersistentData.Load<string>("t", true));
			for (int i = 1; i <= 10; i++)
				PersistentData.Save("v" + i, "t");
			Func<int, string> file = n => Path.Combine(play.data, "t_" + n + ".dat");
			// Ten saves leave t_1 deleted and t_2 on disk.
			Assert.False(File.Exists(file(1)));
			Assert.True(File.Exists(file(2)));
			Assert.Equal("v10", PersistentData.Load<string>("t"));
			// With t_4…t_10 damaged, Load falls back to v3. With t_3 also gone it returns null,
			// even though t_2 still exists.
			for (int i = 10; i >= 4; i--)
				File.WriteAllText(file(i), "damaged");
			Assert.Equal("v3", PersistentData.Load<string>("t"));
			File.Delete(file(3));
			Assert.Null(PersistentData.Load<string>("t"));
		}
	}

	[Fact]
	public void UpgradeDescriptorLevels()
	{
		// The first price and amount levels become price and amount.
		var d = new UpgradeDescriptor("x", 5, 7).AddPriceLevel(10).AddPriceLevel(20).AddAmountLevel(1).AddAmountLevel(2).AddAmountLevel(3);
		Assert.Equal(10, d.price);
		Assert.Equal(new double[] { 10, 20 }, d.priceLevels);
		Assert.Equal(1, d.amount);
		Assert.Equal(new double[] { 1, 2, 3 }, d.amountLevels);
	}

	[Fact]
	public void SafeBarSegments()
	{
		var bar = new GameObject("bar").AddComponent<SafeBar>();
		bar.fillerSample = new GameObject("filler");
		bar.fillerSample.AddComponent<SpriteRenderer>();
		Func<float[]> alphas = () => bar.transform.Cast<Transform>().Select(t => t.GetComponent<SpriteRenderer>().color.a).ToArray();
		// A full bar has 17 segments: ratio 0.5 fills 8.5, giving 9 segments with the last at
		// alpha 0.5; ratio 0.2 fills 3.4, giving 4 with the last at 0.4.
		bar.SetRatio(0);
		Assert.Empty(alphas());
		bar.SetRatio(0.5f);
		Assert.Equal(9, alphas().Length);
		Assert.Equal(1f, alphas()[7]);
		Assert.Equal(0.5f, alphas()[8], 3);
		bar.SetRatio(0.2f);
		// Host.Frame runs between shrinking and counting, so removed segments are gone before the
		// count.
		Host.Frame();
		Assert.Equal(4, alphas().Length);
		Assert.Equal(0.4f, alphas()[3], 3);
		bar.SetRatio(0.99f);
		bar.SetRatio(1);
		Assert.Equal(Enumerable.Repeat(1f, 17), alphas());
		bar.SetRatio(0);
		Host.Frame();
		Assert.Empty(alphas());
		Host.Clear();
	}

	[Fact]
	public void PurchaseEntryRowNames()
	{
		using (var play = new Play(playTutorial: false))
		{
			// The row's name is read as prefix_index: without an underscore the index lookup
			// throws, a non-number index fails to parse, and an unknown prefix shows level 0.
			var row = play.game.generalMenu.entriesList[0].Find("pu_0").GetComponent<PurchaseEntry>();
			row.gameObject.name = "pu";
			Assert.Throws<IndexOutOfRangeException>(() => row.UpdateEntry());
			row.gameObject.name = "pu_x";
			Assert.Throws<FormatException>(() => row.UpdateEntry());
			row.gameObject.name = "xx_3";
			row.UpdateEntry();
			Assert.Equal("0", row.level.text);
		}
	}

	[Fact]
	public void VkInviteListLeavesOutAppUsersAndInvited()
	{
		using (var play = new Play(playTutorial: false))
		{
			bool logged = false;
			// After login, friends already using the app and ids already invited are left out, so
			// adding one invited id leaves two friends.
			SuspiciousVKWrapper.instance.LogIn(ok => logged = ok);
			play.Do("wait 0.1");
			Assert.True(logged);
			play.stat.invitedVkIDs.Add("418300112");
			List<FriendInfo> friends = null;
			SuspiciousVKWrapper.instance.GetFriendList(f => friends = f);
			play.Do("wait 0.1");
			Assert.Equal(new[] { "418302863", "418305736" }, friends.Select(f => f.id));
			Assert.Equal("Varvara Pelmenova", friends[0].name);
		}
	}

	[Fact]
	public void UnverifiedPurchasesAreNotCredited()
	{
		using (var play = new Play(playTutorial: false))
		{
			var s = play.stat;
			s.money = 1000;
			try
			{
				foreach (var platform in new[] { RuntimePlatform.Android, RuntimePlatform.WP8Player })
				{
					Application.platform = platform;
					foreach (var sku in new[] { L.DOUBLE_MONEY, L.DOUBLE_REVENUE, L.LOTS_OF_MONEY, L.MMM, L.CUT_A_MELON, L.LOTTERY, L.MALL, L.CELL, L.PRESS })
						L.PurchaseVerifiedWithPlayfab("{\"productId\":\"" + sku + "\"}", Convert.ToBase64String(new byte[256]), sku);
				}
			}
			finally
			{
				Application.platform = RuntimePlatform.Android;
			}
			Assert.Equal(1000, s.money);
			Assert.Equal(0, s.mall + s.cell + s.press);
			Assert.False(s.mmm);
			Assert.Empty(s.double_revenue_end_time_list);
		}
	}

	[Fact]
	public void WindowShownTwiceClosesOnce()
	{
		using (var play = new Play())
		{
			var manager = WindowManager.instance;
			var window = manager.GetWindow<MoreMoneyWindow>();
			// Showing the same window twice and closing it once leaves no window open and input
			// enabled again.
			manager.ShowWindow(window);
			manager.ShowWindow(window);
			manager.CloseTopmost();
			Assert.False(WindowManager.AnyWindowShowed());
			Assert.False(InputManager.disable);
		}
	}

	[Fact]
	public void TutorialLocks()
	{
		using (var play = new Play(playTutorial: false))
		{
			// With too little money, the case button stays locked and shows the locked text
			// followed by 50Р, and the menu does not change.
			play.stat.money = 30.5;
			play.Do("wait 0.1");
			Assert.Null(play.Do("tap caseButton"));
			Assert.Contains(LocalizationManager.GetString("locked") + "50Р", play.Do("show"));
			Assert.Equal(GameController.ActiveMenu.PlayWindow, play.game.activeMenu);

			play.stat.money = 1e4;
			while (TutorialPlayer.instance.waitforbill || TutorialPlayer.instance.waitforcombo)
				play.Do("swipe");
			play.Do("wait 1");
			// Once the tutorial stops waiting, neither the three swipes nor the safe and toilet
			// taps change money or the menu.
			var money = play.stat.money;
			play.Do("swipe 3");
			Assert.Null(play.Do("tap safeButton"));
			Assert.Null(play.Do("tap toiletButton"));
			Assert.Equal(money, play.stat.money);
			Assert.Equal(GameController.ActiveMenu.PlayWindow, play.game.activeMenu);

			play.Do("tap caseButton");
			play.Do("wait 1");
			var list = play.game.generalMenu.currentEntries;
			// In the case menu, taps other than pu_0 return null but do nothing, and the list
			// stays scrolled to 0 until pu_0 is bought.
			Assert.Null(play.Do("tap pu_1"));
			Assert.Null(play.Do("tap caseButton"));
			play.Do("scroll 3");
			Assert.Equal(0, play.stat.passiveUpgradesLevels[1]);
			Assert.Equal(GameController.ActiveMenu.PassiveUpgrades, play.game.activeMenu);
			Assert.Equal(0f, list.localPosition.y);
			play.Do("tap pu_0");
			play.Do("scroll 3");
			Assert.NotEqual(0f, list.localPosition.y);
		}
	}
}
