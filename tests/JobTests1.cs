/*
 * Plays ten game scenarios through a Play object. Text commands such as show, tap, swipe, wait and
 * scroll drive the game, and show returns the screen as text that the asserts search for localized
 * strings. Besides the screen, tests read and sometimes set play.stat, read play.game and
 * TutorialPlayer.instance, and inspect play.shown, a list of recorded lines for ads, URLs and
 * other output. Each Play is disposed by its using block, and several tests end by requiring
 * Host.exceptions to be empty. Money keeps growing by passive income while commands run, so money
 * checks use ranges rather than exact sums.
 */
using System;
using System.IO;
using System.Linq;
using OnePF;
using UnityEngine;
using Xunit;

// Jobs 1 to 10 of the design, played through the game's screen.
public class JobTests1
{
	/// <summary>
	/// Assertions compare against whatever text LocalizationManager returns, so they hold for any
	/// loaded language table.
	/// </summary>
	static string L(string key) { return LocalizationManager.GetString(key); }

	/// <summary>
	/// Counts live objects by their clone names across every Transform in the scene, covering both
	/// kinds of drop at once.
	/// </summary>
	static int MmmDrops()
	{
		return UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == "mmmDrop0(Clone)" || t.name == "mmmDrop1(Clone)");
	}

	[Fact]
	public void TutorialHintsInOrderLockOtherTapsAndItRunsOnce()
	{
		using (var play = new Play(playTutorial: false))
		{
			Assert.Contains("Message: " + L("tutor_bill"), play.Do("show"));
			play.Do("tap caseButton");
			var screen = play.Do("show");
			// While the tutorial waits for a bill, tapping caseButton shows the locked message
			// instead of opening a menu.
			Assert.Contains("Message: " + L("locked") + "80Р", screen);
			Assert.DoesNotContain("Menu:", screen);
			// Swipes until the tutorial stops waiting for the bill. The bound of 100 ends the loop
			// if it never does, and the next assert then fails.
			for (int i = 0; i < 100 && TutorialPlayer.instance.waitforbill; i++)
				play.Do("swipe");
			Assert.Contains("Message: " + L("tutor_combo"), play.Do("show"));
			for (int i = 0; i < 10 && TutorialPlayer.instance.waitforcombo; i++)
				play.Do("swipe");
			Assert.Contains("Message: " + L("tutor_case"), play.Do("show"));
			// Money is recorded before three swipes and a safeButton tap. At this tutorial step
			// neither may earn anything or open a menu.
			double money = play.stat.money;
			play.Do("swipe 3");
			play.Do("tap safeButton");
			play.Do("wait 1");
			Assert.DoesNotContain("Menu:", play.Do("show"));
			Assert.Equal(money, play.stat.money);
			play.Do("tap caseButton");
			play.Do("wait 1");
			Assert.Contains("Message: " + L("tutor_buy"), play.Do("show"));
			play.Do("tap toiletButton");
			play.Do("tap pu_1");
			screen = play.Do("show");
			Assert.Contains("Menu: " + L("head_passive"), screen);
			// An unaffordable row here opens the passive menu without the MoreMoneyWindow offer
			// that the same tap brings outside the tutorial.
			Assert.DoesNotContain("MoreMoneyWindow", screen);
			play.Do("tap pu_0");
			// The screen after buying pu_0 is kept and checked at the very end for the close hint.
			var closeStep = play.Do("show");
			play.Do("tap closeButton");
			play.Do("wait 1");
			Assert.Contains("Message: " + L("tutor_end"), play.Do("show"));
			Assert.Equal(1, play.stat.tutor_played);

			// Starting again must not replay the tutorial, and it must keep the level bought
			// during it.
			play.Start();
			play.Do("wait 1");
			Assert.False(TutorialPlayer.instance.playing);
			Assert.Equal(1, play.stat.tutor_played);
			Assert.Equal(1, play.stat.passiveUpgradesLevels[0]);
			Assert.DoesNotContain(L("tutor_bill"), play.Do("show"));
			Assert.Empty(Host.exceptions);
			Assert.Contains("Message: " + L("tutor_close"), closeStep);
		}
	}

	[Fact]
	public void SwipesAddTheBillAndQuickSwipesBuildCombos()
	{
		using (var play = new Play())
		{
			play.Do("wait 1");
			double money = play.stat.money;
			play.Do("swipe");
			// A single bill pays 1. The extra half allows for income earned while the swipe runs.
			Assert.InRange(play.stat.money - money, 1, 1.5);
			play.Do("wait 1");
			money = play.stat.money;
			play.Do("swipe 5");
			// Five quick swipes bring 6, so exactly one of them was paid at x2 (for example
			// 1+1+1+1+2).
			Assert.InRange(play.stat.money - money, 6, 6.5);
			Assert.Contains("Multiplier: x2", play.Do("show"));
			play.Do("swipe 20");
			Assert.Equal(3, play.game.multiplier);
			play.Do("swipe 20");
			Assert.Equal(5, play.game.multiplier);
			play.Do("wait 1");
			// One idle second drops the combo from x5 back to x1.
			Assert.Equal(1, play.game.multiplier);
		}
	}

	[Fact]
	public void MmmPaysTwentyTimesDropsMoneyAndEndsAfterAMinute()
	{
		using (var play = new Play())
		{
			play.stat.mmm = true;
			play.Do("wait 1");
			double money = play.stat.money;
			play.Do("swipe");
			Assert.Equal(20, play.game.multiplier);
			Assert.InRange(play.stat.money - money, 20, 30);
			// Exactly one drop is spawned per swipe, and it is gone 3 seconds later.
			Assert.Equal(1, MmmDrops());
			play.Do("wait 3");
			Assert.Equal(0, MmmDrops());
			money = play.stat.money;
			play.Do("swipe");
			Assert.InRange(play.stat.money - money, 20, 30);
			play.Do("wait 55");
			// Counting from when mmm is set, 1+3+55 = 59 seconds have passed and x20 still holds;
			// 5 seconds more and it is back to x1, so mmm ends between 59 and 64 seconds.
			Assert.Equal(20, play.game.multiplier);
			play.Do("wait 5");
			Assert.Equal(1, play.game.multiplier);

			// Seeding makes the gold-bill draw repeat run to run; 3000 swipes bounds the search.
			UnityEngine.Random.InitState(1);
			for (int i = 0; i < 3000 && play.stat.gold_bill_num == 0; i++)
				play.Do("swipe");
			Assert.Equal(1, play.stat.gold_bill_num);
			Assert.Equal(20, play.game.multiplier);
			Assert.Equal(1, MmmDrops());
			// The x20 run started by a gold bill is over within 8 seconds.
			play.Do("wait 8");
			Assert.Equal(1, play.game.multiplier);
			Assert.Empty(Host.exceptions);
		}
	}

	[Fact]
	public void BusinessesEarnPassiveIncome()
	{
		using (var play = new Play())
		{
			Assert.Contains("Income: &1 / " + L("sec"), play.Do("show"));
			double money = play.stat.money;
			play.Do("wait 10");
			// At &1 per second, 10 seconds give about 10, so the range is 9 to 10.5.
			Assert.InRange(play.stat.money - money, 9, 10.5);
			play.stat.money = 400;
			play.Do("tap caseButton");
			play.Do("wait 1");
			play.Do("tap pu_1");
			play.Do("tap closeButton");
			play.Do("wait 1");
			Assert.Contains("Income: &3 / ", play.Do("show"));
			money = play.stat.money;
			play.Do("wait 10");
			// After pu_1 the income is &3 per second, so 10 seconds give about 30, checked within
			// 27 to 31.5.
			Assert.InRange(play.stat.money - money, 27, 31.5);
		}
	}

	[Fact]
	public void UpgradeMenusBuyScrollLockAndOfferMoreMoney()
	{
		using (var play = new Play())
		{
			play.Do("tap safeButton");
			play.Do("wait 1");
			Assert.Contains("Menu: " + L("head_safe"), play.Do("show"));
			play.Do("tap abacusButton");
			play.Do("wait 1");
			Assert.Contains("Menu: " + L("head_bill"), play.Do("show"));
			play.Do("tap caseButton");
			play.Do("wait 1");
			Assert.Contains("pu_0:  " + L("pu_sigarety") + "  level 1  price 112", play.Do("show"));

			play.Do("tap pu_1");
			// With too little money, tapping pu_1 opens the MoreMoneyWindow; pu_5 brings a
			// different offer price.
			Assert.Contains("Window MoreMoneyWindow: " + L("do_lotsofmoney"), play.Do("show"));
			Assert.Contains("| 29RUB", play.Do("show"));
			play.Do("tap CloseTopmost");
			play.Do("tap pu_5");
			Assert.Contains("| 149RUB", play.Do("show"));
			play.stat.money = 1000;
			play.Do("tap pu_0");
			// With money raised to 1000, the pu_0 tap buys even though the offer window is still
			// open.
			Assert.Equal(1, play.stat.passiveUpgradesLevels[0]);
			play.Do("tap CloseTopmost");
			Assert.DoesNotContain("MoreMoneyWindow", play.Do("show"));

			play.Do("tap pu_0");
			Assert.Contains("pu_0:  " + L("pu_sigarety") + "  level 2  price 157", play.Do("show"));
			// Only one purchase at 112 was taken: 1000 - 112 = 888, plus under one unit of income.
			Assert.InRange(play.stat.money, 888, 889);
			play.Do("swipe");
			Assert.DoesNotContain("MoreMoneyWindow", play.Do("show"));
			// A swipe while the menu is open earns nothing and opens no window.
			Assert.InRange(play.stat.money, 888, 889);

			play.Do("scroll 5");
			var screen = play.Do("show");
			Assert.DoesNotContain("pu_0:", screen);
			Assert.Contains("price 1.62M  (locked)", screen);
			play.Do("tap pu_7");
			Assert.DoesNotContain("MoreMoneyWindow", play.Do("show"));
			// Tapping a locked row buys nothing and offers no money window.
			Assert.Equal(0, play.stat.passiveUpgradesLevels[7]);

			play.Do("tap closeButton");
			play.Do("wait 1");
			Assert.DoesNotContain("Menu:", play.Do("show"));
			// A row of a closed menu can still be tapped and must give an answer rather than null.
			Assert.NotNull(play.Do("tap pu_5"));
			Assert.Empty(Host.exceptions);
		}
	}

	[Fact]
	public void SafeFillsPerHourIsGrabbedAndIncreased()
	{
		using (var play = new Play())
		{
			play.stat.money = 1000;
			play.Do("tap safeButton");
			play.Do("wait 1");
			play.Do("tap su_0");
			play.Do("tap closeButton");
			play.Do("wait 180");
			play.Do("tap safeScreenButton");
			play.Do("wait 1");
			// After su_0 the safe fills at &200 per hour, so 180 seconds give 200 * 180 / 3600 =
			// 10 of its 50.
			Assert.Contains("Safe: &10 / &50, &200 / " + L("hour") + ", bar 4/17", play.Do("show"));
			double money = play.stat.money;
			play.Do("tap grabMoneyButton");
			Assert.InRange(play.stat.money - money, 10, 11);
			play.Do("wait 1");
			Assert.DoesNotContain("Safe:", play.Do("show"));

			play.Do("tap safeScreenButton");
			play.Do("wait 1");
			// Grabbing empties the safe, so it reopens at &0.
			Assert.Contains("Safe: &0 / &50", play.Do("show"));
			play.Do("tap increaseSafeButton");
			play.Do("wait 1");
			var screen = play.Do("show");
			Assert.DoesNotContain("Safe:", screen);
			// increaseSafeButton closes the safe screen and opens the safe menu.
			Assert.Contains("Menu: " + L("head_safe"), screen);
			// with the bank cell the bonus scales the whole safe once
			play.stat.cell = 1;
			play.Do("tap su_1");
			// su_1 adds 1500 to the base 50, then the cell bonus applies: (50 + 1500) * 1.3 =
			// 2015, checked to three decimals.
			Assert.Equal((50 + 1500) * 1.3, play.stat.bucketSize, 3);
			Assert.Empty(Host.exceptions);
		}
	}

	[Fact]
	public void ShopShowsStorePricesPurchasesStayUnpaidAndItsRowsWork()
	{
		using (var play = new Play())
		{
			play.Do("tap toiletButton");
			play.Do("wait 1");
			var screen = play.Do("show");
			Assert.Contains("price 299RUB", screen);
			Assert.Contains("price 99RUB", screen);
			double money = play.stat.money;
			play.Do("tap doubleMoney");
			Assert.Contains("Log: #PURCHASE FAILED", play.Do("show"));
			// A failed purchase changes money only by the income earned meanwhile.
			Assert.InRange(play.stat.money, money, money + 0.5);

			// A store success is raised by hand. After 8 seconds exactly one receipt for MMM at
			// 299 is queued, yet mmm is not granted.
			OpenIABEventManager.purchaseSucceededEvent(new Purchase { Sku = LorsatoOpenIABManager.MMM, ItemType = "inapp", OriginalJson = "{}", Signature = "sig" });
			play.Do("wait 8");
			var receipt = Assert.Single(play.stat.receiptsForVerify);
			Assert.Equal(LorsatoOpenIABManager.MMM, receipt.sku);
			Assert.Equal(299, receipt.price);
			Assert.False(play.stat.mmm);
			play.stat.tutor_played = 0;
			// The twenty_Revenue tap is made with tutor_played at 0 and grants a paid (not free)
			// mmm; tutor_played is set back to 1 afterwards.
			play.Do("tap twenty_Revenue");
			Assert.True(play.stat.mmm);
			Assert.False(play.stat.free_mmm);
			play.stat.tutor_played = 1;
			var log = File.ReadAllText(Path.Combine(play.data, "Player.log"));
			// Split yields one more piece than there are matches, so more than 2 pieces means at
			// least two failed verifications.
			Assert.True(log.Split("playfab verify: Receipt is not valid").Length > 2);

			play.Do("scroll 6");
			play.Do("tap soundSwitch");
			// The label names the next action: it reads do_soundon while the music is muted.
			Assert.Contains("soundSwitch:  " + L("do_soundon"), play.Do("show"));
			Assert.True(AudioController.instance.BgMusicSource.mute);
			play.Do("tap soundSwitch");
			Assert.Contains("soundSwitch:  " + L("do_soundoff"), play.Do("show"));
			Assert.False(AudioController.instance.BgMusicSource.mute);

			play.Do("scroll 4");
			// Clearing first makes indexes 0 and 1 the output of the two taps that follow.
			play.shown.Clear();
			play.Do("tap achievements");
			play.Do("tap liderboards");
			Assert.StartsWith("Achievements: ", play.shown[0]);
			Assert.StartsWith("Leaderboards: ", play.shown[1]);

			play.Do("tap startOver");
			// The first startOver tap only asks for confirmation, and progress stays as it was.
			Assert.Contains("Message: " + L("reset_tap"), play.Do("show"));
			Assert.Equal(1, play.stat.tutor_played);
			play.Do("tap startOver");
			play.Do("wait 1");
			screen = play.Do("show");
			Assert.Contains("Message: " + L("tutor_bill"), screen);
			Assert.DoesNotContain("Menu:", screen);
			Assert.True(TutorialPlayer.instance.playing);
			// The second tap resets money and levels and restarts the tutorial from its first
			// hint.
			Assert.Equal(0, play.stat.money);
			Assert.Equal(0, play.stat.passiveUpgradesLevels[0]);
			Assert.Empty(Host.exceptions);
		}
	}

	[Fact]
	public void VideoOfferComesAfterTenMinutesLeftAloneAndDoublesEarning()
	{
		using (var play = new Play())
		{
			play.Do("wait 590");
			Assert.DoesNotContain("ShowVideoWindow", play.Do("show"));
			for (int i = 0; i < 4; i++)
			{
				play.Do("swipe");
				play.Do("wait 4");
			}
			// By now about 606 seconds have passed, over ten minutes, yet no offer appears 4
			// seconds after a swipe.
			Assert.DoesNotContain("ShowVideoWindow", play.Do("show"));
			play.Do("wait 8");
			// Eight more quiet seconds, about 614 in all, bring the video offer.
			Assert.Contains("Window ShowVideoWindow: ", play.Do("show"));
			play.Do("tap Click");
			Assert.Contains("Ad: Rewarded ad shown", play.shown);
			Assert.True(play.stat.doubleEarning);
			var screen = play.Do("show");
			Assert.DoesNotContain("ShowVideoWindow", screen);
			// Double earning raises the base income from &1 to &2 per second.
			Assert.Contains("Income: &2 / ", screen);
		}
	}

	[Fact]
	public void MenusShowTheBannerAndAnInterstitialOncePerMinute()
	{
		using (var play = new Play())
		{
			play.Do("tap caseButton");
			Assert.Equal("Ad: banner BANNER_AD_UNIT_ID shown at Bottom", play.shown.Last());
			play.Do("wait 1");
			play.Do("tap closeButton");
			Assert.Equal("Ad: banner BANNER_AD_UNIT_ID hidden", play.shown.Last());
			// Opening a menu within the first minute shows only the banner and no interstitial.
			Assert.Equal(0, play.stat.adsShown);
			play.Do("wait 60");
			play.Do("tap caseButton");
			Assert.Contains("Ad: interstitial INTERSTITIAL_AD_UNIT_ID shown", play.shown);
			Assert.Equal(1, play.stat.adsShown);
			play.Do("wait 1");
			play.Do("tap closeButton");
			play.Do("wait 1");
			play.Do("tap safeButton");
			Assert.Equal(1, play.stat.adsShown);
			// After 60 seconds the next menu shows one interstitial; another menu two seconds
			// later shows none.
			Assert.Single(play.shown, line => line.StartsWith("Ad: interstitial"));
		}
	}

	[Fact]
	public void RateUsShowsAfterMmmAtMostEveryFiveMinutes()
	{
		using (var play = new Play())
		{
			play.stat.mmm = true;
			play.Do("swipe");
			play.Do("wait 63");
			// Right after mmm ends, no rate-us window appears while the last one counts as recent.
			Assert.DoesNotContain("Rate us", play.Do("show"));

			play.stat.lastShowRateUsWindow = DateTime.Now.AddMinutes(-6);
			play.stat.mmm = true;
			play.Do("swipe");
			play.Do("wait 63");
			// With the last rate-us six minutes back, the window appears once mmm's minute is
			// over.
			Assert.Contains("Rate us: ", play.Do("show"));
			play.Do("tap rateButton");
			Assert.Equal("Open URL: market://details?id=com.lorsato.bablomet", play.shown.Last());
			// Tapping rate opens the store page, clears needShowRateApp and closes the window.
			Assert.False(play.stat.needShowRateApp);
			play.Do("wait 1");
			Assert.DoesNotContain("Rate us", play.Do("show"));
		}
	}
}
