/*
 * Fills one menu row whose GameObject name selects its content, through child renderers found at
 * fixed paths under its transform. UpdateEntry branches on that name. It writes localized labels,
 * store prices and reward amounts taken from GlobalStat into the children, and enables or disables
 * the row's Button from game state. For most fixed names it also stacks the row vertically through
 * SetNumber. Names outside the fixed set are read as a prefix, an underscore and an upgrade index.
 * GetMoneyPackInfo returns three money packs as plain data, and Disable and Enable hide a row by
 * detaching it from its parent and later put it back.
 */
using UnityEngine;
using System;
public class PurchaseEntry : MonoBehaviour
{
	/// <summary>
	/// Each accessor below caches its lookup on first use. Unity's null comparison also reports a
	/// destroyed component as null, so the lookup then runs again. If a child path is missing, Find
	/// returns null and GetComponent throws NullReferenceException.
	/// </summary>
	private TextMesh _price;
	public TextMesh price {
		get {
			if (_price == null) {
				_price = transform.Find ("priceBack/entryPrice").GetComponent<TextMesh> ();
			}
			return _price;
		}
	}

	private TextMesh _level;

	public TextMesh level {
		get {
			if (_level == null) {
				_level = transform.Find ("levelBack/entryLevel").GetComponent<TextMesh> ();
			}
			return _level;
		}
	}

	private TextMesh _entryName;

	public TextMesh entryName {
		get {
			if (_entryName == null) {
				_entryName = transform.Find ("entryName").GetComponent<TextMesh> ();
			}
			return _entryName;
		}
	}

	private TextMesh _description;

	public TextMesh description {
		get {
			if (_description == null) {
				_description = transform.Find ("entryStatus").GetComponent<TextMesh> ();
			}
			return _description;
		}
	}

	private LocalizedTextSetter _localizedText;

	public LocalizedTextSetter localizedText {
		get {
			if (_localizedText == null) {
				// Reads the same entryName child as the entryName property, so both address one
				// object.
				_localizedText = transform.Find ("entryName").GetComponent<LocalizedTextSetter> ();
			}
			return _localizedText;
		}
	}

	private TextMesh _profit;

	public TextMesh profit {
		get {
			if (_profit == null) {
				// Paths are tried in this order and the first existing child wins. On rows without
				// either entryProfit child, profit resolves to the entryStatus text that
				// description also writes.
				string[] variants = new string[] {"entryProfit","billPic/entryProfit","entryStatus"};
				Transform result = null;
				int variant = 0;
				while(result == null && variant < variants.Length) {
					result = transform.Find (variants[variant++]);
				}
				// If none of the three paths exists, result is still null here and this call
				// throws.
				_profit = result.GetComponent<TextMesh> ();
			}
			return _profit;
		}
	}

	private SpriteRenderer _icon;

	public SpriteRenderer icon {
		get {
			if (_icon == null) {
				_icon = transform.Find ("productIcon").GetComponent<SpriteRenderer> ();
			}
			return _icon;
		}
	}

	private SpriteRenderer _levelBack;

	public SpriteRenderer levelBack {
		get {
			if (_levelBack == null) {
				_levelBack = transform.Find ("levelBack/innerCircle").GetComponent<SpriteRenderer> ();
			}
			return _levelBack;
		}
	}

	/// <summary>
	/// The name alone picks the branch, so the row must already carry its final name. Each branch
	/// writes only some fields, and any text a branch skips keeps whatever it held before.
	/// </summary>
	public void UpdateEntry ()
	{
		string s;
		switch (name) {
		case "inviteFriendFB":
			// Once friendInvitedFB is set, the reward suffix is cleared; this branch never touches
			// the Button state.
			if (!GlobalStat.inst.friendInvitedFB) {
				string fbInvite = LocalizationManager.GetString ("do_invitefriendFB");
				description.text = " (" + LocalizationManager.GetString ("misc_get") + " &" + Utils.GetNumberRepresentation (GlobalStat.inst.GetFriendReward ()) + ")";
				price.text = LocalizationManager.GetString ("invite");
				entryName.text = Utils.FormatString(fbInvite, 15);
			}else {
				entryName.text = LocalizationManager.GetString ("do_invitefriendFB");
				price.text = LocalizationManager.GetString ("invite");
				description.text = "";
			}
			SetNumber(3);
			break;
		case "inviteFriendVK":
			// Both branches write identical texts; only whether the Button is enabled depends on
			// IsLoggedIn.
			if (LorsatoVkController.instance.IsLoggedIn ()) {
				string vkInvite = LocalizationManager.GetString ("do_invitefriend");
				description.text = " (" + LocalizationManager.GetString ("misc_get") + " &" + Utils.GetNumberRepresentation (GlobalStat.inst.GetFriendReward ()) + ")";
				price.text = LocalizationManager.GetString ("invite");
				entryName.text = Utils.FormatString(vkInvite, 15);
				GetComponent<Button>().Enable();
			} else {
				string vkInvite = LocalizationManager.GetString ("do_invitefriend");
				description.text = " (" + LocalizationManager.GetString ("misc_get") + " &" + Utils.GetNumberRepresentation (GlobalStat.inst.GetFriendReward ()) + ")";
				entryName.text = Utils.FormatString(vkInvite, 15);
				price.text = LocalizationManager.GetString ("invite");
				GetComponent<Button>().Disable();
			}
			SetNumber(2);
			break;
		case "joinGroupVK":
			// The reward is offered and the button enabled only while the join reward is unapplied
			// and the player is logged in; if either fails, the button is disabled.
			if (!GlobalStat.inst.vkJoinRewardApplied && LorsatoVkController.instance.IsLoggedIn ()) {
				string join = LocalizationManager.GetString ("menu_vk_join");
				entryName.text = join;
				description.text = " (" + LocalizationManager.GetString ("misc_get") + " &" + Utils.GetNumberRepresentation (GlobalStat.inst.GetJoinReward ()) + ")";
				price.text = LocalizationManager.GetString ("join");
				GetComponent<Button> ().Enable ();
			} else {
				entryName.text = LocalizationManager.GetString ("menu_vk_join");
				price.text = LocalizationManager.GetString ("join");
				description.text = "";
				GetComponent<Button> ().Disable ();
			}
			SetNumber(1);
			break;
		case "loginVK":
			// The button stays enabled in both states; being logged in only swaps the label to
			// menu_vk_logout and blanks price and description. The reward suffix appears only
			// while logged out with the login reward still unapplied.
			if (!LorsatoVkController.instance.IsLoggedIn ()) {
				string login = LocalizationManager.GetString ("menu_vk_login");
				entryName.text = login;
				if (!GlobalStat.inst.vkLoginRewardApplied) {
					description.text = " (" + LocalizationManager.GetString ("misc_get") + " &" + Utils.GetNumberRepresentation (GlobalStat.inst.GetLoginReward ()) + ")";
				}else{
					description.text = "";
				}
				price.text = LocalizationManager.GetString ("menu_vk_login_button");
				GetComponent<Button> ().Enable ();
			} else {
				entryName.text = LocalizationManager.GetString ("menu_vk_logout");
				price.text = "";
				description.text = "";
				GetComponent<Button> ().Enable ();
			}
			SetNumber(0);
			break;
		case "doubleMoney":
			entryName.text = Utils.FormatString (LocalizationManager.GetString ("do_doublecash"), 18);
			// The price text comes from the store manager for this product id, not from a
			// localized string.
			price.text = LorsatoOpenIABManager.GetPrice ("com.minevex.oligarch2.doublecash");
			SetNumber(4);
			break;
		case "doubleRevenue":
			entryName.text = Utils.FormatString (LocalizationManager.GetString ("do_doublerevenue"), 15);
			price.text = LorsatoOpenIABManager.GetPrice ("com.minevex.oligarch2.doublespeed");
			SetNumber(5);
			break;
		case "watchVideo":
			entryName.text = Utils.FormatString (LocalizationManager.GetString ("do_watchvideo"), 18);
			description.text = Utils.FormatString (LocalizationManager.GetString ("do_watchvideodescr"), 18);
			if (GlobalStat.inst.doubleEarning) {
				GetComponent<Button> ().Disable ();
			} else {
				GetComponent<Button> ().Enable ();
			}
			SetNumber(6);
			break;
		case "lotsOfMoney":
			s = LocalizationManager.GetString ("do_lotsofmoney");
			// The three money rows advertise one, five and twenty times GetBequestReward; for a
			// reward of 100 they read 100, 500 and 2000, each formatted by
			// GetNumberRepresentation.
			description.text = "(" + LocalizationManager.GetString ("misc_get") + " &" + Utils.GetNumberRepresentation (GlobalStat.inst.GetBequestReward ()) + ")";
			entryName.text = Utils.FormatString (s, 29);
			price.text = LorsatoOpenIABManager.GetPrice ("com.minevex.oligarch2.bigcash");
			SetNumber(7);
			break;
		case "lottery":
			s = LocalizationManager.GetString ("do_lottery");
			description.text = "(" + LocalizationManager.GetString ("misc_get") + " &" + Utils.GetNumberRepresentation (GlobalStat.inst.GetBequestReward () * 5) + ")";
			entryName.text = Utils.FormatString (s, 28);
			price.text = LorsatoOpenIABManager.GetPrice ("com.minevex.oligarch2.lottery");
			SetNumber(8);
			break;
		case "cutaMelon":
			s = LocalizationManager.GetString ("do_cutamelon");
			description.text = "(" + LocalizationManager.GetString ("misc_get") + " &" + Utils.GetNumberRepresentation (GlobalStat.inst.GetBequestReward () * 20) + ")";
			entryName.text = Utils.FormatString (s, 28);
			price.text = LorsatoOpenIABManager.GetPrice ("com.minevex.oligarch2.cut_a_melon");
			SetNumber(9);
			break;
		case "twenty_Revenue":
			entryName.text = Utils.FormatString (LocalizationManager.GetString ("do_mmm"), 12);
			// Until tutor_played is above zero, the row is labelled free instead of showing the
			// store price.
			if (GlobalStat.inst.tutor_played > 0)
				price.text = LorsatoOpenIABManager.GetPrice ("com.minevex.oligarch2.mmm");
			else
				price.text = LocalizationManager.GetString ("free");
			SetNumber(3);
			break;
		case "startOver":
			entryName.text = Utils.FormatString (LocalizationManager.GetString ("do_startover"), 12);
			SetNumber(10);
			break;
		// The mall, press, cell and playscape rows never call SetNumber, so they keep whatever
		// position they already have.
		case "mall":
			entryName.text = Utils.FormatString (LocalizationManager.GetString ("do_mall"), 17);
			description.text = Utils.FormatString (LocalizationManager.GetString ("do_malldescr"), 20);
			price.text = LorsatoOpenIABManager.GetPrice ("com.minevex.oligarch2.tcgold");
			break;
		case "press":
			entryName.text = Utils.FormatString (LocalizationManager.GetString ("do_press"), 17);
			description.text = Utils.FormatString (LocalizationManager.GetString ("do_pressdescr"), 20);
			price.text = LorsatoOpenIABManager.GetPrice ("com.minevex.oligarch2.moneypress");
			break;
		case "cell":
			entryName.text = Utils.FormatString (LocalizationManager.GetString ("do_cell"), 17);
			description.text = Utils.FormatString (LocalizationManager.GetString ("do_celldescr"), 20);
			price.text = LorsatoOpenIABManager.GetPrice ("com.minevex.oligarch2.cell");
			break;
		case "playscape":
			entryName.text = Utils.FormatString (LocalizationManager.GetString ("do_playscape"), 18);
			break;
		case "liderboards":
			entryName.text = LocalizationManager.GetString ("menu_liderboards");
			price.text = LocalizationManager.GetString ("menu_open");
			SetNumber(14);
			break;
		case "achievements":
			entryName.text = LocalizationManager.GetString ("menu_achievements");
			price.text = LocalizationManager.GetString ("menu_open");
			SetNumber(13);
			break;
		case "googlePlay":
			SetNumber(12);
			break;
		case "soundSwitch":
			string pre = "Textures/icons/purchasesIcons/donate/";
			// The label names the action and the sprite shows the current state: sound on gives
			// do_soundoff with sound_y. The sprite goes to both the Button's price_defaultState
			// and the priceBack renderer, so the two stay matched.
			if (GlobalStat.inst.soundEnabled) {
				entryName.text = LocalizationManager.GetString ("do_soundoff");
				Sprite spr = Resources.Load<Sprite>(pre+"sound_y");
				transform.GetComponent<Button>().price_defaultState = spr;
				transform.FindChild("priceBack").GetComponent<SpriteRenderer>().sprite = spr;
			}else {
				entryName.text = LocalizationManager.GetString ("do_soundon");
				Sprite spr = Resources.Load<Sprite>(pre+"sound_n");
				transform.GetComponent<Button>().price_defaultState = spr;
				transform.FindChild("priceBack").GetComponent<SpriteRenderer>().sprite = spr;
			}
			SetNumber(11);
			break;
		default:
			// For example, "su_2" selects Safe upgrade 2. Without an underscore, parts[1] throws
			// IndexOutOfRangeException. A non-numeric index throws FormatException. An unknown
			// prefix still shows level 0.
			string[] parts = name.Split (new char[] { '_' });
			int number = Int32.Parse (parts [1]);
			int level = 0;
			switch (parts [0]) {
			case "pu":
				level = GlobalStat.inst.GetUpgradeLevel(number, GlobalStat.UpgradeType.Passive);
				price.text = Utils.GetNumberRepresentation (GlobalStat.inst.GetUpgradePrice (number, GlobalStat.UpgradeType.Passive));
				// Enabled when money is at least the price minus twenty bequest rewards, the
				// amount the cutaMelon row advertises. For a price of 5000 and a reward of 100,
				// the threshold is 3000. The safe branch below applies the same rule to Safe
				// prices.
				if ((GlobalStat.inst.money) >= (GlobalStat.inst.GetUpgradePrice (number, GlobalStat.UpgradeType.Passive) - GlobalStat.inst.GetBequestReward () * 20)) {
					GetComponent<Button> ().Enable ();
				}else {
					GetComponent<Button> ().Disable ();
				}
				break;
			case "su":
				level = GlobalStat.inst.GetUpgradeLevel(number, GlobalStat.UpgradeType.Safe);
				price.text = Utils.GetNumberRepresentation (GlobalStat.inst.GetUpgradePrice (number, GlobalStat.UpgradeType.Safe));
				if ((GlobalStat.inst.money) >= (GlobalStat.inst.GetUpgradePrice (number, GlobalStat.UpgradeType.Safe) - GlobalStat.inst.GetBequestReward () * 20)) {
					GetComponent<Button> ().Enable ();
				} else {
					GetComponent<Button> ().Disable ();
				}
				break;
			case "bu":
				level = GlobalStat.inst.GetUpgradeLevel(number, GlobalStat.UpgradeType.Bill);
				price.text = Utils.GetNumberRepresentation (GlobalStat.inst.GetUpgradePrice (number, GlobalStat.UpgradeType.Bill));
				profit.text = Utils.GetNumberRepresentation (GlobalStat.inst.GetUpgradeAmount (number, GlobalStat.UpgradeType.Bill));

				// Bill rows ignore money: a row is enabled only when its number equals
				// GetCurrentBillUpgrade.
				if (number == GlobalStat.inst.GetCurrentBillUpgrade())
				{
					GetComponent<Button>().Enable();
				}
				else
				{
					GetComponent<Button>().Disable();
				}
				break;
			}
			// this.level is the TextMesh property, shadowed here by the local int level computed
			// above.
			this.level.text = level.ToString ();
			// The inner circle's colour is derived from the same level number shown in the text.
			levelBack.color = GlobalStat.GetUpgradeColor (level);
			break;
		}
	}

	/// <summary>
	/// Builds display data for pack 0, 1 or 2, matching the lotsOfMoney, lottery and cutaMelon rows
	/// but joining name and reward into one string with a newline. marketAction holds the same
	/// product id used for the price. Any other pack value returns a new MoneyPackInfo whose fields
	/// this method leaves unset.
	/// </summary>
	public static MoneyPackInfo GetMoneyPackInfo (int pack)
	{
		MoneyPackInfo ret = new MoneyPackInfo ();
		string s;
		string pre = "Textures/icons/purchasesIcons/donate/";
		switch (pack) {
		case 0:
			s = LocalizationManager.GetString ("do_lotsofmoney") + "\n(" + LocalizationManager.GetString ("misc_get") + " &" + Utils.GetNumberRepresentation (GlobalStat.inst.GetBequestReward ()) + ")";
			ret.name = s;
			ret.price = LorsatoOpenIABManager.GetPrice ("com.minevex.oligarch2.bigcash");
			ret.icon = Resources.Load<Sprite> (pre+"lotsOfMoney");
			ret.marketAction = "com.minevex.oligarch2.bigcash";
			break;
		case 1:
			s = LocalizationManager.GetString ("do_lottery") + "\n(" + LocalizationManager.GetString ("misc_get") + " &" + Utils.GetNumberRepresentation (GlobalStat.inst.GetBequestReward () * 5) + ")";
			ret.name = s;
			ret.price = LorsatoOpenIABManager.GetPrice ("com.minevex.oligarch2.lottery");
			ret.icon = Resources.Load<Sprite> (pre+"lottery");
			ret.marketAction = "com.minevex.oligarch2.lottery";
			break;
		case 2:
			s = LocalizationManager.GetString ("do_cutamelon") + "\n(" + LocalizationManager.GetString ("misc_get") + " &" + Utils.GetNumberRepresentation (GlobalStat.inst.GetBequestReward () * 20) + ")";
			ret.name = s;
			ret.price = LorsatoOpenIABManager.GetPrice ("com.minevex.oligarch2.cut_a_melon");
			ret.icon = Resources.Load<Sprite> (pre+"lotsOfMoney1");
			ret.marketAction = "com.minevex.oligarch2.cut_a_melon";
			break;
		}
		return ret;
	}

	/// <summary>
	/// Computes y = 0.65 - 0.9 * number and resets x and z to 0, so number 0 sits at 0.65 and
	/// number 3 at -2.05.
	/// </summary>
	private void SetNumber (int number)
	{
		transform.localPosition = new Vector3 (0.0f, 0.65f, 0.0f) - new Vector3 (0.0f, 0.9f, 0.0f) * number;
	}

	/// <summary>
	/// Remembers the parent a disabled row was detached from, so Enable can reattach it.
	/// </summary>
	Transform parentMenu;
	public void Disable ()
	{
		// The active check makes repeated calls harmless, so a second Disable cannot overwrite the
		// stored parentMenu.
		if (!gameObject.activeSelf) {
			return;
		}
		// Assigning Transform.parent keeps the world position, so the row stays in place while
		// detached.
		if (transform.parent) {
			parentMenu = transform.parent;
			transform.parent = null;
		}
		gameObject.SetActive (false);
	}

	public void Enable ()
	{
		if (gameObject.activeSelf) {
			return;
		}
		// A row deactivated elsewhere has no stored parent and is simply reactivated. Clearing
		// parentMenu lets a later Disable record the current parent afresh.
		if (parentMenu) {
			transform.parent = parentMenu;
			parentMenu = null;
		}
		gameObject.SetActive (true);
	}
}
