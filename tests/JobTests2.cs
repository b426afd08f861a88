/*
 * Drives a started game end to end through Play's text commands (tap, wait, swipe, scroll, show,
 * pause, resume, quit). It checks GlobalStat fields, the lines the game shows and the Player.log
 * in the test's data folder. Restart checks call quit and then Play.Start on the same folder, so
 * saves, achievements and notifications are seen across a relaunch. Log, Delays and Shop are the
 * shared readers. The last tests work directly on GameData, the UUnit runner and XML
 * serialization.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using PlayFab.UUnit;
using UnityEngine;
using Xunit;

public class JobTests2
{
	/// <summary>
	/// Reads the whole log on each call, so a substring can match text written by any earlier step
	/// of the same Play.
	/// </summary>
	static string Log(Play play) { return File.ReadAllText(Path.Combine(play.data, "Player.log")); }

	static string[] Delays(Play play)
	{
		// Takes the third space-separated word of each notification line and trims trailing
		// colons: "Notification in 00:15:00: text" splits into "Notification", "in", "00:15:00:",
		// … and yields "00:15:00".
		return play.shown.Where(s => s.StartsWith("Notification in ")).Select(s => s.Split(' ')[2].TrimEnd(':')).ToArray();
	}

	/// <summary>
	/// Opens the toilet menu and taps one row, which must return null. After a one-second wait it
	/// returns the "show" output, so messages and windows opened by the row can be matched.
	/// </summary>
	static string Shop(Play play, string row)
	{
		play.Do("tap toiletButton");
		play.Do("wait 1");
		Assert.Null(play.Do("tap " + row));
		play.Do("wait 1");
		return play.Do("show");
	}

	[Fact]
	public void VkLoginJoinInviteLimitRefillWallPostProfileLogout()
	{
		using (var play = new Play())
		{
			var vk = LorsatoVkController.instance;
			// The first login pays 1080, the value GetLoginReward returns, and the message is the
			// localized template filled with it.
			Assert.Contains("Message: " + string.Format(LocalizationManager.GetString("vk_login_reward_template"), 1080), Shop(play, "loginVK"));
			Assert.True(vk.IsLoggedIn());
			Assert.Equal(1080, play.stat.money_inc_login_vk);

			// After two joins the counter holds 2160, a single GetJoinReward, so the second join
			// credits nothing.
			Shop(play, "joinGroupVK");
			Shop(play, "joinGroupVK");
			play.Do("tap closeButton");
			play.Do("wait 1");
			Assert.Equal(2160, play.stat.money_inc_join_group);

			Assert.Contains("Window InviteFriendsWindow: Milena Zaborskaya | Varvara Pelmenova | Yaroslava Gribanova  [", Shop(play, "inviteFriendVK"));
			// The cells' photos are captured before inviting, so the check after the list reopens
			// can see which sprites were released.
			var photos = UnityEngine.Object.FindObjectsOfType<FriendView>().Select(f => f.icon.sprite).ToArray();
			Assert.Null(play.Do("tap Invite 1"));
			play.Do("wait 1");
			// Inviting the first listed friend records its id, uses one of 5 invites and credits
			// 216, one GetFriendReward; the reopened window then lists one friend fewer.
			Assert.Equal(new[] { "418300112" }, play.stat.invitedVkIDs);
			Assert.Equal(4, play.stat.friendInviteAvailable);
			Assert.Equal(216, play.stat.money_inc_invite_friends);
			Assert.Contains("GameAnalytics: design vk:friends_invited = 1", Log(play));
			Assert.Contains("Window InviteFriendsWindow: Varvara Pelmenova | Yaroslava Gribanova  [", Shop(play, "inviteFriendVK"));
			// the two reused cells let their old photos go
			Assert.Equal(2, photos.Count(p => p == null));
			play.Do("tap CloseTopmost");

			// With no invites left, the row shows the limit message and opens no window.
			play.stat.friendInviteAvailable = 0;
			var shown = Shop(play, "inviteFriendVK");
			Assert.Contains("Message: " + LocalizationManager.GetString("vk_invite_limit_reached"), shown);
			Assert.DoesNotContain("InviteFriendsWindow", shown);
			// Ten hours since the last invite gives back 2 invites by the next check.
			play.stat.lastFriendInviteTick = DateTime.Now.AddHours(-10);
			play.Do("wait 121");
			Assert.Equal(2, play.stat.friendInviteAvailable);
			// A gap of about 5.2e10 seconds still tops out at 5 invites and leaves the tick in the
			// past.
			play.stat.lastFriendInviteTick = DateTime.Now.AddSeconds(-(3e6 + 0.95) * 17280);
			play.Do("wait 61");
			Assert.Equal(5, play.stat.friendInviteAvailable);
			Assert.True(play.stat.lastFriendInviteTick < DateTime.Now);

			// Reaching 100K of total money posts the achievement to the wall exactly once, with
			// the image and the wrapper's link after a comma.
			play.stat.money_sum = 1e5;
			play.Do("wait 3.1");
			Assert.Single(play.shown, "VK wall post: " + string.Format(LocalizationManager.GetString("achievement_fb_share_template"), LocalizationManager.GetString("ach_gold_100k"))
				+ " " + LocalizationManager.GetString("ach_image") + "," + SuspiciousVKWrapper.instance.link);

			VKProfileInfo profile = null;
			var origin = SuspiciousVKWrapper.UserOrigin.Unknown;
			// Both answers arrive through callbacks, so the 0.1 second wait must pass before
			// profile and origin are read.
			SuspiciousVKWrapper.instance.GetProfileInfo(p => profile = p);
			SuspiciousVKWrapper.instance.CheckUserOrigin(o => origin = o);
			play.Do("wait 0.1");
			Assert.Equal("418275390 Arseny Korovkin Russia Male", profile.vkId + " " + profile.firstName + " " + profile.lastName + " " + profile.country + " " + profile.gender);
			// The expected age is computed from the current year, so the check holds in any year.
			Assert.Equal(DateTime.Now.Year - 1991, profile.age);
			Assert.Equal(SuspiciousVKWrapper.UserOrigin.Vk, origin);

			// Tapping the login row while logged in logs out, and the profile then has an empty
			// id. Logging in again keeps money_inc_login_vk at 1080, so the reward is paid once.
			Shop(play, "loginVK");
			Assert.False(vk.IsLoggedIn());
			SuspiciousVKWrapper.instance.GetProfileInfo(p => profile = p);
			play.Do("wait 0.1");
			Assert.Equal("", profile.vkId);
			Shop(play, "loginVK");
			Assert.True(vk.IsLoggedIn());
			Assert.Equal(1080, play.stat.money_inc_login_vk);

			// Points the wrapper's plugin class at VkTimeoutHiddenYear by its full type name, so
			// its static methods answer instead. The login callback then gets false, a birth date
			// without a year gives age 0, and no exception is recorded.
			SuspiciousVKWrapper.instance.tokenActivityClass = new AndroidJavaClass(typeof(VkTimeoutHiddenYear).FullName);
			bool? logged = null;
			SuspiciousVKWrapper.instance.LogIn(ok => logged = ok);
			SuspiciousVKWrapper.instance.GetProfileInfo(p => profile = p);
			play.Do("wait 0.1");
			Assert.False(logged);
			Assert.Equal(0, profile.age);
			Assert.Empty(Host.exceptions);
		}
	}

	// The VK plugin when a login times out and the profile hides the birth year.
	public static class VkTimeoutHiddenYear
	{
		public static bool IsLoggedIn() { return false; }
		/// <summary>
		/// Replies with "timeout" to the wrapper's LogInResponse handler instead of logging in; the
		/// profile reply below carries a bdate with day and month only.
		/// </summary>
		public static void Login() { GameObject.Find("SuspiciousVKWrapper").SendMessage("LogInResponse", "timeout"); }
		public static void GetUserProfile() { GameObject.Find("SuspiciousVKWrapper").SendMessage("ProfileResponse", "{\"response\":[{\"id\":1,\"bdate\":\"12.4\"}]}"); }
	}

	[Fact]
	public void AchievementsReportedOnceAndComboLeaderboard()
	{
		using (var play = new Play())
		{
			// After the tutorial, the each-item-in-category achievement is already at 100; the
			// gold one has no entry until money_sum reaches 1e5.
			play.Do("wait 3.1");
			Assert.Equal(100, Social.Active.progress["ACHIEVEMENT_EACHITEMINCATEGORY_ID"]);
			Assert.False(Social.Active.progress.ContainsKey("ACHIEVEMENT_GOLD_100K_ID"));
			play.stat.money_sum = 1e5;
			play.Do("wait 3.1");
			Assert.Equal(100, Social.Active.progress["ACHIEVEMENT_GOLD_100K_ID"]);
			// Split yields one more piece than there are matches, and only equality matters. The
			// count must stay the same after another wait, a quit and a restart, so no achievement
			// is reported twice.
			var reports = Log(play).Split("reported: True").Length;
			play.Do("wait 3.1");
			play.Do("quit");
			play.Start();
			play.Do("wait 3.1");
			Assert.Equal(reports, Log(play).Split("reported: True").Length);

			// Seeding makes the swipes repeatable. Before the leaderboard button signs in, no
			// score is posted; afterwards the same kind of swipes post 5.
			UnityEngine.Random.InitState(1);
			play.Do("swipe 10");
			Assert.Empty(Social.Active.scores);
			play.Do("tap leaderboardButton");
			Assert.True(Social.localUser.authenticated);
			play.Do("wait 1");
			play.Do("swipe 10");
			Assert.Equal(5, Social.Active.scores["LEADERBOARD_ID"]);
			// Clearing shown first makes the second tap's output the only line.
			play.shown.Clear();
			play.Do("tap leaderboardButton");
			Assert.Equal(new[] { "Leaderboards: LEADERBOARD_ID 5" }, play.shown);
		}
	}

	[Fact]
	public void NotificationsOnPauseAndQuitCancelledOnResumeAndStart()
	{
		using (var play = new Play())
		{
			// TimeSpan's default text prints days only when they are nonzero, so one day is
			// "1.00:00:00" and the 15-minute safe reminder is "00:15:00".
			var days = new[] { "1.00:00:00", "3.00:00:00", "7.00:00:00", "14.00:00:00" };
			play.shown.Clear();
			// Pausing schedules the four day-based reminders; resuming cancels them and leaves
			// none.
			play.Do("pause");
			Assert.Equal(days, Delays(play));
			play.shown.Clear();
			play.Do("resume");
			Assert.Contains("All notifications cancelled", play.shown);
			Assert.Empty(Delays(play));

			// Buying su_0 adds a 15-minute reminder on quit, placed after the four day-based ones
			// with the localized title and safe text; the next Start cancels all of them.
			play.stat.money = 1000;
			play.Do("tap safeButton");
			play.Do("wait 1");
			play.Do("tap su_0");
			play.Do("tap closeButton");
			play.Do("wait 1");
			play.shown.Clear();
			play.Do("quit");
			Assert.Equal(days.Concat(new[] { "00:15:00" }), Delays(play));
			Assert.StartsWith("Notification in 00:15:00: " + LocalizationManager.GetString("title") + " - " + LocalizationManager.GetString("push_safe"), play.shown.Last());
			play.shown.Clear();
			play.Start();
			Assert.Contains("All notifications cancelled", play.shown);
			Assert.Empty(Delays(play));
		}
	}

	[Fact]
	public void SavesRestoreAndOldSaveMigrates()
	{
		using (var play = new Play())
		{
			// Maps a number to the rotated save file data_N.dat in the data folder.
			Func<int, string> save = n => Path.Combine(play.data, "data_" + n + ".dat");
			play.stat.money = 222;
			play.Do("quit");
			play.Start();
			// The range allows for money earned across the restart; the tutorial's pu_0 purchase
			// survives too.
			Assert.InRange(play.stat.money, 222, 223);
			Assert.Equal(1, play.stat.passiveUpgradesLevels[0]);

			play.stat.money = 555;
			play.Do("pause");
			// The save written on pause is copied to data.dat. On the next Start its 555 wins over
			// the 999 saved on quit, and data.dat is removed.
			File.Copy(save(PlayerPrefs.GetInt("last_save_data")), Path.Combine(play.data, "data.dat"));
			play.stat.money = 999;
			play.Do("quit");
			play.Start();
			Assert.InRange(play.stat.money, 555, 556);
			Assert.False(File.Exists(Path.Combine(play.data, "data.dat")));
		}
	}

	[Fact]
	public void CountryFromGps()
	{
		// A location that resolves to a country stores its code in PlayerPrefs and CountryFinder;
		// one that resolves to none leaves both unset and raises nothing.
		using (var play = new Play(playTutorial: false, location: "55.75,37.61"))
		{
			play.Do("wait 1");
			Assert.Equal("RU", PlayerPrefs.GetString("Country"));
			Assert.Equal("RU", UnityEngine.Object.FindObjectOfType<CountryFinder>().countryName);
		}
		using (var play = new Play(playTutorial: false, location: "0,-30"))
		{
			play.Do("wait 1");
			Assert.False(PlayerPrefs.HasKey("Country"));
			Assert.Null(UnityEngine.Object.FindObjectOfType<CountryFinder>().countryName);
			Assert.Empty(Host.exceptions);
		}
	}

	[Fact]
	public void AnalyticsEventsOfAPlay()
	{
		using (var play = new Play())
		{
			play.Do("tap leaderboardButton");
			play.Do("tap toiletButton");
			play.Do("wait 1");
			play.Do("scroll 6");
			play.Do("tap startOver");
			play.Do("tap startOver");
			var log = Log(play);
			Assert.Contains("GameAnalytics: initialized", log);
			Assert.Contains("GameAnalytics: design game:load_time = ", log);
			// The tutorial's pu_0 purchase, priced 80, is logged with one-based names as pu_1 at
			// level_1.
			Assert.Contains("GameAnalytics: design money_dec:pu_1:level_1 = 80", log);
			Assert.Contains("GameAnalytics: dimension01 bill_1", log);
			Assert.Contains("GameAnalytics: custom id Player", log);
			Assert.Contains("GameAnalytics: design game:start_over", log);
			Assert.Equal(0, play.stat.tutor_played);
		}
	}

	[Fact]
	public void CityLevelFromBillsAndSpeedFromMultiplier()
	{
		using (var play = new Play())
		{
			var city = play.game.cityNode;
			// bu_0 starts at level 1, so two more bu_0 taps and one bu_1 tap give levels 3, 1, 0.
			// RuleTests maps that layout to city level 2.
			Assert.Equal(1, play.stat.currentCityLevel);
			play.stat.money = 1e4;
			play.Do("tap abacusButton");
			play.Do("wait 1");
			foreach (var row in new[] { "bu_0", "bu_0", "bu_1" })
				Assert.Null(play.Do("tap " + row));
			Assert.Equal(new[] { 3, 1, 0 }, play.stat.billUpgradesLevels.Take(3));
			Assert.Equal(2, play.stat.currentCityLevel);
			play.Do("tap closeButton");
			play.Do("wait 2");
			// Idle speed sits near 0.1. Twelve seeded swipes reach multiplier 2 and raise it, and
			// two idle seconds bring it back.
			Assert.InRange(city.speedLevel, 0.09f, 0.11f);
			UnityEngine.Random.InitState(1);
			play.Do("swipe 12");
			Assert.Equal(2, play.game.multiplier);
			Assert.InRange(city.speedLevel, 0.15f, 0.21f);
			play.Do("wait 2");
			Assert.InRange(city.speedLevel, 0.09f, 0.11f);
		}
	}

	/// <summary>
	/// Serializes with BinaryFormatter so two object graphs can be compared byte for byte; any
	/// differing field makes the arrays differ.
	/// </summary>
	static byte[] Bytes(object o)
	{
		var stream = new MemoryStream();
		new BinaryFormatter().Serialize(stream, o);
		return stream.ToArray();
	}

	[Fact]
	public void GameDataFromCodeFileAndStaticData()
	{
		var data = new GameData();
		data.Init();
		Assert.Equal(new[] { 24, 24, 24, 29 }, new[] { data.passiveUpgrades.Length, data.safeUpgrades.Length, data.billUpgrades.Length, data.achievements.Count });
		// The data built from code must match the static GlobalStat.upgradesData exactly.
		Assert.Equal(Bytes(data), Bytes(GlobalStat.upgradesData));

		var file = Path.Combine(AppContext.BaseDirectory, "Resources", "JobTests2Upgrades.txt");
		// The resource holds a header, a blank line and rows prefixed pu_, bu_, su_ and do_. The
		// blank line and the do_ row land in none of the three lists. Bill rows keep price and
		// amount as their first levels, and the safe row's note comes out as "capacity".
		File.WriteAllText(file, "stringID\tname\tprice\tamount\npu_a\tЛарёк\t80\t1\n\nbu_b\tГазель\t3410\t10\nsu_c\tБабки\t400\t200\ndo_d\tДонат\t1\t1\n");
		try
		{
			var tsv = new GameData();
			// Init takes the resource name without its extension, matching the file written under
			// Resources.
			tsv.Init("JobTests2Upgrades");
			Assert.Equal("pu_a Ларёк 80 1", string.Join(" ", tsv.passiveUpgrades.Select(u => u.stringID + " " + u.name + " " + u.price + " " + u.amount)));
			Assert.Equal("bu_b 3410 10", string.Join(" ", tsv.billUpgrades.Select(u => u.stringID + " " + u.priceLevels[0] + " " + u.amountLevels[0])));
			Assert.Equal("su_c capacity", string.Join(" ", tsv.safeUpgrades.Select(u => u.stringID + " " + u.note)));
		}
		finally
		{
			// Deleting in finally keeps a failed assert from leaving the file for later runs.
			File.Delete(file);
		}
	}

	/// <summary>
	/// One passing and one failing case give the runner a known result to log.
	/// </summary>
	class RunnerCase : UUnitTestCase
	{
		public void Passes() { }
		public void Fails() { throw new Exception("boom"); }
	}

	[Fact]
	public void UUnitRunnerRunsOneTestAFrameThenLogsAndLeaves()
	{
		using (var play = new Play(playTutorial: false))
		{
			var runner = new GameObject("uunit").AddComponent<UnityIncrementalTestRunner>();
			// After the first short wait the runner still exists. After the second it has
			// destroyed itself, which Unity's object-to-bool conversion reports as false, and the
			// summary names the failing case and its message.
			play.Do("wait 0.02");
			Assert.True(runner);
			play.Do("wait 0.02");
			Assert.False(runner);
			Assert.Contains("\n2 tests run, 1 failed: RunnerCase.Fails: boom\n", Log(play));
		}
	}

	/// <summary>
	/// The empty dictionary sits between a full one and a trailing string, so the round trip shows
	/// that reading a dictionary leaves the elements after it intact.
	/// </summary>
	public class XmlPair
	{
		public SerializableDictionary<string, AchievementDescription> full, empty;
		public string tail;
	}

	[Fact]
	public void SerializableDictionaryXmlRoundTrip()
	{
		var xml = new XmlSerializer(typeof(XmlPair));
		var text = new StringWriter();
		xml.Serialize(text, new XmlPair { full = GlobalStat.upgradesData.achievements, empty = new SerializableDictionary<string, AchievementDescription>(), tail = "end" });
		var back = (XmlPair)xml.Deserialize(new StringReader(text.ToString()));
		Assert.Equal(29, back.full.Count);
		Assert.Empty(back.empty);
		Assert.Equal("end", back.tail);
		var again = new StringWriter();
		xml.Serialize(again, back);
		// Serializing the read-back object again must give identical text, so nothing is lost or
		// reordered.
		Assert.Equal(text.ToString(), again.ToString());
	}
}
