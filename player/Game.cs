/*
 * Drives the game from typed text. Start points the data folder, carries the saved clock forward,
 * fixes the screen size and optional location, registers the geocoding answerer, builds the scene
 * and runs one frame. Execute passes each line to Command and then writes the current time to
 * clock.txt for the next Start. Gestures become runs of single-touch frames through Touch. Tap and
 * Show read the same Buttons filter and Controls list, so the names `show` prints are the ones
 * `tap` searches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// The host's part: starts the scene on a 720x1280 portrait screen and turns typed commands into
// touches and simulated time.
public static class Game
{
	public static void Start(string dataPath, string location = null)
	{
		// Every later save path, ClockFile included, resolves under this folder, so it has to be
		// set before the folder is created and the clock file is checked.
		Application.persistentDataPath = dataPath;
		Directory.CreateDirectory(dataPath);
		// The phone's clock goes on between starts: from the later of the real time and the clock kept here.
		if (File.Exists(ClockFile))
			Host.realtime += Math.Max(0, long.Parse(File.ReadAllText(ClockFile)) - Utils.GetCurrentTime());
		// Touch points are computed from this fixed portrait size. For example, a swipe starts at
		// (360, 473.6).
		Screen.width = 720;
		Screen.height = 1280;
		if (location != null)
		{
			// Program.IsLocation has already checked this as two numbers. The invariant culture
			// makes a decimal point parse the same on any locale.
			var parts = location.Split(',');
			Input.location.SetFix(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture));
		}
		// GeocodingServer.Answer is registered to answer requests for this host.
		WWW.RegisterServer("maps.googleapis.com", GeocodingServer.Answer);
		// The scene is built only once the screen size, location and geocoding server are in
		// place. One frame then runs, so the game has started before the first command arrives.
		Scene.Build();
		Host.Frame();
	}

	/// <summary>
	/// Holds the host time as a number in invariant culture. Start reads it, and Execute rewrites
	/// it after every command.
	/// </summary>
	static string ClockFile { get { return Path.Combine(Application.persistentDataPath, "clock.txt"); } }

	// Runs one command line; returns what to print, or null for nothing.
	public static string Execute(string line)
	{
		// The time is saved after every command, including one that only returned a usage message.
		// A later Start therefore resumes from the time the last command reached.
		var output = Command(line);
		File.WriteAllText(ClockFile, Utils.GetCurrentTime().ToString(CultureInfo.InvariantCulture));
		return output;
	}

	static string Command(string line)
	{
		// Splits on spaces and tabs and drops empty pieces, so "  tap   closeButton 2 " gives tap,
		// closeButton, 2. A blank line prints nothing.
		var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return null;
		int number;
		switch (words[0])
		{
			case "swipe":
				// A missing or non-numeric count falls back to one swipe, so "swipe x" swipes
				// once.
				Swipe(words.Length > 1 && int.TryParse(words[1], out number) ? number : 1);
				return null;
			case "tap":
				if (words.Length < 2)
					return "usage: tap NAME [K]";
				// K counts visible matches of the name from 1. A false result from Tap turns into
				// the message returned here.
				return Tap(words[1], words.Length > 2 && int.TryParse(words[2], out number) ? number : 1) ? null : "Nothing visible is named " + words[1];
			case "scroll":
				if (words.Length < 2 || !int.TryParse(words[1], out number))
					return "usage: scroll ROWS";
				Scroll(number);
				return null;
			case "wait":
				float seconds;
				// The invariant culture lets "wait 1.5" give one and a half seconds on any locale.
				if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
					return "usage: wait SECONDS";
				Host.Run(seconds);
				return null;
			case "show":
				// A frame runs first, so text changed by the previous command is already updated
				// when it is read.
				Host.Frame();
				return Show();
			case "pause":
				// Pausing and resuming each run a frame so the game sees the change at once.
				Host.Pause(true);
				Host.Frame();
				return null;
			case "resume":
				Host.Pause(false);
				Host.Frame();
				return null;
			case "quit":
				Host.Quit();
				return null;
			default:
				return "Unknown command: " + words[0] + " (swipe [N], tap NAME [K], scroll ROWS, wait SECONDS, show, pause, resume, quit)";
		}
	}

	static void Touch(TouchPhase phase, Vector2 position)
	{
		// Each call replaces the whole touch list with one touch and runs one frame, so every
		// phase of a gesture arrives in its own frame.
		Input.touches = new[] { new Touch { phase = phase, position = position } };
		Host.Frame();
	}

	// Drags the bill up and off, a little over the distance that sends it.
	public static void Swipe(int count)
	{
		for (int i = 0; i < count; i++)
		{
			// From 37% of the screen height the finger moves up 60 and then 140 pixels. The end
			// repeats the last point, so the release adds no movement.
			var start = new Vector2(Screen.width / 2, Screen.height * 0.37f);
			Touch(TouchPhase.Began, start);
			Touch(TouchPhase.Moved, start + new Vector2(0, 60));
			Touch(TouchPhase.Moved, start + new Vector2(0, 140));
			Touch(TouchPhase.Ended, start + new Vector2(0, 140));
		}
	}

	public static bool Tap(string name, int k)
	{
		// Visible buttons are searched first. Skip(k - 1) makes k = 1 the first match; k of 0 or
		// less also yields the first.
		var button = Buttons().Where(b => b.name == name).Skip(k - 1).FirstOrDefault();
		if (button != null)
		{
			// The collider centre is projected to screen space so the touch lands on the drawn
			// button. Began and Ended share one point, so Button sees no drag.
			var point = Camera.main.WorldToScreenPoint(button.GetComponent<Collider>().bounds.center);
			Touch(TouchPhase.Began, point);
			Touch(TouchPhase.Ended, point);
			return true;
		}
		// Used only when no visible button has the name. The K-th window control of that name
		// sends a message named after itself up the hierarchy to its window.
		var control = UnityEngine.Object.FindObjectsOfType<WindowBase>().SelectMany(Controls).Where(t => t.name == name).Skip(k - 1).FirstOrDefault();
		if (control == null)
			return false;
		control.SendMessageUpwards(name);
		Host.Frame();
		return true;
	}

	// A window's controls, as `show` lists them and `tap` counts them: its leaf objects with no behaviour,
	// named by the message they send upward.
	static IEnumerable<Transform> Controls(WindowBase window)
	{
		// Excluding objects that carry a Behaviour leaves out labels and other components, which
		// keeps plain control objects only.
		return window.GetComponentsInChildren<Transform>().Where(t => t.childCount == 0 && t.GetComponent<Behaviour>() == null);
	}

	// Drags the open menu's list by whole rows (up shows later rows), with the finger on the rows.
	public static void Scroll(int rows)
	{
		var start = new Vector2(Screen.width / 2, Screen.height * 0.3f);
		// One row in pixels is 0.9 world units (the menu's row spacing) times the pixels per unit,
		// which is screen height over twice the orthographic size. With a size of 6.4 that gives
		// 0.9 × 1280 / 12.8 = 90.
		float row = 0.9f * Screen.height / (2 * Camera.main.orthographicSize);
		Touch(TouchPhase.Began, start);
		// The finger moves one row per frame, in the direction given by the sign of rows. With
		// rows = 0 there is only a press and a release at the start point.
		for (int i = 1; i <= Math.Abs(rows); i++)
			Touch(TouchPhase.Moved, start + new Vector2(0, Math.Sign(rows) * row * i));
		// The release lands at the full distance, and 0.3 s then runs so the list can move before
		// the next command.
		Touch(TouchPhase.Ended, start + new Vector2(0, rows * row));
		Host.Run(0.3f);
	}

	// The buttons a person can see: active, on the screen, and menu rows inside the list's window.
	public static IEnumerable<Button> Buttons()
	{
		// Rows whose parent is one of the general menu's entry lists get the list's own visible
		// band.
		var lists = GameController.instance.generalMenu.entriesList;
		return UnityEngine.Object.FindObjectsOfType<Button>().Where(b => {
			var p = b.GetComponent<Collider>().bounds.center;
			// Menu rows count only between world y -4.1 and 1.3. Any other button counts within 5
			// units vertically and 2.9 horizontally of the centre.
			if (lists.Contains(b.transform.parent))
				return p.y > -4.1f && p.y < 1.3f;
			return Math.Abs(p.y) < 5f && Math.Abs(p.x) < 2.9f;
		});
	}

	static string Row(Button row)
	{
		// Reads the TextMesh at a child path, flattens its newlines and returns "  label value". A
		// missing child or blank text gives an empty string, so absent fields drop out of the
		// line.
		Func<string, string, string> text = (label, path) => {
			var child = row.transform.Find(path);
			var value = child == null ? "" : child.GetComponent<TextMesh>().text.Replace("\n", " ").Trim();
			return value.Length == 0 ? "" : "  " + label + value;
		};
		// Any tint away from white marks the row as locked, such as the grey Button.Disable
		// applies.
		bool locked = row.GetComponent<SpriteRenderer>().color != Color.white;
		return "  " + row.name + ":" + text("", "entryName") + text("", "entryStatus") + text("level ", "levelBack/entryLevel")
			+ text("price ", "priceBack/entryPrice") + text("profit ", "entryProfit") + (locked ? "  (locked)" : "");
	}

	public static string Show()
	{
		var game = GameController.instance;
		var s = new StringBuilder();
		// The money display is split across TextMesh children, and their texts are joined in child
		// order.
		s.AppendLine("Money: " + string.Concat(game.moneyCounter.GetComponentsInChildren<TextMesh>().Select(m => m.text)) + "   Income: " + game.incomeText.text);
		// Lists the menu only while a menu other than the play window is active and its object is
		// on. Rows are visible PurchaseEntry buttons, sorted top to bottom by world y.
		if (game.activeMenu != GameController.ActiveMenu.PlayWindow && game.generalMenu.gameObject.activeSelf)
		{
			var menu = game.generalMenu;
			s.AppendLine("Menu: " + menu.menuNameText.text + " - " + menu.menuDescriptionText.text.Replace("\n", " "));
			foreach (var row in Buttons().Where(b => b.GetComponent<PurchaseEntry>() != null).OrderByDescending(b => b.transform.position.y))
				s.AppendLine(Row(row));
		}
		if (game.safeScreen.gameObject.activeSelf)
			s.AppendLine("Safe: " + game.safeScreen.moneyText.text + ", " + game.safeScreen.incomeText.text + ", bar " + game.safeScreen.safeBar.transform.childCount + "/17");
		if (game.rateScreen.gameObject.activeSelf)
			s.AppendLine("Rate us: rateButton, laterButton, neverButton");
		foreach (var window in UnityEngine.Object.FindObjectsOfType<WindowBase>())
		{
			var texts = window.GetComponentsInChildren<Text>().Select(t => t.text.Replace("\n", " ")).Where(t => t.Length > 0);
			var controls = Controls(window).Select(t => t.name);
			// Each window line shows its non-empty Text labels, then its control names, which are
			// the names `tap` accepts for that window.
			s.AppendLine("Window " + window.GetType().Name + ": " + string.Join(" | ", texts) + "  [" + string.Join(", ", controls) + "]");
		}
		var bottom = new[] { "caseButton", "safeButton", "abacusButton", "toiletButton", "safeScreenButton", "leaderboardButton" };
		s.AppendLine("Buttons: " + string.Join(", ", Buttons().Where(b => bottom.Contains(b.name)).Select(b => b.name)));
		if (game.multiplier > 1)
			s.AppendLine("Multiplier: x" + game.multiplier);
		// The city name is the third '/'-separated part of the first plane's sprite name. Nothing
		// prints while that sprite is empty.
		var city = game.cityNode.planes[0].node.GetComponent<SpriteRenderer>().sprite;
		if (city != null)
			s.AppendLine("City: " + city.name.Split('/')[2]);
		var bills = new[] { game.billSample.name + "(Clone)", game.goldBillSample.name + "(Clone)" };
		// Bills are clones named after the two samples. The last such direct child of content
		// decides whether the current bill is golden.
		var bill = game.content.Cast<Transform>().LastOrDefault(t => bills.Contains(t.name));
		if (bill != null && bill.name == bills[1])
			s.AppendLine("Bill: golden");
		// Every Rigidbody under content counts as a drop, including those nested deeper.
		int drops = game.content.GetComponentsInChildren<Rigidbody>().Length;
		if (drops > 0)
			s.AppendLine("Drops: " + drops);
		if (game.mmm_countdown_60s.gameObject.activeSelf)
			s.AppendLine("Countdown: 60 s");
		if (game.mmm_countdown_5s.gameObject.activeSelf)
			s.AppendLine("Countdown: 5 s");
		// Scene builds both MessageScreen and ScreenLog under these names, each with a TextMesh
		// child.
		var message = GameObject.Find("MessageScreen").GetComponentInChildren<TextMesh>().text;
		if (message.Length > 0)
			s.AppendLine("Message: " + message);
		var log = GameObject.Find("ScreenLog").GetComponentInChildren<TextMesh>().text;
		if (log.Length > 0)
			s.AppendLine("Log: " + log.Replace("\n", " / "));
		// TrimEnd drops the final newline, so the printed block ends at its last line.
		return s.ToString().TrimEnd();
	}
}
