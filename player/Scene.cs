/*
 * Builds the game scene in code inside Host.LoadScene. It makes inactive prefab samples, the
 * singletons the scripts look up, the play area, the menu, safe and rate screens and the UI
 * windows. GameController comes last, and its fields are wired to the objects made before it. The
 * helpers Obj, Sprite, Text, Label and Button each create an object at a local position with its
 * components. Button adds a flat box collider of the given width and height, which both touch
 * handling and Game's tap rely on. The safe bar shows that creation order matters.
 */
using System;
using System.Collections.Generic;
using Tacticsoft;
using UnityEngine;
using UnityEngine.UI;

// The scene that Unity would load: the objects, their components and inspector fields, as the
// scripts expect them. No art: sprites stay empty.
public static class Scene
{
	/// <summary>
	/// The donate list's rows in order. These become the button names `tap` uses, while upgrade
	/// rows get generated names.
	/// </summary>
	public static readonly string[] donateRows = {
		"loginVK", "joinGroupVK", "inviteFriendVK", "twenty_Revenue", "doubleMoney", "doubleRevenue", "watchVideo",
		"lotsOfMoney", "lottery", "cutaMelon", "startOver", "soundSwitch", "achievements", "liderboards" };

	public static void Build()
	{
		Host.LoadScene(() => {
			var init = Add<GameInitializer>(Obj("GameInitializer", null, 0, 0, 0));
			init.tm = Text("errorText", init.transform, 0, 0, 1);
			// The tags let Camera.main find the camera Game uses to convert between screen and
			// world points.
			Obj("Main Camera", null, 0, 0, 0, typeof(Camera)).tag = "MainCamera";
			Obj("GUI Camera", null, 0, 0, 0, typeof(Camera)).tag = "GUICamera";

			// Prefab assets: under an inactive root, so they never run themselves.
			var prefabs = Obj("Prefabs", null, 0, 0, 0).transform;
			// Deactivating the root keeps every sample under it inactive until cloned.
			prefabs.gameObject.SetActive(false);
			var bill = Sprite("bill", prefabs, 0, 0, 0);
			var goldBill = Sprite("goldBill", prefabs, 0, 0, 0);
			// Each drop sample gets a Rigidbody and a 0.4-unit box, so Show can count drops by
			// Rigidbody and the destroyer's trigger can meet them.
			Func<string, GameObject> drop = name => {
				var d = Sprite(name, prefabs, 0, 0, 0);
				d.AddComponent<Rigidbody>();
				d.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
				return d;
			};
			var popText = Obj("popText", prefabs, 0, 0, 0, typeof(TextMesh), typeof(PopText));
			Func<string, GameObject> popMult = name => Obj(name, prefabs, 0, 0, 0, typeof(SpriteRenderer), typeof(PopMult));
			var counterSample = Obj("counter", prefabs, 0, 0, 0, typeof(TextMesh), typeof(Counter));
			var filler = Sprite("filler", prefabs, 0, 0, 0);
			var friendCell = Obj("friendCell", prefabs, 0, 0, 0, typeof(RectTransform));
			var friendView = Add<FriendView>(friendCell);
			friendView.icon = Add<Image>(Obj("icon", friendCell.transform, 0, 0, 0));
			friendView.nameText = Add<Text>(Obj("nameText", friendCell.transform, 0, 0, 0));
			Obj("Invite", friendCell.transform, 0, 0, 0);

			var audio = Add<AudioController>(Obj("AudioController", null, 0, 0, 0));
			audio.BgMusicSource = Add<AudioSource>(Obj("BgMusic", audio.transform, 0, 0, 0));
			audio.BoostMusicSource = Add<AudioSource>(Obj("BoostMusic", audio.transform, 0, 0, 0));
			// One empty clip slot.
			audio.wooshSounds = new AudioClip[1];
			audio.duration = 1f;
			Obj("CountryFinder", null, 0, 0, 0, typeof(CountryFinder));
			Obj("PurchaseManager", null, 0, 0, 0, typeof(LorsatoOpenIABManager));
			Obj("SuspiciousVKWrapper", null, 0, 0, 0, typeof(SuspiciousVKWrapper), typeof(LorsatoVkController));
			// Game.Show finds MessageScreen and ScreenLog by these names and reads the TextMesh
			// child of each.
			var message = Add<MessageScreen>(Obj("MessageScreen", null, 0, 1.5f, 1));
			message.text = Text("text", message.transform, 0, 0, 0);
			var log = Add<ScreenLog>(Obj("ScreenLog", null, 0, -3.4f, 1));
			log.text = Text("text", log.transform, 0, 0, 0);
			Obj("TutorialPlayer", null, 0, 0, 0, typeof(TutorialPlayer));
			Obj("AchievementController", null, 0, 0, 0, typeof(AchievementController));

			var content = Obj("content", null, 0, 0, 0).transform;
			var counter = Add<MoneyCounter>(Obj("moneyCounter", null, 0, 3.7f, 8.5f));
			counter.counterSample = counterSample;
			// The pack sits under content along with the holder and the spawned bills, so Show
			// looks for bills and drops under this one parent.
			var pack = Add<MoneyPack>(Obj("moneyPack", content, 0, -1.4f, 5.5f));
			Sprite("note0", pack.transform, 0, 0, 0);
			Sprite("note1", pack.transform, 0, -0.05f, 0);
			var bucket = Add<BucketController>(Obj("bucket", null, 2f, 3f, 8f));
			bucket.moneyTop = Obj("moneyTop", bucket.transform, 0, 0, 0).transform;
			Sprite("money", bucket.moneyTop, 0, 0, 0);
			var city = Add<CityNode>(Obj("city", null, 0, 2.5f, 9f));
			city.duration = 1f;
			city.planes = new List<PlaneInfo>();
			// Three planes with speeds 1/3, 2/3 and 1, each with a copy 4.8 units to the right.
			// The first plane's sprite gives Show its city name.
			for (int i = 1; i <= 3; i++)
				city.planes.Add(new PlaneInfo { speedCoeff = i / 3f, node = Sprite("plane" + i, city.transform, 0, 0, i).transform, node2 = Sprite("plane" + i + "b", city.transform, 4.8f, 0, i).transform });

			var bottom = Add<UIHidder>(Obj("bottomBar", null, 0, -4.5f, 1));
			var top = Add<UIHidder>(Obj("topBar", null, 0, 4.5f, 1));
			// These six names are the ones Show lists under "Buttons". Their x of ±2.1 and ±0.7
			// and the bars' y of ±4.5 fall inside the horizontal and vertical limits of
			// Game.Buttons.
			var gameButtons = new List<Button> {
				Button("caseButton", bottom.transform, -2.1f, 0, 0, 1.3f, 0.9f), Button("safeButton", bottom.transform, -0.7f, 0, 0, 1.3f, 0.9f),
				Button("abacusButton", bottom.transform, 0.7f, 0, 0, 1.3f, 0.9f), Button("toiletButton", bottom.transform, 2.1f, 0, 0, 1.3f, 0.9f),
				Button("safeScreenButton", top.transform, -2.1f, 0, 0, 1.2f, 0.8f), Button("leaderboardButton", top.transform, 2.1f, 0, 0, 1.2f, 0.8f) };

			var menu = BuildMenu();
			var safe = BuildSafeScreen(filler);
			var rate = Add<RateScreenController>(Obj("rateScreen", null, 0, 0, 3, typeof(SpriteRenderer)));
			rate.backRenderer = rate.GetComponent<SpriteRenderer>();
			rate.content = Obj("content", rate.transform, 0, 0, 0).transform;
			rate.registeredButtons = new List<Button> {
				Button("rateButton", rate.content, 0, -0.5f, 0, 3f, 0.8f), Button("laterButton", rate.content, 0, -1.5f, 0, 3f, 0.8f),
				Button("neverButton", rate.content, 0, -2.5f, 0, 3f, 0.8f) };
			BuildWindows(friendCell);

			// A trigger 30 units wide lies 7 units below the centre to catch falling drops.
			var destroyer = Obj("dropsDestroyer", null, 0, -7f, 7f, typeof(DropsDestroyer));
			var trigger = destroyer.AddComponent<BoxCollider>();
			trigger.isTrigger = true;
			trigger.size = new Vector3(30, 1, 30);

			// GameController is made last so every object it is given already exists.
			var game = Add<GameController>(Obj("GameController", null, 0, 0, 0));
			game.registeredButtons = gameButtons;
			// Values an inspector would set: windows show with no delay, and the tutorial and
			// analytics are on.
			game.delayShowWindow = 0;
			game.tutorial = true;
			game.analytics = true;
			game.billSample = bill;
			game.goldBillSample = goldBill;
			game.content = content;
			game.incomeText = Text("incomeText", null, 0, 3.2f, 8.5f);
			game.holder = Sprite("holder", content, 0, -1.6f, 6f).GetComponent<SpriteRenderer>();
			game.topBack = Sprite("topBack", null, 0, 4.5f, 9.5f).GetComponent<SpriteRenderer>();
			game.generalMenu = menu;
			game.safeScreen = safe;
			safe.gameController = game;
			game.rateScreen = rate;
			game.moneyCounter = counter;
			game.bucket = bucket;
			game.Bucket = bucket.transform;
			game.packSprite = pack;
			game.cityNode = city;
			game.popTextSample = popText;
			game.dropSample0 = drop("drop0");
			game.dropSample1 = drop("drop1");
			game.mmmDrop0 = drop("mmmDrop0");
			game.mmmDrop1 = drop("mmmDrop1");
			game.goldDrop = drop("goldDrop");
			game.diamondDrop = drop("diamondDrop");
			game.smult_x2 = popMult("smult_x2");
			game.smult_x3 = popMult("smult_x3");
			game.smult_x5 = popMult("smult_x5");
			game.smult_x20 = popMult("smult_x20");
			game.mult_X2 = Sprite("mult_X2", prefabs, 0, 0, 0);
			game.mult_X3 = Sprite("mult_X3", prefabs, 0, 0, 0);
			game.mult_X5 = Sprite("mult_X5", prefabs, 0, 0, 0);
			game.mult_MMM = Sprite("mult_MMM", prefabs, 0, 0, 0);
			// Both countdowns start inactive; Show prints one only while it is active.
			game.mmm_countdown_5s = Sprite("mmm_countdown_5s", null, 0, 2f, 4f).transform;
			game.mmm_countdown_60s = Sprite("mmm_countdown_60s", null, 0, 2f, 4f).transform;
			game.mmm_countdown_5s.gameObject.SetActive(false);
			game.mmm_countdown_60s.gameObject.SetActive(false);
			game.BoottomUIHider = bottom;
			game.TopUIHider = top;
			game.goldCash = Add<ParticleSystem>(Obj("goldCash", null, 0, 0, 4f));
		});
	}

	static GeneralMenu BuildMenu()
	{
		var menu = Add<GeneralMenu>(Obj("GeneralMenu", null, 0, -7.5f, 10f));
		menu.menuNameText = Text("menuName", menu.transform, 0, 2.7f, 0);
		menu.menuDescriptionText = Text("menuDescription", menu.transform, 0, 2.35f, 0);
		menu.registeredButtons = new List<Button>();
		menu.entriesList = new List<Transform>();
		// One entry list per name. Each upgrade list gets a row for each entry of the matching
		// GlobalStat array.
		foreach (var list in new[] { "passiveUpgrades", "safeUpgrades", "billUpgrades", "donate" })
		{
			var entries = Obj(list, menu.transform, 0, 0, 0).transform;
			menu.entriesList.Add(entries);
			// For "donate" this array is never read, because donateRows supplies every name.
			var upgrades = list == "passiveUpgrades" ? GlobalStat.passiveUpgrades : list == "safeUpgrades" ? GlobalStat.safeUpgrades : GlobalStat.billUpgrades;
			var names = list == "donate" ? donateRows : new string[upgrades.Length];
			for (int i = 0; i < names.Length; i++)
			{
				// Upgrade rows are named after the list's first letter, "u_" and the index, so
				// passiveUpgrades row 2 is "pu_2". Rows step 0.9 down from 0.65, which puts that
				// row at -1.15.
				var row = Row(names[i] ?? list.Substring(0, 1) + "u_" + i, entries, 0.65f - 0.9f * i, list == "billUpgrades");
				if (names[i] == null)
					Add<LocalizedTextSetter>(row.transform.Find("entryName").gameObject).key = upgrades[i].stringID;
				menu.registeredButtons.Add(row);
			}
		}
		// The first list, passiveUpgrades, starts as the current one.
		menu.currentEntries = menu.entriesList[0];
		// The three premium rows share y 1.6 and z -0.1, nearer the camera than list rows at z 0.
		// Where they overlap a list row, Button gives the touch to the premium row.
		menu.premium_mall = Row("mall", menu.transform, 1.6f, false).transform;
		menu.premium_cell = Row("cell", menu.transform, 1.6f, false).transform;
		menu.premium_press = Row("press", menu.transform, 1.6f, false).transform;
		menu.registeredButtons.AddRange(new[] { menu.premium_mall.GetComponent<Button>(), menu.premium_cell.GetComponent<Button>(), menu.premium_press.GetComponent<Button>() });
		// At z -0.2 the close button is the nearest of the menu's buttons.
		menu.registeredButtons.Add(Button("closeButton", menu.transform, 2.3f, 2.7f, -0.2f, 0.8f, 0.6f));
		return menu;
	}

	// A menu row with the children that PurchaseEntry looks up.
	static Button Row(string name, Transform parent, float y, bool bill)
	{
		// Gives premium rows z -0.1 and all other rows z 0.
		var row = Button(name, parent, 0, y, name == "mall" || name == "cell" || name == "press" ? -0.1f : 0, 4.6f, 0.8f);
		row.gameObject.AddComponent<PurchaseEntry>();
		Text("entryName", row.transform, -1.2f, 0.15f, 0);
		Text("entryStatus", row.transform, -1.2f, -0.2f, 0);
		// Price and level texts sit under background sprites, giving the paths
		// priceBack/entryPrice and levelBack/entryLevel that Game's row printer reads.
		// Button.Enable also looks for priceBack.
		Text("entryPrice", Sprite("priceBack", row.transform, 1.6f, 0, 0).transform, 0, 0, 0);
		var level = Sprite("levelBack", row.transform, -2f, 0, 0).transform;
		Text("entryLevel", level, 0, 0, 0);
		Sprite("innerCircle", level, 0, 0, 0);
		Sprite("productIcon", row.transform, -1.7f, 0, 0);
		// Only bill-upgrade rows get a profit text.
		if (bill)
			Text("entryProfit", row.transform, 0.6f, -0.2f, 0);
		return row;
	}

	static SafeScreenController BuildSafeScreen(GameObject filler)
	{
		// The bar wakes first: the safe screen fills it as soon as it is enabled.
		var bar = Add<SafeBar>(Obj("safeBar", null, 0, 0, 0));
		var safe = Add<SafeScreenController>(Obj("safeScreen", null, 0, 0, 3, typeof(SpriteRenderer)));
		safe.backRenderer = safe.GetComponent<SpriteRenderer>();
		safe.content = Obj("content", safe.transform, 0, 0, 0).transform;
		safe.moneyText = Text("moneyText", safe.content, 0, 1f, 0);
		safe.incomeText = Text("incomeText", safe.content, 0, 0.5f, 0);
		safe.safeSprite = Sprite("safe", safe.content, 0, 2f, 0).GetComponent<SpriteRenderer>();
		// The bar is created at the root and moved under the safe screen's content only
		// afterwards.
		bar.transform.parent = safe.content;
		safe.safeBar = bar;
		safe.safeBar.fillerSample = filler;
		// This closeButton has the same name as the menu's, and `tap closeButton K` counts both
		// while both are visible.
		safe.registeredButtons = new List<Button> {
			Button("grabMoneyButton", safe.content, 0, -1.2f, 0, 3f, 0.8f), Button("increaseSafeButton", safe.content, 0, -2.2f, 0, 3f, 0.8f),
			Button("closeButton", safe.content, 2.2f, 3.2f, 0, 0.8f, 0.6f) };
		return safe;
	}

	// The windows are UI: their controls are objects named by the message they send upward.
	static void BuildWindows(GameObject friendCell)
	{
		var manager = Obj("WindowManager", null, 0, 0, 2, typeof(WindowManager)).transform;
		// Each window has child objects named Click and CloseTopmost. Tapping one sends that
		// message up to the window.
		var video = Add<ShowVideoWindow>(Window("ShowVideoWindow", manager, "Click", "CloseTopmost"));
		video.title = Label("title", video.transform);
		video.youGot = Label("youGot", video.transform);
		video.name = Label("name", video.transform);
		video.wannaShare = Label("wannaShare", video.transform);
		var more = Add<MoreMoneyWindow>(Window("MoreMoneyWindow", manager, "Click", "CloseTopmost"));
		more.name = Label("name", more.transform);
		more.price = Label("price", more.transform);
		more.icon = Add<Image>(Obj("icon", more.transform, 0, 0, 0));
		var invite = Add<InviteFriendsWindow>(Window("InviteFriendsWindow", manager, "CloseTopmost"));
		// The invite window's table clones friendCell for its cells.
		invite.table = Add<TableView>(Obj("table", invite.transform, 0, 0, 0));
		invite.cellPrefab = friendCell;
	}

	static GameObject Window(string name, Transform manager, params string[] controls)
	{
		var window = Obj(name, manager, 0, 0, 0);
		foreach (var control in controls)
			Obj(control, window.transform, 0, 0, 0);
		// Windows start inactive, and FindObjectsOfType, which skips inactive objects, finds them
		// only once shown.
		window.SetActive(false);
		return window;
	}

	static Text Label(string name, Transform parent)
	{
		return Add<Text>(Obj(name, parent, 0, 0, 0));
	}

	/// <summary>
	/// The position is local, so children are placed relative to their parent.
	/// </summary>
	static GameObject Obj(string name, Transform parent, float x, float y, float z, params Type[] components)
	{
		var go = new GameObject(name);
		foreach (var type in components)
			go.AddComponent(type);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static T Add<T>(GameObject go) where T : Component
	{
		return go.AddComponent<T>();
	}

	static TextMesh Text(string name, Transform parent, float x, float y, float z)
	{
		return Add<TextMesh>(Obj(name, parent, x, y, z));
	}

	static GameObject Sprite(string name, Transform parent, float x, float y, float z)
	{
		return Obj(name, parent, x, y, z, typeof(SpriteRenderer));
	}

	static Button Button(string name, Transform parent, float x, float y, float z, float width, float height)
	{
		var go = Sprite(name, parent, x, y, z);
		// The collider is only 0.1 deep. Button tests only its x and y bounds and uses its centre
		// z as depth.
		go.AddComponent<BoxCollider>().size = new Vector3(width, height, 0.1f);
		return Add<Button>(go);
	}
}
