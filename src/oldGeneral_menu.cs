/*
 * Drives a slide-in game menu that shows one named group of entries at a time. The group scrolls
 * by touch drag, with clamped overshoot, inertia and a spring back. Button releases become
 * purchases, upgrades, social actions and settings changes. Appear and Disappear slide the menu
 * between two local positions and use isMoving to refuse overlapping slides, while menuOpened
 * gates the input handler; InitMenu sets the titles and picks the group, and UpdateEntries
 * refreshes the purchase entries after state changes. The source also holds small helpers: text
 * setters for an entry, a per-character money display, and two self-destroying floating pop-ups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GeneralMenu : SceneController
{
    public TextMesh menuNameText;
    public TextMesh menuDescriptionText;

    /// <summary>
    /// The group that is shown and scrolled; every scroll bound is computed from its child count,
    /// so it must be assigned (in the Inspector or by SetEntries) before the menu is opened.
    /// </summary>
    public Transform currentEntries;
    /// <summary>
    /// Candidate groups, matched against an entries id by GameObject name in SetEntries.
    /// </summary>
    public List<Transform> entriesList;

    /// <summary>
    /// Three premium entries that sit outside the scrolled group; SetEntries reveals at most one of
    /// them, chosen by the entries id.
    /// </summary>
    public Transform premium_mall;
    public Transform premium_cell;
    public Transform premium_press;

    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened menu.
    /// </summary>
    public static GeneralMenu generalMenuInstance;

    private float minEntriesY
    {
        get
        {
            return 0f;
        }
    }

    /// <summary>
    /// The upper scroll bound grows 0.9 per child beyond five; with 8 children it is (8 - 5) * 0.9
    /// + 1.6 = 4.3.
    /// </summary>
    private float maxEntriesY
    {
        get
        {
            return (currentEntries.childCount - 5) * 0.9f + 1.6f;
        }
    }

    /// <summary>
    /// Resets every group, not only the current one, to the top of its list.
    /// </summary>
    public void SetEntriesDefaultPosition()
    {
        foreach (Transform entries in entriesList) { entries.localPosition = new Vector3(0, 0, 0); }
    }
    private void Awake()
    {
        generalMenuInstance = this;
    }

    /// <summary>
    /// Registers the buttons and the input callback once. It then hides all groups and the menu
    /// itself, so the menu starts closed until Appear reactivates it.
    /// </summary>
    private void Start()
    {
        AutoRegisterButtons();
        foreach (Transform entries in entriesList) { entries.gameObject.SetActive(false); }
        gameObject.SetActive(false);
        mainCamera = GameObject.FindGameObjectWithTag("GUICamera").GetComponent<Camera>();
        InputManager.instance.inputEvent.Add(InputHandler);
    }

    /// <summary>
    /// True between an accepted InputStart and the matching InputEnd; drag events move the list
    /// only while it is set.
    /// </summary>
    private bool scrolling = false;
    /// <summary>
    /// The world-space touch point and the list position captured at InputStart. A drag applies the
    /// finger's total displacement to gripMenuPosition rather than adding up per-frame deltas.
    /// </summary>
    private Vector2 scrollGrip;
    private Vector3 gripMenuPosition;
    /// <summary>
    /// The last drag point, used at release to measure the finger's final speed.
    /// </summary>
    private Vector2 lastInputPosition;
    private Camera mainCamera;
    private Coroutine entriesMove;

    /// <summary>
    /// Reacts only while the menu is open, and only for groups of at least five children; smaller
    /// groups never scroll.
    /// </summary>
    void InputHandler(InputEventDescriptor inputEvent)
    {
        if (!menuOpened)
            return;
        switch (inputEvent.type)
        {
            case InputEventDescriptor.Type.InputStart:
                {
                    if (currentEntries.childCount < 5)
                        return;
                    scrolling = true;
                    // Stopping a running spring-back or inertia coroutine keeps it from fighting
                    // the new drag.
                    if (entriesMove != null)
                        StopCoroutine(entriesMove);
                    scrollGrip = mainCamera.ScreenToWorldPoint(inputEvent.inputPosition);
                    lastInputPosition = scrollGrip;
                    gripMenuPosition = currentEntries.localPosition;
                }
                break;
            case InputEventDescriptor.Type.InputChanged:
                {
                    if (scrolling
                        && currentEntries.childCount >= 5
                       && !TutorialPlayer.instance.waitforbutton) //невозможность скролла пока тутор не заберет наградку
                    {
                        var inputPosition = mainCamera.ScreenToWorldPoint(inputEvent.inputPosition);
                        // The list follows the finger: new y = gripMenuPosition.y + (input.y -
                        // grip.y). For example, with the grip at 1.0, the finger now at 2.5 and
                        // the list starting at 0.6, the list moves to 2.1. The clamp allows one
                        // unit of overshoot past either bound, so with 8 children y stays within
                        // -1 to 5.3.
                        var shift = scrollGrip - (Vector2)inputPosition;
                        currentEntries.localPosition = new Vector3(gripMenuPosition.x,
                            Mathf.Clamp(gripMenuPosition.y - shift.y, minEntriesY - 1f, maxEntriesY + 1f),
                            gripMenuPosition.z);
                        lastInputPosition = inputPosition;
                    }
                }
                break;
            case InputEventDescriptor.Type.InputEnd:
                {
                    if (currentEntries.childCount < 5
                        || TutorialPlayer.instance.waitforbutton) //нужно для работы в случае нажатия \Hit\ из тутора
                        return;
                    scrolling = false;
                    // The release speed is the y distance between the final point and the last
                    // drag point, doubled; a finger that moved 0.3 in its last frame gives an
                    // inertia of 0.6.
                    ReturnEntries(((Vector2)mainCamera.ScreenToWorldPoint(inputEvent.inputPosition) - lastInputPosition).y * 2f);
                }
                break;
        }
    }

    /// <summary>
    /// Springs the list back when it is past a bound and otherwise lets it coast with the given
    /// inertia; with zero inertia inside the bounds nothing moves. maxEntries here works out to the
    /// same value as maxEntriesY.
    /// </summary>
    private void ReturnEntries(float inertia = 0)
    {
        var entriesPos = currentEntries.localPosition;
        var maxEntries = 0.6f + (currentEntries.childCount - 5) * 0.9f + 1f;
        if (entriesPos.y < 0)
        {
            // Below zero the list slides back to the origin, which also resets x and z to 0.
            entriesMove = StartCoroutine(MoveEntriesCoroutine(new Vector3(0, 0, 0)));
        }
        else if (entriesPos.y > maxEntries)
        {
            entriesMove = StartCoroutine(MoveEntriesCoroutine(new Vector3(entriesPos.x, maxEntries, entriesPos.z)));
        }
        else if (inertia != 0)
        {
            entriesMove = StartCoroutine(MoveEntriesInertiaCoroutine(inertia));
        }
    }

    /// <summary>
    /// The shown and hidden menu positions; the hidden one is 7.5 units lower at the same depth.
    /// </summary>
    private Vector3 defaultPosition = new Vector3(0f, 0f, 10f);
    private Vector3 hiddenPosition = new Vector3(0f, -7.5f, 10f);

    /// <summary>
    /// Returns false while a slide is running, so the caller can retry, and true when the menu is
    /// already open or is now opening.
    /// </summary>
    public bool Appear()
    {
        if (isMoving) return false;
        if (gameObject.activeSelf) return true;
        // The Bucket stays hidden while the menu is open; Disappear shows it again.
        GameController.instance.Bucket.gameObject.SetActive(false);
        // The interstitial call is wrapped so an ad failure is only logged and the menu still
        // opens.
        try
        {
            AdsManager.instance.ShowInterstitial();
        }
        catch (System.Exception e)
        {
            Debug.Log("Ad2App exception caught. Try walking it off: " + e);
        }
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(AppearingCoroutine());
        // Set right away, so the handler accepts input from the first frame of the slide.
        menuOpened = true;
        GameController.instance.GetComponent<AdsManager>().ShowBanner();
        return true;
    }

    /// <summary>
    /// Mirror of Appear. menuOpened is cleared first so input is ignored during the slide out, and
    /// the object is deactivated only when DisappearingCoroutine finishes.
    /// </summary>
    public bool Disappear()
    {
        if (isMoving) return false;
        if (!gameObject.activeSelf) return true;
        menuOpened = false;
        StopAllCoroutines();
        StartCoroutine(DisappearingCoroutine());
        GameController.instance.GetComponent<AdsManager>().HideBanner();
        GameController.instance.Bucket.gameObject.SetActive(true);
        return true;
    }

    private bool menuOpened = false;

    /// <summary>
    /// Calls UpdateEntry on each child of the current group that has a PurchaseEntry, skipping the
    /// others, and on all three premium entries even when they are hidden.
    /// </summary>
    public void UpdateEntries()
    {
        foreach (Transform entry in currentEntries)
        {
            PurchaseEntry entryComponent = entry.GetComponent<PurchaseEntry>();
            if (entryComponent) entryComponent.UpdateEntry();
        }
        premium_mall.GetComponent<PurchaseEntry>().UpdateEntry();
        premium_cell.GetComponent<PurchaseEntry>().UpdateEntry();
        premium_press.GetComponent<PurchaseEntry>().UpdateEntry();
    }

    /// <summary>
    /// Swaps the visible group. If no group in entriesList has the given name, the current group
    /// stays shown, but the premium entries are still hidden first.
    /// </summary>
    private void SetEntries(string entriesId)
    {
        premium_cell.gameObject.SetActive(false);
        premium_mall.gameObject.SetActive(false);
        premium_press.gameObject.SetActive(false);
        foreach (Transform entries in entriesList)
        {
            if (entries.name == entriesId)
            {
                if (currentEntries) currentEntries.gameObject.SetActive(false);
                currentEntries = entries;
                currentEntries.gameObject.SetActive(true);
                UpdateEntries();
                break;
            }
        }
        // Each of the three upgrade ids reveals its own premium entry; "donate" and unknown ids
        // leave all three hidden.
        switch (entriesId)
        {
            case "safeUpgrades": premium_cell.gameObject.SetActive(true); break;
            case "billUpgrades": premium_press.gameObject.SetActive(true); break;
            case "passiveUpgrades": premium_mall.gameObject.SetActive(true); break;
            case "donate": break;
        }
        // Rounds the group's y up to a multiple of the 0.9 row height so the rows line up; y = 1.0
        // becomes ceil(1.11) * 0.9 = 1.8, and 0 stays 0.
        currentEntries.localPosition = new Vector3(currentEntries.localPosition.x, Mathf.Ceil(currentEntries.localPosition.y / 0.9f) * 0.9f, currentEntries.localPosition.z);
    }

    /// <summary>
    /// The texts are set before the group switch; SetEntries then refreshes the new group's
    /// entries.
    /// </summary>
    public void InitMenu(string menuName, string menuDescription, string entriesId)
    {
        menuNameText.text = menuName;
        menuDescriptionText.text = menuDescription;
        SetEntries(entriesId);
    }

    /// <summary>
    /// Acts only on Released events. While the tutorial blocks raycasts, only its target button or
    /// its close button gets through, and pressing either one advances the tutorial before the
    /// normal action runs.
    /// </summary>
    protected override void ButtonHandler(string buttonId, Button.ButtonEventType eventType)
    {
        if (eventType == Button.ButtonEventType.Released)
        {
            Debug.Log("ButtonHandler release " + buttonId);
            if (TutorialPlayer.instance.blockRayCast)
            {
                Debug.Log("in tutor release");
                if (TutorialPlayer.instance.buttonIdToHit != buttonId && TutorialPlayer.instance.closeButtonId != buttonId)
                {
                    return;
                }
                else if (TutorialPlayer.instance.buttonIdToHit == buttonId || TutorialPlayer.instance.closeButtonId == buttonId)
                {
                    TutorialPlayer.instance.Hit();
                }
            }

            Debug.Log("ButtonHandler release 2" + buttonId);
            switch (buttonId)
            {
                case "inviteFriendFB":
                    GameController.instance.CloseGeneralMenu(true);
                    break;
                case "inviteFriendVK":
                    LorsatoVkController.instance.InviteFriends();
                    GameController.instance.CloseGeneralMenu(true);
                    break;
                case "joinGroupVK":
                    LorsatoVkController.instance.JoinGroup();
                    GameController.instance.CloseGeneralMenu(true);
                    break;
                case "loginVK":
                    // When not logged in, UpdateEntries is queued to run after login so the
                    // entries reflect the new state; otherwise the button logs out. In both cases
                    // the menu closes.
                    if (!LorsatoVkController.instance.IsLoggedIn())
                        LorsatoVkController.instance.DoOnLoggedIn(() => UpdateEntries());
                    else
                        LorsatoVkController.instance.vk.Logout();

                    GameController.instance.CloseGeneralMenu(false);
                    break;
                case "achievements":
                    AchievementController.inst.ShowAchievements();
                    break;
                case "liderboards":
                    AchievementController.inst.ShowLeaderboards();
                    break;
                // Each paid item follows the same pattern: CheckPurchase must allow it, then the
                // store purchase is requested and InitiatePurchase is called straight after.
                case "lotsOfMoney":
                    if (GlobalStat.inst.CheckPurchase())
                    {
                        LorsatoOpenIABManager.Purchase("com.minevex.oligarch2.bigcash");
                        GlobalStat.inst.InitiatePurchase();
                    }
                    break;
                case "twenty_Revenue":
                    {
                        // While the tutorial is unplayed, the first grant is free and clears
                        // free_mmm; otherwise it can be bought only while
                        // twenty_revenue_end_time_list is empty.
                        if (GlobalStat.inst.tutor_played == 0 && GlobalStat.inst.free_mmm)
                        {
                            GlobalStat.inst.mmm = true;
                            GlobalStat.inst.free_mmm = false;
                        }
                        else if (GlobalStat.inst.CheckPurchase() && GlobalStat.inst.twenty_revenue_end_time_list.Count == 0)
                        {
                            LorsatoOpenIABManager.Purchase("com.minevex.oligarch2.mmm");
                            GlobalStat.inst.InitiatePurchase();
                        }
                    }
                    break;
                case "cutaMelon":
                    Debug.Log("ButtonHandler cutaMelon");
                    if (GlobalStat.inst.CheckPurchase())
                    {
                        Debug.Log("ButtonHandler cutaMelon purchase");
                        LorsatoOpenIABManager.Purchase("com.minevex.oligarch2.cut_a_melon");
                        GlobalStat.inst.InitiatePurchase();
                    }
                    break;
                case "doubleMoney":
                    if (GlobalStat.inst.CheckPurchase())
                    {
                        LorsatoOpenIABManager.Purchase("com.minevex.oligarch2.doublecash");
                        GlobalStat.inst.InitiatePurchase();
                    }
                    break;
                case "lottery":
                    if (GlobalStat.inst.CheckPurchase())
                    {
                        LorsatoOpenIABManager.Purchase("com.minevex.oligarch2.lottery");
                        GlobalStat.inst.InitiatePurchase();
                    }
                    break;
                case "cell":
                    if (GlobalStat.inst.CheckPurchase())
                    {
                        LorsatoOpenIABManager.Purchase("com.minevex.oligarch2.cell");
                        GlobalStat.inst.InitiatePurchase();
                    }
                    break;
                case "mall":
                    if (GlobalStat.inst.CheckPurchase())
                    {
                        LorsatoOpenIABManager.Purchase("com.minevex.oligarch2.tcgold");
                        GlobalStat.inst.InitiatePurchase();
                    }
                    break;
                case "press":
                    if (GlobalStat.inst.CheckPurchase())
                    {
                        LorsatoOpenIABManager.Purchase("com.minevex.oligarch2.moneypress");
                        GlobalStat.inst.InitiatePurchase();
                    }
                    break;
                case "doubleRevenue":
                    if (GlobalStat.inst.CheckPurchase())
                    {
                        // Exceptions from this purchase go to ScreenLog instead of leaving the
                        // handler.
                        try
                        {
                            LorsatoOpenIABManager.Purchase("com.minevex.oligarch2.doublespeed");
                            GlobalStat.inst.InitiatePurchase();
                        }
                        catch (System.Exception e)
                        {
                            ScreenLog.AddMessage(e.ToString());
                        }
                    }
                    break;
                case "playscape":
                    break;
                case "startOver":
                    // Progress is reset first, then the visuals are redrawn from the reset state,
                    // then the event is reported.
                    GlobalStat.inst.ResetProgress();
                    GameController.instance.UpdateVisuals();
                    AnalyticsController.Instance.SendGameStartOver();
                    break;
                case "soundSwitch":
                    GameController.instance.ToggleSound();
                    // Entries are refreshed so the sound entry shows the new setting.
                    UpdateEntries();
                    break;
                case "watchVideo":
                    AdsManager.instance.ShowVideo();
                    break;
                case "closeButton":
                    Disappear();
                    // activeMenu on the scene's GameController is switched back to PlayWindow.
                    var gameController = FindObjectOfType<GameController>();
                    gameController.activeMenu = GameController.ActiveMenu.PlayWindow;
                    break;
                default:
                    // Any other id is an upgrade button of the form prefix_index; for example,
                    // "su_2" buys safe upgrade 2. The part after the underscore must parse as an
                    // integer, and an unknown prefix falls back to a bill upgrade.
                    Debug.Log(buttonId);
                    var buttonStats = buttonId.Split('_');
                    var upgradeType = GlobalStat.UpgradeType.Bill;
                    switch (buttonStats[0])
                    {
                        case "pu": upgradeType = GlobalStat.UpgradeType.Passive; break;
                        case "su": upgradeType = GlobalStat.UpgradeType.Safe; break;
                        case "bu": upgradeType = GlobalStat.UpgradeType.Bill; break;
                    }
                    if (GlobalStat.inst.BuyUpgrade(int.Parse(buttonStats[1]), upgradeType))
                    {
                        // Bill upgrades also redraw the holder, the bill and the city.
                        if (buttonStats[0] == "bu")
                        {
                            GameController.instance.UpdateHolder();
                            GameController.instance.UpdateBill();
                            GameController.instance.UpdateCity();
                        }
                        UpdateEntries();
                        {
                            // The next-level price grows by a factor of 1.3 per level owned: a
                            // base price of 100 at level 3 gives (int)(100 * 1.3^2) = 169.
                            var price = 0;
                            switch (upgradeType)
                            {
                                case GlobalStat.UpgradeType.Passive: price = (int)(GlobalStat.passiveUpgrades[int.Parse(buttonStats[1])].price * Mathf.Pow(1.3f, GlobalStat.inst.GetUpgradeLevel(int.Parse(buttonStats[1]), upgradeType) - 1)); Debug.Log("pro-" + price); break;
                                case GlobalStat.UpgradeType.Safe: price = (int)(GlobalStat.safeUpgrades[int.Parse(buttonStats[1])].price * Mathf.Pow(1.3f, GlobalStat.inst.GetUpgradeLevel(int.Parse(buttonStats[1]), upgradeType) - 1)); Debug.Log("pro-" + price); break;
                                case GlobalStat.UpgradeType.Bill: price = (int)(GlobalStat.billUpgrades[int.Parse(buttonStats[1])].price * Mathf.Pow(1.3f, GlobalStat.inst.GetUpgradeLevel(int.Parse(buttonStats[1]), upgradeType) - 1)); Debug.Log("pro-" + price); break;
                            }
                        }
                    }
                    else
                    {
                        // When the upgrade can't be bought, packs 0, 1 and 2 are tried in order.
                        // The first pack whose bequest reward passes CheckUpgrade opens
                        // MoreMoneyWindow for that pack; if none passes, nothing is shown.
                        System.Func<int, bool> ifBequestWindow = (pack) => GlobalStat.inst.CheckUpgrade(int.Parse(buttonStats[1]), upgradeType, GlobalStat.inst.GetBequestReward(pack));

                        for (int i = 0; i < 3; i++)
                        {
                            if (ifBequestWindow(i))
                            {
                                var windowManager = FindObjectOfType<WindowManager>();
                                var window = windowManager.GetWindow<MoreMoneyWindow>();
                                    window.Init(i);
                                windowManager.ShowWindow(window);
                                break;
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Slides the menu down over 0.4 s and then snaps it to the hidden position, because the last
    /// loop frame stops short of ratio 1; after that it deactivates the object. isMoving blocks
    /// Appear and Disappear meanwhile.
    /// </summary>
    IEnumerator DisappearingCoroutine()
    {
        isMoving = true;

        float startTime = Time.time;
        float processTime = 0.4f;
        float deltaTime = 0;
        while (deltaTime < processTime)
        {
            float ratio = deltaTime / processTime;
            transform.localPosition = Vector3.Lerp(defaultPosition, hiddenPosition, ratio);

            yield return null;
            deltaTime = Time.time - startTime;
        }
        transform.localPosition = hiddenPosition;
        gameObject.SetActive(false);

        isMoving = false;
    }

    /// <summary>
    /// Same timing as DisappearingCoroutine in reverse; it ends exactly on defaultPosition and
    /// leaves the object active.
    /// </summary>
    IEnumerator AppearingCoroutine()
    {
        isMoving = true;

        float startTime = Time.time;
        float processTime = 0.4f;
        float deltaTime = 0;
        while (deltaTime < processTime)
        {
            float ratio = deltaTime / processTime;
            transform.localPosition = Vector3.Lerp(hiddenPosition, defaultPosition, ratio);

            yield return null;
            deltaTime = Time.time - startTime;
        }
        transform.localPosition = defaultPosition;

        isMoving = false;
    }

    /// <summary>
    /// A linear slide over 0.2 s from wherever the list is now toward destination; it is driven by
    /// elapsed time, so its length does not depend on frame rate.
    /// </summary>
    IEnumerator MoveEntriesCoroutine(Vector3 destination)
    {
        var startPosition = currentEntries.localPosition;

        float startTime = Time.time;
        float processTime = 0.2f;
        float deltaTime = 0;
        while (deltaTime < processTime)
        {
            currentEntries.localPosition = Vector3.Lerp(startPosition, destination, deltaTime / processTime);

            yield return null;
            deltaTime = Time.time - startTime;
        }
    }

    /// <summary>
    /// Lets the list coast: the speed is clamped to ±4 and multiplied by 0.8 each frame until it is
    /// 0.051 or less, which from 4 takes twenty frames. Reaching 0.9 past either bound stops the
    /// list there, and ReturnEntries then springs it back if it is out of range.
    /// </summary>
    IEnumerator MoveEntriesInertiaCoroutine(float inertia)
    {
        if (Mathf.Abs(inertia) > 4f)
            inertia = inertia > 0 ? 4 : -4;
        while (Mathf.Abs(inertia) > 0.051f)
        {
            // Translate moves along the list's own axes by one step per frame, so the coasting
            // distance depends on frame rate.
            currentEntries.Translate(new Vector3(0, inertia));
            var entriesPos = currentEntries.localPosition;
            if (entriesPos.y > maxEntriesY + 0.9f)
            {
                currentEntries.localPosition = new Vector3(entriesPos.x, maxEntriesY + 0.9f, entriesPos.z);
                break;
            }
            if (entriesPos.y < minEntriesY - 0.9f)
            {
                currentEntries.localPosition = new Vector3(entriesPos.x, minEntriesY - 0.9f, entriesPos.z);
                break;
            }
            yield return null;
            inertia *= 0.8f;
        }
        ReturnEntries();
    }
    /// <summary>
    /// True only while an appear or disappear slide is running.
    /// </summary>
    public bool isMoving = false;
}

/// <summary>
/// Text setters that look up a child TextMesh by path on every call; if the child entryName,
/// entryStatus or button/entryStatus is missing, the call throws.
/// </summary>
public class MenuEntry : MonoBehaviour
{
    public void SetIcon(Sprite icon)
    {
    }

    public void SetEntryName(string entryName)
    {
        var entryText = transform.Find("entryName").GetComponent<TextMesh>();
        entryText.text = entryName;
    }

    public void SetEntryStatus(string entryStatus)
    {
        var statusText = transform.Find("entryStatus").GetComponent<TextMesh>();
        statusText.text = entryStatus;
    }

    public void SetButtonPrice(string buttonPrice)
    {
        var statusText = transform.Find("button/entryStatus").GetComponent<TextMesh>();
        statusText.text = buttonPrice;
    }
}

/// <summary>
/// Shows the money value as a row of Counter objects, one per character, cloned from counterSample
/// and laid out right to left so the row stays centred. The counters list is created in Start, so
/// UpdateCounter must not run before Start.
/// </summary>
public class MoneyCounter : MonoBehaviour
{
    public GameObject counterSample;
    private List<Counter> counters;

    /// <summary>
    /// The last string shown; UpdateCounter skips all work when the new string equals it, and since
    /// it starts empty the first update always builds the row.
    /// </summary>
    private string currentValue = string.Empty;

    // Use this for initialization
    void Start()
    {
        counters = new List<Counter>();
    }

    /// <summary>
    /// Grows or shrinks the pool at its end to match quantity, then places characters leftward from
    /// the rightmost one at x = 0. Chars is the number of trailing suffix letters.
    /// </summary>
    void SetCountersNumber(int quantity, int Chars = 0)
    {
        if (counters.Count < quantity)
        {
            while (counters.Count < quantity)
            {
                var newCounter = (Instantiate(counterSample) as GameObject).GetComponent<Counter>();
                counters.Add(newCounter);
                newCounter.transform.parent = transform;
                newCounter.transform.localScale = Vector3.one;
                newCounter.transform.localPosition = new Vector3(0.27f * (counters.Count - 1), 0, 0);
            }
        }
        else if (counters.Count > quantity)
        {
            while (counters.Count > quantity)
            {
                var counter = counters[counters.Count - 1];
                counters.RemoveAt(counters.Count - 1);
                Destroy(counter.gameObject);
            }
        }

        float Shift = 0;
        // Plain numbers use 0.27 per digit, with a wider 0.32 gap after each group of three from
        // the right. For "1234567", the digits 7, 6 and 5 sit at 0, -0.27 and -0.54, and the 4
        // sits at -0.86.
        if (Chars == 0)
            for (int i = counters.Count - 1; i >= 0; i--)
            {
                counters[i].transform.localPosition = new Vector3(Shift, 0, 0);
                if (i > 0)
                {
                    int j = quantity - i;
                    if (j > 0 && j % 3 == 0) Shift -= 0.32f; else Shift -= 0.27f;
                }
            }
        else
        {
            // Suffixed numbers place the suffix letters first, then one 0.32 gap, then digits
            // evenly at 0.27 with no grouping; "125K" puts K at 0 and the digits at -0.32, -0.59
            // and -0.86.
            for (int i = 0; i < Chars; i++)
            {
                counters[counters.Count - 1 - i].transform.localPosition = new Vector3(Shift, 0, 0);
                if (i + 1 == Chars) Shift -= 0.32f; else Shift -= 0.27f;
            }
            for (int i = counters.Count - 1 - Chars; i >= 0; i--)
            {
                counters[i].transform.localPosition = new Vector3(Shift, 0, 0);
                if (i > 0)
                    Shift -= 0.27f;
            }
        }
        // Shift now equals the x of the leftmost character, so offsetting by half of it centres
        // the row; "125K" lands at x = 0.43.
        transform.localPosition = new Vector3(-0.5f * Shift, 3.7f, 8.5f);
    }

    public void UpdateCounter()
    {
        string newValue = string.Empty;
        // Values whose absolute size is below 10^12 show as rounded whole numbers; larger ones use
        // Utils.GetNumberRepresentation.
        if (System.Math.Abs(GlobalStat.inst.money) < Mathf.Pow(10, 12))
        {
            newValue = System.Math.Round(GlobalStat.inst.money).ToString();
        }
        else 
        {
            newValue = Utils.GetNumberRepresentation(GlobalStat.inst.money);
        }
        if (currentValue.Equals(newValue))
            return;
        currentValue = newValue;
        int Chars = 0;
        // Counts the trailing B, K or M characters, which SetCountersNumber lays out separately.
        for (; CheckSymbol(currentValue[currentValue.Length - 1 - Chars]); Chars++) ;
        SetCountersNumber(currentValue.Length, Chars);
        for (int i = 0; i < currentValue.Length; i++)
        {
            counters[i].SetText(currentValue[i].ToString());
        }
    }
    private bool CheckSymbol(char s)
    {
        if (s == 'B' || s == 'K' || s == 'M')
            return true;
        else return false;
    }
}

/// <summary>
/// Floats upward in three timed phases: fast for 0.4 s, slow for 0.5 s, then fast for 0.4 s, after
/// which it destroys itself. The speed is per frame, so at 60 fps it rises about 24 × 0.05 + 30 ×
/// 0.02 + 24 × 0.05 = 3 units.
/// </summary>
public class PopMult : MonoBehaviour {

	/// <summary>
	/// Applies a uniform scale before the motion starts.
	/// </summary>
	public void Init(float scale = 1f)
	{
		transform.localScale = new Vector3(scale, scale, scale);
		StartCoroutine(ShowCoroutine());
	}

	IEnumerator ShowCoroutine()
	{
		float startTime = Time.time;
		float processTime = 0.4f;
		float deltaTime = 0;
		float speed = 0.05f;
		while (deltaTime < processTime)
		{
			transform.Translate(Vector3.up * speed);

			yield return null;
			deltaTime = Time.time - startTime;
		}

		startTime = Time.time;
		processTime = 0.5f;
		deltaTime = 0;
		speed = 0.02f;
		while (deltaTime < processTime)
		{
			transform.Translate(Vector3.up * speed);

			yield return null;
			deltaTime = Time.time - startTime;
		}

		startTime = Time.time;
		processTime = 0.4f;
		deltaTime = 0;
		speed = 0.05f;
		while (deltaTime < processTime)
		{
			transform.Translate(Vector3.up * speed);
			
			yield return null;
			deltaTime = Time.time - startTime;
		}
		Destroy(gameObject);
	}
}

/// <summary>
/// Same three-phase rise as PopMult, with the text fading in during the first phase and out during
/// the last, before the object destroys itself.
/// </summary>
public class PopText : MonoBehaviour
{
    private TextMesh text;
    private void Awake()
    {
        text = GetComponent<TextMesh>();
        if (null == text)
        {
            text = new TextMesh();
        }
        // Starts fully transparent, so nothing shows before Init.
        text.color = Color.clear;
    }
    public void Init(string message, float scale = 1f)
    {
        text.text = message;
        transform.localScale = new Vector3(scale, scale, scale);
        StartCoroutine(ShowCoroutine());
    }
    /// <summary>
    /// Keeps the existing text and only scales and animates it.
    /// </summary>
    public void Init(float scale = 1f)
    {
        transform.localScale = new Vector3(scale, scale, scale);
        StartCoroutine(ShowCoroutine());
    }
    IEnumerator ShowCoroutine()
    {
        float startTime = Time.time;
        float processTime = 0.4f;
        float deltaTime = 0;
        float speed = 0.05f;
        while (deltaTime < processTime)
        {
            float ratio = deltaTime / processTime;

            text.color = Color.Lerp(new Color(1, 1, 1, 0), Color.white, ratio);
            transform.Translate(Vector3.up * speed);

            yield return null;
            deltaTime = Time.time - startTime;
        }

        startTime = Time.time;
        processTime = 0.5f;
        deltaTime = 0;
        speed = 0.02f;
        while (deltaTime < processTime)
        {
            transform.Translate(Vector3.up * speed);

            yield return null;
            deltaTime = Time.time - startTime;
        }

        startTime = Time.time;
        processTime = 0.4f;
        deltaTime = 0;
        speed = 0.05f;
        while (deltaTime < processTime)
        {
            float ratio = deltaTime / processTime;

            text.color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), ratio);
            transform.Translate(Vector3.up * speed);

            yield return null;
            deltaTime = Time.time - startTime;
        }
        Destroy(gameObject);
    }
}
