/*
 * Drives the main play screen of a swipe-money game: it turns a drag on the bill sprite into a
 * thrown bill, credits income scaled by a combo multiplier, ticks passive income, spawns falling
 * money drops and toggles the upgrade menus. Input reaches InputHandler, which calls StartGrip and
 * then either SendMoney (dragged far enough up) or ReleaseMoney (let go early). SendMoney updates
 * the combo and passes control to AddBillMoney, which raises the multiplier and credits
 * GlobalStat. Update runs a one-second statistics tick, a half-second passive tick and drop
 * spawning. Coroutines started in Start keep the multiplier decaying, the city speed in step and
 * achievements reported. The multiplier, currentCombo and activeMenu fields are shared by all
 * these paths, and GlobalStat.inst holds the persistent money and counters.
 */
using Assets;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class GameController : SceneController {

    /// <summary>
    /// activeMenu holds one of these values; PlayWindow is the only one in which a new grip can
    /// start, and the menu buttons switch between it and the upgrade and donate values.
    /// </summary>
    public enum ActiveMenu { PlayWindow, SafeUpgrades, BillUpgrades, PassiveUpgrades, Donate, SafeMenu, WheelMenu, RateMenu }
    static class Constants {
        /// <summary>
        /// Bill positions are local to content when content is set; Y grows upward, so dragging
        /// lifts the bill from Y = -1.3.
        /// </summary>
        public static readonly Vector3 defaultBillPosition = new Vector3(0f, -1.3f, 5f);
        public static readonly Vector3 finalBillPosition = new Vector3(0, 7, 2f);
        /// <summary>
        /// World-space height the drag must rise above its starting touch point before the bill is
        /// thrown.
        /// </summary>
        public static readonly float moneyBillDistance = 0.8f;
        /// <summary>
        /// Both values are seconds between throws. While the multiplier is above 1, a combo
        /// survives only gaps shorter than makecomboSwipeTime; at 1 the looser staycomboSwipeTime
        /// applies.
        /// </summary>
        public static readonly float makecomboSwipeTime = 0.33f;
        public static readonly float staycomboSwipeTime = 0.5f;
        public static readonly int multipliedClick = 100;
        /// <summary>
        /// Seconds between statistic ticks in Update; the interval totals are divided by it to get
        /// per-second rates.
        /// </summary>
        public static readonly float timedUpdateInterval = 1f;
        /// <summary>
        /// Every 0.5 s, passiveIncome × 0.5 is credited, so passiveIncome acts as a per-second
        /// figure.
        /// </summary>
        public static readonly float passiveIncomeInterval = 0.5f;
        public static readonly float achieveUpdateInterval = 5f;
        public static readonly Vector3 cityPosition = new Vector3(0f, 2.5f, 9f);
    }

    /// <summary>
    /// Bill multiplier applied in AddBillMoney. The code only sets it to 1, 2, 3, 5 or 20, and 20
    /// (the golden mode) is exempt from the idle reset.
    /// </summary>
    public int multiplier = 1;
    public ActiveMenu activeMenu;
    static GameController _instance;
    /// <summary>
    /// Found with FindObjectOfType on first access and then cached; Unity's overloaded null check
    /// makes a destroyed instance trigger a fresh search.
    /// </summary>
    public static GameController instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<GameController>();
            }
            return _instance;
        }
    }

    private bool menuOpened {
        get {
            return activeMenu != ActiveMenu.PlayWindow;
        }
    }

    /// <summary>
    /// Seconds counted toward the rewarded-video offer. Starting at 540 means the first offer needs
    /// only 60 more seconds of non-tutorial play to pass the 600 threshold in Update.
    /// </summary>
    public float delayShowWindow = 9f * 60f;
    public Sprite billDefault;
    public Sprite billGripped;
    public TextMesh incomeText;
    public GameObject billSample;
    public GameObject goldBillSample;
    public GeneralMenu generalMenu;
    public SafeScreenController safeScreen;
    public RateScreenController rateScreen;
    public SpriteRenderer holder;
    public MoneyCounter moneyCounter;
    public BucketController bucket;
    public MoneyPack packSprite;
    public Transform content;
    public SpriteRenderer topBack;
    public bool tutorial;
    public bool analytics;
    public Transform mmm_countdown_5s;
    public Transform mmm_countdown_60s;
    public GameObject popTextSample;
    public static string deviceName;
    public static string countryName;



    public LorsatoOpenIABManager market;
    public Material pinchMaterial;
    public Material defaultMaterial;

    private SpriteRenderer city;
    /// <summary>
    /// Spacing between drop spawns: 6 allowed drops give 0.2 s. When maxMoneyDrops is 0, Update
    /// never reads this, because its count test is evaluated first.
    /// </summary>
    private float dropSpawnTime { get { return 1.2f / maxMoneyDrops; } }

    private GameObject billInstance;
    public GameObject dropSample0;
    public GameObject dropSample1;
    public GameObject mmmDrop0;
    public GameObject mmmDrop1;
    public GameObject goldDrop;
    public GameObject diamondDrop;
    public GameObject smult_x2;
    public GameObject smult_x3;
    public GameObject smult_x5;
    public GameObject smult_x20;
    public GameObject mult_X2;
    public GameObject mult_X3;
    public GameObject mult_X5;
    public GameObject mult_MMM;
    /// <summary>
    /// maxMoneyDrops is recomputed every frame in Update. dropsCount is the number of live drops;
    /// it rises in SpawnMoneyDrop and falls only in DestroyMoneyDrop.
    /// </summary>
    private int maxMoneyDrops;
    private int dropsCount;
    private float lastDropSpawned;
    /// <summary>
    /// Time of the last throw; SendMoney measures combo gaps from it, and SetCitySpeed uses it for
    /// the idle reset.
    /// </summary>
    [HideInInspector]
    public float lastSwipeTime;
    /// <summary>
    /// Throws in the current combo chain; it is reset whenever a gap is too long and whenever the
    /// multiplier steps up.
    /// </summary>
    [HideInInspector]
    public int currentCombo;
    private int multipliedClickCounter;
    /// <summary>
    /// intervalSwipes counts throws since the last tick; swipeRate is the per-second rate from the
    /// last completed tick.
    /// </summary>
    private int intervalSwipes;
    private float swipeRate;
    private float achieveUpdateTime;

    /// <summary>
    /// timedUpdateTime marks the start of the current tick and intervalIncome collects bill money
    /// within it. calculatedIncome is the last tick's per-second bill income shown in incomeText.
    /// </summary>
    private double timedUpdateTime;
    private double intervalIncome;
    private double calculatedIncome;
    private float passiveIncomeTime;
    private float lastUpdateTime;
    /// <summary>
    /// grip is true from StartGrip until SendMoney or the touch ends. gold_bill marks that the gold
    /// bill is on screen. goldbill_cooldown blocks new gold bills until GoldBillMMM finishes.
    /// </summary>
    private bool grip;
    private bool gold_bill;
    private bool goldbill_cooldown;
    /// <summary>
    /// World point where the touch began; drag deltas are measured from it, not from the bill.
    /// </summary>
    private Vector2 gripWorldPosition;
    private Camera mainCamera;

    public UIHidder BoottomUIHider;
    public UIHidder TopUIHider;
    public Transform Bucket;

    public ParticleSystem goldCash;
    public CityNode cityNode;
    private float checkDelay;

    private void Start() {
        last_tap_time = Utils.GetCurrentTime() - tapTimeout;
        InputManager.instance.inputEvent.Add(InputHandler);
        AutoRegisterButtons();
        Application.runInBackground = true;

        mainCamera = Camera.main;
        // This bill is replaced a few lines below by UpdateBill, which destroys it and clones
        // billSample again with the current sprite.
        billInstance = Instantiate(billSample) as GameObject;
        if (content) {
            billInstance.transform.parent = content;
            billInstance.transform.localScale = Vector3.one;
        }
        billInstance.transform.localPosition = Constants.defaultBillPosition;

        moneyCounter.UpdateCounter();
        UpdateHolder();
        UpdateBill();
        LoadCity();
        UpdateBucket();
        GlobalStat.inst.lastAdShown = Time.time;

        this.gameObject.AddComponent<AdsManager>();
        this.gameObject.AddComponent<GCMTest>();

        CancelNotification();
        // The launch counter only grows while showRateApp is set; from the third such launch on,
        // every launch tries to open the rate screen.
        if (GlobalStat.inst.showRateApp) {
            GlobalStat.inst.launches++;
            if (GlobalStat.inst.launches >= 3) {
                OpenRateScreen();

            }
        }

        market = FindObjectOfType<LorsatoOpenIABManager>();
        // These coroutines run for the object's lifetime. Without SetCitySpeed, an x2 to x5
        // multiplier would not fall back after swiping stops.
        StartCoroutine(GlobalStat.inst.DoubleRevenueListCheck());
        StartCoroutine(GlobalStat.inst.TwentyRevenueListCheck());
        StartCoroutine(AchievementReporter());

        // The first tutorial run clears saved progress before it starts.
        if (tutorial && GlobalStat.inst.tutor_played == 0) {
            GlobalStat.inst.ClearProgress();
            TutorialPlayer.instance.StartTutor();
        }
        StartCoroutine(SetCitySpeed());
        BoottomUIHider.StartMultiplierWatcher();
        TopUIHider.StartMenuWatcher();
        AnalyticsController.Instance.GameLoadComplete();
    }

    private void CancelNotification() {
        LocalNotificationManager.CancelAllNotification();
    }
    /// <summary>
    /// Replaces all scheduled notifications with reminders after 1, 3, 7 and 14 days, plus a safe
    /// reminder when the safe has income.
    /// </summary>
    private void InitNotifications() {
        LocalNotificationManager.CancelAllNotification();
        LocalNotificationManager.SetNotification(GlobalStat.PushMessages.day1, 1 * 3600 * 24, GlobalStat.PushMessages.title);
        LocalNotificationManager.SetNotification(GlobalStat.PushMessages.day3, 3 * 3600 * 24, GlobalStat.PushMessages.title);
        LocalNotificationManager.SetNotification(GlobalStat.PushMessages.day7, 7 * 3600 * 24, GlobalStat.PushMessages.title);
        LocalNotificationManager.SetNotification(GlobalStat.PushMessages.day14, 14 * 3600 * 24, GlobalStat.PushMessages.title);
        if (GlobalStat.inst.bucketIncome > 0) {
            // Delay in the same units as the day offsets above, at 3600 per hour. For a safe that
            // is not full, fill time is (bucketSize - currentBucket) / bucketIncome hours: size
            // 100, current 40 and income 20 give 3 hours, or 10800. A full safe keeps the one-hour
            // default.
            int hours = 3600;
            if (GlobalStat.inst.currentBucket < GlobalStat.inst.bucketSize)
                hours = Mathf.RoundToInt((float)((GlobalStat.inst.bucketSize - GlobalStat.inst.currentBucket) / GlobalStat.inst.bucketIncome) * 3600f);
            LocalNotificationManager.SetNotification(GlobalStat.PushMessages.safe, hours, GlobalStat.PushMessages.title);
        }
    }

    /// <summary>
    /// Re-reads the displayed state from GlobalStat. UpdateBill inside it replaces the object held
    /// in billInstance.
    /// </summary>
    public void UpdateVisuals() {
        moneyCounter.UpdateCounter();
        UpdateHolder();
        UpdateBill();
        LoadCity();
        UpdateBucket();
    }

    public float tapTimeout;
    float last_tap_time;
    private void InputHandler(InputEventDescriptor inputEvent) {
        // A tutorial ray block returns before the used check and before last_tap_time is updated.
        if (TutorialPlayer.instance.blockRayCast)
            return;

        // Every input not blocked by the tutorial sets AdsManager.TimeWait to 15, which is above
        // the below-10 value the video offer in Update requires.
        AdsManager.TimeWait = 15f;
        if (inputEvent.used)
            return;

        switch (inputEvent.type) {
            case InputEventDescriptor.Type.InputStart:
                // A grip can only start on the play window; once started, moves and the release
                // are handled even if a menu has since opened.
                if (!menuOpened)
                    StartGrip(inputEvent.inputPosition);
                break;
            case InputEventDescriptor.Type.InputChanged:
                if (grip) {
                    Vector2 currentGripWorldPosition = mainCamera.ScreenToWorldPoint(inputEvent.inputPosition);
                    Vector2 gripDelta = currentGripWorldPosition - gripWorldPosition;

                    // Only upward drag moves the bill, and only along Y; the horizontal part is
                    // used just for the throw direction.
                    if (gripDelta.y > 0)
                        billInstance.transform.localPosition = Constants.defaultBillPosition + new Vector3(0, gripDelta.y);

                    // Crossing the threshold throws the bill. SendMoney clears grip, so later
                    // moves in the same touch do nothing and InputEnd skips ReleaseMoney.
                    if (gripDelta.y > Constants.moneyBillDistance) {
                        SendMoney(gripDelta.x);
                    }
                }
                break;
            case InputEventDescriptor.Type.InputEnd:
                // If grip is still true here, the bill was let go below the threshold; it springs
                // back, and countr records the aborted pull.
                if (grip) {
                    GlobalStat.inst.countr++;
                    ReleaseMoney();
                }
                break;
            default:
                // Any other event type is rewritten to InputEnd on the descriptor object.
                inputEvent.type = InputEventDescriptor.Type.InputEnd;
                break;
        }
        last_tap_time = Utils.GetCurrentTime();
    }


    public void UpdateHolder() {
        // The holder sprite name is the holder number capped at 19, an underscore, and the
        // lowercased bill size text; number 25 uses 19. The sprite must exist under
        // Resources/Textures/MoneyHolders.
        var num = GlobalStat.inst.currentHolderNumber >= 19 ? 19 : GlobalStat.inst.currentHolderNumber;
        var name = num.ToString() + "_" + Utils.GetNumberRepresentation(GlobalStat.inst.GetCurrentBillSize()).ToLower();
        holder.sprite = Resources.Load<Sprite>("Textures/MoneyHolders/" + name);
    }

    public void UpdateBill() {
        // The index is clamped into billNames, and each entry must contain an underscore. For an
        // entry "a_b", the bill sprite path is Textures/money/defaulta/b-a, and the drops are
        // dropa/b-1 and dropa/b-2.
        var num = Mathf.Clamp(GlobalStat.inst.GetBillNumber(), 0, GlobalStat.billNames.Length - 1);
        var parts = GlobalStat.billNames[num].Split('_');
        billDefault = Resources.Load<Sprite>("Textures/money/default" + parts[0] + "/" + parts[1] + "-" + parts[0]);
        packSprite.UpdateSprite(billDefault);

        // Writing the sprite into billSample matters because SendMoney clones billSample for every
        // new bill, so the change lasts past this instance.
        billSample.GetComponent<SpriteRenderer>().sprite = billDefault;
        if (billInstance)
            Destroy(billInstance);

        billInstance = Instantiate(billSample) as GameObject;
        if (content) {
            billInstance.transform.parent = content;
            billInstance.transform.localScale = Vector3.one;
        }
        billInstance.transform.localPosition = Constants.defaultBillPosition;

        dropSample0.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/money/drop" + parts[0] + "/" + parts[1] + "-1");
        dropSample1.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/money/drop" + parts[0] + "/" + parts[1] + "-2");
    }
    /// <summary>
    /// Only the current instance is swapped; billSample keeps the normal sprite, so the bill after
    /// the gold one is normal again.
    /// </summary>
    public void SetGoldBill() {
        if (billInstance)
            Destroy(billInstance);
        billInstance = Instantiate(goldBillSample) as GameObject;
        if (content) {
            billInstance.transform.parent = content;
            billInstance.transform.localScale = Vector3.one;
        }
        billInstance.transform.localPosition = Constants.defaultBillPosition;
    }

    public void LoadCity() {

        // Level 0 leaves cityNode untouched at load, whereas UpdateCity passes any level,
        // including 0.
        if (GlobalStat.inst.currentCityLevel == 0)
            return;
        cityNode.SetCityLevel(GlobalStat.inst.currentCityLevel);
    }

    public void UpdateCity() {
        cityNode.SetCityLevel(GlobalStat.inst.currentCityLevel);
    }

    /// <summary>
    /// Fades the new renderer's alpha from 0 to 1 over one second, snaps it to white, then destroys
    /// the previous city object and keeps the new one in city.
    /// </summary>
    private IEnumerator UpdateCityLevel(SpriteRenderer cityRenderer) {
        float startTime = Time.time;
        float processTime = 1.0f;
        float deltaTime = 0.0f;
        while (deltaTime < processTime) {
            float ratio = deltaTime / processTime;
            cityRenderer.color = Color.Lerp(new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), ratio);
            yield return null;
            deltaTime = Time.time - startTime;
        }
        cityRenderer.color = Color.white;

        if (city) {
            Destroy(city.gameObject);
        }

        city = cityRenderer;
    }

    public void ToggleSound() {
        GlobalStat.inst.soundEnabled = !GlobalStat.inst.soundEnabled;
    }

    /// <summary>
    /// Returns true only when all three conditions hold and rateScreen.Appear succeeds; activeMenu
    /// then becomes RateMenu, which stops new grips.
    /// </summary>
    public bool OpenRateScreen() {
        Debug.Log("RateScreenController.TryShowRateUsWindow 4" + GlobalStat.inst.needShowRateApp);
        if (GlobalStat.inst.needShowRateApp && !GlobalStat.inst.mmm && rateScreen.Appear()) {
            Debug.Log("RateScreenController.TryShowRateUsWindow 4");
            activeMenu = ActiveMenu.RateMenu;
            return true;
        }
        return false;
    }

    public void OpenSafeScreen() {
        if (safeScreen.Appear()) {
            activeMenu = ActiveMenu.SafeMenu;
        }
    }
    /// <summary>
    /// Sets PlayWindow whatever Disappear returns, and CloseMenu then refreshes the safe fill.
    /// </summary>
    public void CloseGeneralMenu(bool showInterstitial = true) {
        generalMenu.Disappear();
        CloseMenu();
    }
    public void CloseMenu() {
        activeMenu = ActiveMenu.PlayWindow;
        UpdateBucket();
    }
    /// <summary>
    /// Opens the safe upgrade list in generalMenu. InitMenu runs even when Appear returns false,
    /// while activeMenu changes only on success.
    /// </summary>
    public void ShowPoliticsMenu() {
        if (generalMenu.Appear()) {
            activeMenu = ActiveMenu.SafeUpgrades;
        }
        generalMenu.InitMenu(LocalizationManager.GetString("head_safe"), LocalizationManager.GetString("head_safe_desc"), "safeUpgrades");
    }
    protected override void ButtonHandler(string buttonId, Button.ButtonEventType eventType) {
        // While the tutorial waits for a bill throw, every button is blocked; a release shows the
        // locked message followed by the task's press count.
        if (TutorialPlayer.instance.waitforbill) {
            if (eventType == Button.ButtonEventType.Released)
                MessageScreen.ShowTextMessage(LocalizationManager.GetString("locked") + TutorialPlayer.instance.currentTask.pressCount.ToString() + "Р");
            return;
        }
        // The safe screen swallows all button events while it is the active menu.
        if (activeMenu == ActiveMenu.SafeMenu) {

            return;
        }
        if (eventType == Button.ButtonEventType.Released) {

            // Under tutorial ray blocking, only buttonIdToHit gets through; it first advances the
            // tutorial through Hit, and then its normal action below runs.
            if (TutorialPlayer.instance.blockRayCast) {
                if (TutorialPlayer.instance.buttonIdToHit != buttonId)
                    return;
                if (TutorialPlayer.instance.buttonIdToHit == buttonId)
                    TutorialPlayer.instance.Hit();
            }
            switch (buttonId) {

                case "tutorial0":
                    break;
                case "tutorial1":

                    break;
                case "promoBannerButton":
                    UnityEngine.Application.OpenURL("https://play.google.com/store/apps/details?id=com.minevex.escapefromalcatraz");
                    break;
                case "bannerClose":
                    break;

                case "caseButton":
                    // Each menu button toggles. Pressing it while its own menu is open closes
                    // generalMenu; otherwise generalMenu opens filled with the named list.
                    // activeMenu changes only when Disappear or Appear returns true.
                    if (menuOpened && activeMenu == ActiveMenu.PassiveUpgrades) {

                        if (generalMenu.Disappear()) {
                            activeMenu = ActiveMenu.PlayWindow;
                        }
                    } else if (generalMenu.Appear()) {
                        generalMenu.InitMenu(LocalizationManager.GetString("head_passive"), LocalizationManager.GetString("head_passive_desc"), "passiveUpgrades");
                        activeMenu = ActiveMenu.PassiveUpgrades;

                    }
                    break;

                case "safeButton":
                    if (menuOpened && activeMenu == ActiveMenu.SafeUpgrades) {

                        if (generalMenu.Disappear()) {
                            activeMenu = ActiveMenu.PlayWindow;
                        }
                    } else {
                        ShowPoliticsMenu();
                    }
                    break;
                case "abacusButton":
                    if (menuOpened && activeMenu == ActiveMenu.BillUpgrades) {

                        if (generalMenu.Disappear()) {
                            activeMenu = ActiveMenu.PlayWindow;
                        }
                    } else if (generalMenu.Appear()) {
                        generalMenu.InitMenu(LocalizationManager.GetString("head_bill"), LocalizationManager.GetString("head_bill_desc"), "billUpgrades");
                        activeMenu = ActiveMenu.BillUpgrades;

                    }
                    break;
                case "toiletButton":
                    if (menuOpened && activeMenu == ActiveMenu.Donate) {

                        if (generalMenu.Disappear()) {
                            activeMenu = ActiveMenu.PlayWindow;
                        }
                    } else if (generalMenu.Appear()) {
                        generalMenu.InitMenu(LocalizationManager.GetString("head_donate"), LocalizationManager.GetString("head_donate_desc"), "donate");
                        activeMenu = ActiveMenu.Donate;
                    }
                    break;
                case "safeScreenButton":
                    OpenSafeScreen();
                    break;
                case "leaderboardButton":
                    // When not signed in, the press only starts authentication and, on success,
                    // sends the user name to analytics; the leaderboard is shown on a later press.
                    if (Social.localUser.authenticated)
                        Social.ShowLeaderboardUI();
                    else Social.localUser.Authenticate((bool success) =>
                    {
                        Debug.Log("#LOGGING SOCIAL");
                        Debug.Log("#SOC " + Social.Active);
                        Debug.Log("LOGGING SOCIAL " + success);
                        if (success) {
                            Debug.Log("#SOC username " + Social.localUser.userName);
                            AnalyticsController.Instance.SendUserProfile(Social.localUser.userName, null, null);
                        }
                    });


                    break;

                default:
                    break;
            }
        }

    }

    /// <summary>
    /// Runs for 0.9 of a tick, so each fade ends before the next tick starts another. The last
    /// frame's ratio can fall short of 1, leaving the colour just before the target.
    /// </summary>
    IEnumerator changeColorCoroutine(Color color) {
        float processTime = Constants.timedUpdateInterval*0.9f;
        float startTime = Time.time;
        Color startColor = topBack.color;

        float deltaTime = 0;
        while (deltaTime < processTime) {
            float ratio = deltaTime / processTime;
            topBack.color = Color.Lerp(startColor, color, ratio);
            yield return null;
            deltaTime = Time.time - startTime;
        }
    }

    private void Update() {

        // Shown income per second is passive income plus the last tick's bill income.
        incomeText.text = string.Concat("&", Utils.GetNumberRepresentation(GlobalStat.inst.passiveIncome + calculatedIncome), " / ", LocalizationManager.GetString("sec"));

        if (Time.time - timedUpdateTime > Constants.timedUpdateInterval) {
            // With a one-second interval these divisions leave the totals unchanged; they turn
            // interval totals into per-second rates.
            calculatedIncome = intervalIncome/ Constants.timedUpdateInterval;
            timedUpdateTime = Time.time;
            intervalIncome = 0d;
            swipeRate = intervalSwipes / Constants.timedUpdateInterval;
            intervalSwipes = 0;

            // The top colour shifts from green at 0 throws per second to red at 7 or more; 3.5 per
            // second gives the midpoint.
            StartCoroutine(changeColorCoroutine(Color.Lerp(new Color(20f/255f, 117f/255f, 15f / 255f), new Color(219f/255f, 33f / 255f, 8f / 255f), Mathf.Clamp01(swipeRate/7f))));
            
                if (activeMenu != ActiveMenu.SafeMenu) {
                    UpdateBucket();
                }
            
        }
        // Drop budget: bill income gives up to 10 drops (full at 100/s) and passive income up to 5
        // (full at 200/s), and any non-zero share below one is raised to 1. Bill 50/s gives 5 and
        // passive 20/s gives 0.5 raised to 1, so maxMoneyDrops is 6 and one drop spawns every 0.2
        // s.
        float incomeDrops = Mathf.Clamp01((float)calculatedIncome / 100f)*10f;
        float passiveDrops = 5f*Mathf.Clamp01((float)GlobalStat.inst.passiveIncome / 200f);
        if(incomeDrops>0f && incomeDrops < 1f) {
            incomeDrops = 1f;
        }
        if (passiveDrops > 0f && passiveDrops < 1f) {
            passiveDrops = 1f;
        }
        
        maxMoneyDrops = ((int)incomeDrops + (int)passiveDrops);

        if (Time.time - passiveIncomeTime > Constants.passiveIncomeInterval) {
            passiveIncomeTime = Time.time;
            // Only curIncome is credited. The lines after it only add to statistics counters,
            // splitting just_passiveIncome into the share each bonus adds: just_passiveIncome 10
            // gives 5 per tick, one ads entry doubles it to 10, and money_inc_from_ads gains 5.
            double curIncome = GlobalStat.inst.passiveIncome * Constants.passiveIncomeInterval;
                GlobalStat.inst.AddMoney(curIncome);
                GlobalStat.inst.money_inc_passive += curIncome;
                double income = GlobalStat.inst.just_passiveIncome * Constants.passiveIncomeInterval;
                double prev = income;
                GlobalStat.inst.money_inc_passive_row += income;
                // Each stage multiplies by a float power (2 per list entry, 20 per twenty-revenue
                // entry, 1.3 per mall level) and records new minus previous as that source's gain.
                income = Mathf.Pow(2f, GlobalStat.inst.ads_revenue_end_time_list.Count) * income;
                GlobalStat.inst.money_inc_from_ads += income - prev;
                prev = income;
                income = Mathf.Pow(2f, GlobalStat.inst.double_revenue_end_time_list.Count) * income;
                GlobalStat.inst.money_inc_from_double_revenue += income - prev;
                prev = income;
                income = prev * Mathf.Pow(20f, GlobalStat.inst.twenty_revenue_end_time_list.Count);
                GlobalStat.inst.money_inc_mmm += income - prev;
                prev = income;
                income = prev * Mathf.Pow(1.3f, GlobalStat.inst.mall);
                GlobalStat.inst.money_inc_mall += income - prev;
                prev = income;
            
            moneyCounter.UpdateCounter();
        }

        // At most one drop spawns per frame, and only while live drops are below the budget.
        if (dropsCount < maxMoneyDrops && Time.time - lastDropSpawned > dropSpawnTime) {
            SpawnRandomDrop();
        }
        // checkDelay only counts down outside the tutorial, so the offer conditions are checked
        // about every 5 s of such play.
        if (checkDelay < 0) {
            checkDelay = 5;
            Debug.Log(delayShowWindow + " " + !GlobalStat.inst.doubleEarning + " " + (AdsManager.TimeWait < 10) + " " + !TutorialPlayer.instance.playing + " " + !WindowManager.AnyWindowShowed() + " " + AdToApp.AdToAppBinding.hasInterstitial("Rewarded") + " " + !AdToApp.AdToAppBinding.isInterstitialDisplayed());
            // The offer needs more than 600 s in delayShowWindow, no double earning, a low
            // AdsManager timer, no tutorial, no other window, and a "Rewarded" ad that is ready
            // but not showing. The callback passed to ShowWindow resets delayShowWindow to 0.
            if (delayShowWindow > 10 * 60
                        && !GlobalStat.inst.doubleEarning
                        && AdsManager.TimeWait < 10
                        && !TutorialPlayer.instance.playing
                        && !WindowManager.AnyWindowShowed()
                        && AdToApp.AdToAppBinding.hasInterstitial("Rewarded")
                        && !AdToApp.AdToAppBinding.isInterstitialDisplayed()) {
                ShowVideoWindow windowController = WindowManager.instance.GetWindow<ShowVideoWindow>();
                windowController.Show();
                WindowManager.instance.ShowWindow<ShowVideoWindow>(windowController, delegate (){
                    delayShowWindow = 0;
                });
            }
        }
        if (!TutorialPlayer.instance.playing) {
            checkDelay -= Time.deltaTime;
            delayShowWindow += Time.deltaTime;
        }
    }
    private void SpawnRandomDrop() {
        // Roll 0–99 against bounds shifted by the multiplier. At x1: below 58 is a normal drop
        // (58%), below 78 gold (20%), else diamond (22%). At x20 the bounds are 20 and 40, so
        // diamonds take 60%.
        int goldChance = Random.Range(0, 100);
        if (goldChance < 60 - multiplier * 2) {
            SpawnMoneyDrop(dropSample0, dropSample1);
        } else if (goldChance < 80 - multiplier * 2) {
            SpawnMoneyDrop(goldDrop, goldDrop);
        } else {
            SpawnMoneyDrop(diamondDrop, diamondDrop);
        }
    }

    private void SpawnMoneyDrop(GameObject drop0, GameObject drop1) {
        lastDropSpawned = Time.time;
        // drop0 is cloned with probability one half, or always when drop1 is null.
        GameObject dropInstance = Instantiate(Random.value < 0.5f||!drop1 ? drop0 : drop1) as GameObject;

        if (content)
            dropInstance.transform.parent = content;

        // Random.value / 1.6 lies in 0–0.625, so the scale ranges from 0.8 to 1.425.
        dropInstance.transform.localScale = Vector3.one * (Random.value / 1.6f + 0.8f);

        dropInstance.GetComponent<Rigidbody>().AddTorque(new Vector3(0, 0, Random.value < 0.5f ? 3 : -3), ForceMode.Impulse);

        // The start point is a random X on the top screen edge, converted to world space, at depth
        // 7.
        int randomX = UnityEngine.Random.Range(0, Screen.width);
        Vector3 worldPosition = mainCamera.ScreenToWorldPoint(new Vector3(randomX, Screen.height));

        dropInstance.transform.localPosition = new Vector3(worldPosition.x, worldPosition.y, 7);

        dropsCount++;
    }

    /// <summary>
    /// Drops must be removed through this method; destroying one directly would leave dropsCount
    /// high and reduce how many new drops spawn.
    /// </summary>
    public void DestroyMoneyDrop(GameObject drop) {
        Destroy(drop);
        dropsCount--;
    }

    private void UpdateBucket() {
        // Projects the safe's fill from its stored amount plus hourly income since
        // savingStartTime. Current 40, income 20/h and 1.5 h give 70, which against a size of 100
        // yields 0.7; anything above 1 is capped.
        float hoursSpent = (Utils.GetCurrentTime() - GlobalStat.inst.savingStartTime) / 3600f;
        double currentCase = GlobalStat.inst.currentBucket + GlobalStat.inst.bucketIncome * hoursSpent;
        double targetRatio = currentCase / GlobalStat.inst.bucketSize;
        if (targetRatio > 1)
            targetRatio = 1;
        bucket.SetRatio((float)targetRatio);
    }

    #region Money grip methods
    void StartGrip(Vector2 _gripPosition) {
        // The pinch material marks the held bill; ReleaseMoney restores the default, while a
        // thrown bill keeps it until it is destroyed.
        gripWorldPosition = mainCamera.ScreenToWorldPoint(_gripPosition);
        {
            grip = true;
            var sprite = billInstance.GetComponent<SpriteRenderer>();
            sprite.material = pinchMaterial;
        }
    }
    void StopGrip() {
        grip = false;
    }
    void ReleaseMoney() {
        StopGrip();
        var sprite = billInstance.GetComponent<SpriteRenderer>();
        sprite.material = defaultMaterial;
        StartCoroutine(ReleaseMoneyCoroutine());
    }

    IEnumerator ReleaseMoneyCoroutine() {
        float startTime = Time.time;
        float processTime = 0.2f;

        // Starts from wherever the drag left the bill and lerps it back over 0.2 s. The final
        // assignment snaps it exactly, since the loop's last ratio can be below 1.
        Vector3 startMoneyPosition = billInstance.transform.localPosition;

        float deltaTime = Time.time - startTime;
        while (deltaTime < processTime) {
            billInstance.transform.localPosition = Vector3.Lerp(startMoneyPosition, Constants.defaultBillPosition, deltaTime / processTime);
            deltaTime = Time.time - startTime;
            yield return null;
        }
        billInstance.transform.localPosition = Constants.defaultBillPosition;
    }

    void SendMoney(float gripDelta) {

        StopGrip();

        // The flying bill is handed off by transform and a fresh clone of billSample replaces it
        // at once, so the next swipe can start before the flight ends.
        StartCoroutine(SendMoneyCoroutine(billInstance.transform, gripDelta));

        billInstance = Instantiate(billSample) as GameObject;
        if (content) {
            billInstance.transform.parent = content;
            billInstance.transform.localScale = Vector3.one;
        }
        billInstance.transform.localPosition = Constants.defaultBillPosition;

        float time = Time.time;
        float swipePeriod = time - lastSwipeTime;
        // At x1, gaps under 0.5 s keep counting. Above x1, a gap of 0.33 s or more resets the
        // combo and, below 20, drops the multiplier to 1: at x2, a throw 0.4 s after the last
        // returns to x1.
        if (multiplier == 1) {
            if (swipePeriod < Constants.staycomboSwipeTime) {
                currentCombo = currentCombo+1; //Продление комбо
            } else {
                currentCombo = 0; //Сбрасываем комбо
                GlobalStat.inst.max_combo_chain = 0;
            }
        } else {

            if (swipePeriod < Constants.makecomboSwipeTime) {
                currentCombo = currentCombo+1; //Продление комбо
                GlobalStat.inst.max_combo_chain += 1;
                GlobalStat.inst.ReportSwipeChain();
            } else {
                currentCombo = 0; //Сбрасываем комбо
                if(multiplier<20)
                    multiplier = 1;
                GlobalStat.inst.max_combo_chain = 0;
                GlobalStat.inst.ReportSwipeChain();
            }
        }
        lastSwipeTime = time;
        // While GlobalStat's mmm flag is set, every throw starts another 60-second GoldBillMMM run
        // with its animation and sound.
        if (GlobalStat.inst.mmm) {
            StartCoroutine(GoldBillMMM(60));
            StartCoroutine(ShowMultiplierAnimation(mult_MMM));
            AudioController.instance.PlayMmmSound();
        }
        // AddBillMoney reads the currentCombo set above, so the combo must be updated before it
        // runs.
        AddBillMoney();

        AudioController.instance.PlayWooshSound();
        intervalSwipes += 1;

    }
    /// <summary>
    /// Every 0.2 s, an idle gap over 0.33 s drops the multiplier to 1 unless it is at 20; then
    /// boost music volume and city speed are set to match. Values other than the five listed leave
    /// both unchanged.
    /// </summary>
    IEnumerator SetCitySpeed() {
        while (true) {
            float swipePeriod = Time.time - lastSwipeTime;
            if (swipePeriod > Constants.makecomboSwipeTime && multiplier < 20) {
                multiplier = 1;
            }
            switch (multiplier) {
                case 1:
                    AudioController.instance.SetBoostMusicVolume(0f);
                    cityNode.SetCitySpeed(0.1f);
                    break;
                case 2:
                    AudioController.instance.SetBoostMusicVolume(0.2f);
                    cityNode.SetCitySpeed(0.2f);
                    break;
                case 3:
                    AudioController.instance.SetBoostMusicVolume(0.3f);
                    cityNode.SetCitySpeed(0.3f);
                    break;
                case 5:
                    AudioController.instance.SetBoostMusicVolume(0.5f);
                    cityNode.SetCitySpeed(0.5f);
                    break;
                case 20:
                    AudioController.instance.SetBoostMusicVolume(1f);
                    cityNode.SetCitySpeed(1f);
                    break;
            }
            yield return new WaitForSeconds(0.2f);
        }
    }
    void AddBillMoney() {
        // The multiplier climbs 1→2 after a combo of 4, then 2→3 and 3→5 after 20 more throws
        // each. The combo resets at each step, so one throw raises at most one level.
        if (currentCombo >= 4 && multiplier == 1) {
            multiplier = 2;
            currentCombo = 0; //Сбрасываем комбо
            StartCoroutine(ShowMultiplierAnimation(mult_X2));
            AudioController.instance.PlayMultiplierSound();
        }
        if (currentCombo >= 20 && multiplier == 2) {
            multiplier = 3;
            StartCoroutine(ShowMultiplierAnimation(mult_X3));
            AudioController.instance.PlayMultiplierSound();
            currentCombo = 0; //Сбрасываем комбо
        }
        if (currentCombo >= 20 && multiplier == 3) {
            multiplier = 5;
            StartCoroutine(ShowMultiplierAnimation(mult_X5));
            AudioController.instance.PlayMultiplierSound();
            currentCombo = 0; //Сбрасываем комбо
        }

        // The first throw after a gold bill appeared starts the 5-second golden mode and counts
        // it; the cooldown blocks another gold bill until GoldBillMMM ends.
        if (!goldbill_cooldown && gold_bill) {
            gold_bill = false;
            StartCoroutine(GoldBillMMM(5));
            goldbill_cooldown = true;
            GlobalStat.inst.gold_bill_num += 1;
        }

        // During the combo tutorial at x1, the pop text alternates by combo parity; reaching any
        // higher multiplier shows the last tip and ends the wait.
        if (TutorialPlayer.instance.waitforcombo) {
            if (multiplier == 1) {
                int result;
                Math.DivRem(currentCombo, 2, out result);
                if (result == 0)
                    ShowPopText(LocalizationManager.GetString("tutor_2"), 0.7f);
                if (result == 1)
                    ShowPopText(LocalizationManager.GetString("tutor_3"), 0.7f);
            } else {
                ShowPopText(LocalizationManager.GetString("tutor_4"), 0.7f);
                ShowMultiplierText(2);
                TutorialPlayer.instance.waitforcombo = false;
            }
        } else {
            if (multiplier > 1) {
                ShowMultiplierText(multiplier);
                goldCash.Emit(multiplier * 15);
            }
        }
        // The credited amount is currentBillSize × multiplier, including ×20 in golden mode. The
        // block after AddMoney only updates statistics, starting from GetCurrentBillSize without
        // the ×20 and adding each bonus source's extra share.
        double currBill = GlobalStat.inst.currentBillSize * multiplier;
        GlobalStat.inst.AddMoney(currBill);
        GlobalStat.inst.money_inc_click += currBill;
        GlobalStat.inst.bill_click_count += 1;
        double curbill = GlobalStat.inst.GetCurrentBillSize() * (multiplier != 20 ? multiplier : 1);
        double prev = curbill;
        GlobalStat.inst.money_inc_click_row += curbill;
        curbill = Mathf.Pow(2f, GlobalStat.inst.ads_revenue_end_time_list.Count) * curbill;
        GlobalStat.inst.money_inc_from_ads += curbill - prev;
        prev = curbill;
        curbill = Mathf.Pow(2f, GlobalStat.inst.double_revenue_end_time_list.Count) * curbill;
        GlobalStat.inst.money_inc_from_double_revenue += curbill - prev;
        prev = curbill;
        curbill = prev * (multiplier == 20 ? 20 : 1);
        GlobalStat.inst.money_inc_mmm += curbill - prev;
        prev = curbill;
        curbill = prev * Mathf.Pow(2f, GlobalStat.inst.press);
        GlobalStat.inst.money_inc_press += curbill - prev;
        prev = curbill;
        // Only the credited amount feeds the next calculatedIncome.
        intervalIncome += currBill;
        // No gold bill can appear during the first tutorial run.
        if (GlobalStat.inst.tutor_played == 0 && tutorial)
            return;
        {
            // About 2 in 1000 throws turn up a gold bill, provided there is no cooldown, no gold
            // bill already shown and mmm is off.
            if (!goldbill_cooldown && !gold_bill && UnityEngine.Random.Range(0, 1000) < 2 && !GlobalStat.inst.mmm) {
                SetGoldBill();
                gold_bill = true;
            }
        }
    }
    public void ShowPopText(string message, float scale = 1f) {

        // This local content is the new pop text, not the content field, so the text is not
        // parented. It appears at a random spot with X from -1.6 to 1.6, Y from -2 to 1.2, and Z
        // 4.5.
        GameObject content = Instantiate(popTextSample) as GameObject;
        PopText popText = content.GetComponent<PopText>();
        popText.transform.position = new Vector3(UnityEngine.Random.Range(-1.6f, 1.6f), UnityEngine.Random.Range(-2f, 1.2f), 4.5f);
        popText.Init(message, scale);
    }
    public void ShowMultiplierText(int multiplier) {
        GameObject content;
        // Only 2, 3, 5 and 20 have a pop graphic; any other value returns without spawning.
        switch (multiplier) {
            case 2:
                content = smult_x2;
                break;
            case 3:
                content = smult_x3;
                break;
            case 5:
                content = smult_x5;
                break;
            case 20:
                content = smult_x20;
                break;
            default:
                return;
        }
        content = Instantiate(content) as GameObject;
        PopMult popMult = content.GetComponent<PopMult>();
        popMult.transform.position = new Vector3(UnityEngine.Random.Range(-1.6f, 1.6f), UnityEngine.Random.Range(-2f, 1.2f), 4.5f);
        popMult.Init(1f);
    }

    IEnumerator SendMoneyCoroutine(Transform moneyTransform, float gripDelta) {
        float startTime = Time.time;
        float processTime = 0.4f;
        // The flight lasts 0.4 s from the bill's drag position, with Z forced to 3, toward
        // finalBillPosition while shrinking to 0.6 and rotating; the object is destroyed at the
        // end.
        Vector3 startMoneyPosition = new Vector3(moneyTransform.localPosition.x, moneyTransform.localPosition.y, 3);
        Vector3 targetMoneyScale = new Vector3(0.6f, 0.6f, 1f);
        float randomRotation = Random.value * 15f + 15f;
        Quaternion targetRotation;

        Vector3 finalPosition = Constants.finalBillPosition;
        // A horizontal drag over 0.5 world units to the right lands 1 unit right with a Z tilt of
        // minus 15 to 30 degrees. A drag left mirrors this, and anything smaller flies straight
        // up.
        if (gripDelta > 0.5f) {
            finalPosition += new Vector3(1f, 0f, 0f);
            targetRotation = Quaternion.Euler(0f, 0f, -randomRotation);
        } else if (gripDelta < -0.5f) {
            finalPosition += new Vector3(-1f, 0f, 0f);
            targetRotation = Quaternion.Euler(0f, 0f, randomRotation);
        } else {
            targetRotation = new Quaternion();
        }

        float deltaTime = Time.time - startTime;
        while (deltaTime < processTime) {
            float ratio = deltaTime / processTime;
            moneyTransform.localPosition = Vector3.Lerp(startMoneyPosition, finalPosition, ratio);
            moneyTransform.localScale = Vector3.Lerp(Vector3.one, targetMoneyScale, ratio);
            moneyTransform.rotation = Quaternion.Lerp(Quaternion.Euler(Vector3.zero), targetRotation, ratio);
            deltaTime = Time.time - startTime;
            yield return null;
        }

        Destroy(moneyTransform.gameObject);

    }
    #endregion
    void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus == true) {
            // On pause, notifications are scheduled, an open safe screen is closed and stats are
            // saved. On resume, all notifications are cancelled.
            InitNotifications();
            if (activeMenu == ActiveMenu.SafeMenu) {
                safeScreen.Disappear();
                CloseMenu();
            }
            GlobalStat.inst.SaveStats();
        } else {
            CancelNotification();
        }

    }
    IEnumerator ShowMultiplierAnimation(GameObject mult) {
        // Spawns at the origin, with the MMM graphic raised to Y 1.4, and destroys it after one
        // second.
        var position = Vector3.zero;
        if (mult == mult_MMM)
            position.y = 1.4f;
        GameObject multInstance = Instantiate(mult, position, transform.rotation) as GameObject;
        Destroy(multInstance, 1f);
        yield return null;
    }

    IEnumerator GoldBillMMM(int sec) {
        // Starts the twenty-revenue timer for sec seconds along with its effects, one golden drop
        // and a ×20 multiplier.
        GlobalStat.inst.TwentyRevenue(sec);
        StartCoroutine(ShowMultiplierAnimation(mult_MMM));
        AudioController.instance.PlayMmmSound();
        StartCoroutine(MMMCounter(sec));
        SpawnMoneyDrop(mmmDrop0, mmmDrop1);
        multiplier = 20;
        // The multiplier stays at 20 until every twenty-revenue timer has ended and mmm is clear.
        // Then comes a one-second pause, the rate window unless the tutorial is playing, and a
        // combo reset; the gold-bill cooldown clears only 30 s later.
        yield return StartCoroutine(WaitForMMM());
        multiplier = 1;
        yield return new WaitForSeconds(1);
        
        
        if (!TutorialPlayer.instance.playing)
            RateScreenController.ShowRateUsWindow();
        currentCombo = 0;
        yield return new WaitForSeconds(30);
        goldbill_cooldown = false;
    }
    IEnumerator WaitForMMM() {
        // Polls every frame until both conditions end.
        while (GlobalStat.inst.twenty_revenue_end_time_list.Count > 0 || GlobalStat.inst.mmm)
            yield return null;
    }
    IEnumerator AchievementReporter() {
        // Every 3 s, each reached threshold is reported again, so the calls repeat for the
        // object's lifetime.
        while (true) {
            if (GlobalStat.inst.money_sum >= 100000)
                AchievementController.ReportAchievement("gold_100k");
            if (GlobalStat.inst.money_sum >= 250000)
                AchievementController.ReportAchievement("gold_250k");
            if (GlobalStat.inst.money_sum >= 500000)
                AchievementController.ReportAchievement("gold_500k");
            if (GlobalStat.inst.money_sum >= 750000)
                AchievementController.ReportAchievement("gold_750k");
            if (GlobalStat.inst.money_sum >= 1000000)
                AchievementController.ReportAchievement("gold_1m");
            if (GlobalStat.inst.money_sum >= 10000000)
                AchievementController.ReportAchievement("gold_10m");
            if (GlobalStat.inst.money_sum >= 100000000)
                AchievementController.ReportAchievement("gold_100m");
            if (GlobalStat.inst.money_sum >= 1000000000)
                AchievementController.ReportAchievement("gold_1b");
            if (GlobalStat.inst.money_sum >= 10000000000)
                AchievementController.ReportAchievement("gold_10b");
            if (GlobalStat.inst.money_sum >= 100000000000)
                AchievementController.ReportAchievement("gold_100b");
            if (GlobalStat.inst.money_sum >= 1000000000000)
                AchievementController.ReportAchievement("gold_100kb");

            if (GlobalStat.inst.gold_bill_num >= 1)
                AchievementController.ReportAchievement("goldennote_1");
            if (GlobalStat.inst.gold_bill_num >= 7)
                AchievementController.ReportAchievement("goldennote_7");
            if (GlobalStat.inst.gold_bill_num >= 15)
                AchievementController.ReportAchievement("goldennote_15");
            if (GlobalStat.inst.gold_bill_num >= 60)
                AchievementController.ReportAchievement("goldennote_60");
            if (GlobalStat.inst.gold_bill_num >= 120)
                AchievementController.ReportAchievement("goldennote_120");
            if (GlobalStat.inst.gold_bill_num >= 200)
                AchievementController.ReportAchievement("goldennote_200");
            if (GlobalStat.inst.gold_bill_num >= 350)
                AchievementController.ReportAchievement("goldennote_350");
            if (GlobalStat.inst.gold_bill_num >= 500)
                AchievementController.ReportAchievement("goldennote_500");
            if (GlobalStat.inst.gold_bill_num >= 700)
                AchievementController.ReportAchievement("goldennote_700");
            if (GlobalStat.inst.gold_bill_num >= 1000)
                AchievementController.ReportAchievement("goldennote_1000");
            if (GlobalStat.inst.gold_bill_num >= 1500)
                AchievementController.ReportAchievement("goldennote_1500");
            if (GlobalStat.inst.gold_bill_num >= 3000)
                AchievementController.ReportAchievement("goldennote_3000");

            if (GlobalStat.inst.GetCurrentBillSize() >= 1000000000)
                AchievementController.ReportAchievement("swipe");

            if (GlobalStat.inst.bucketSize >= 1000000000)
                AchievementController.ReportAchievement("case");
            if (GlobalStat.inst.tutor_played > 0)
                AchievementController.ReportAchievement("eachItemInCategory");

            if (GlobalStat.inst.AllBuyed(GlobalStat.UpgradeType.Bill))
                AchievementController.ReportAchievement("allItemsSwipe");

            if (GlobalStat.inst.AllBuyed(GlobalStat.UpgradeType.Passive))
                AchievementController.ReportAchievement("allItemsPassiveIncome");

            if (GlobalStat.inst.AllBuyed(GlobalStat.UpgradeType.Safe))
                AchievementController.ReportAchievement("allItemsCase");

            yield return new WaitForSeconds(3f);
        }
    }
    IEnumerator MMMCounter(float time) {
        // Durations over 5 s use the 60-second countdown and its sound: GoldBillMMM(5) shows the
        // 5s effect, and 60 shows the 60s one. The effect is hidden after time seconds.
        var effect = mmm_countdown_5s;
        if (time > 5) {
            effect = mmm_countdown_60s;
            AudioController.instance.PlayMmm60sCountdownSound();
        } else
            AudioController.instance.PlayMmm5sCountdownSound();
        effect.gameObject.SetActive(true);
        yield return new WaitForSeconds(time);
        effect.gameObject.SetActive(false);
    }
    void OnApplicationQuit() {
        // On quit, notifications are scheduled and stats saved as on pause, but without closing
        // the safe screen.
        InitNotifications();
        GlobalStat.inst.SaveStats();
    }
}
