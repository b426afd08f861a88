/*
 * A savings safe screen whose money accrues in GlobalStat.inst.currentBucket at bucketIncome per
 * hour, capped at bucketSize. OnEnable credits the time since savingStartTime, Update adds one
 * second's income about once per second while open, and OnDisable stamps savingStartTime so the
 * next opening counts from then. Grabbing moves the bucket into the player's money and splits it
 * across income statistics. Appear and Disappear run a 0.4-second fade and slide.
 */
using UnityEngine;
using System;
using System.Collections;

public class SafeScreenController : SceneController
{
	public GameController gameController;
	public SpriteRenderer backRenderer;
	public Transform content;

	public TextMesh moneyText;
	public TextMesh incomeText;		
	
	public SafeBar safeBar;
	public SpriteRenderer safeSprite;

	/// <summary>
	/// Time.time of the last tick in Update.
	/// </summary>
	float updateTime = 0;
	/// <summary>
	/// bucketIncome spread over seconds, set in OnEnable for Update.
	/// </summary>
	private double incomePerSecond = 0;

	public bool Appear()
	{
		if (GameController.instance.generalMenu.isMoving)
			return false;

		gameObject.SetActive(true);
		StartCoroutine(AppearingCoroutine());
		return true;
	}

	public bool Disappear()
	{
		if (GameController.instance.generalMenu.isMoving)
			return false;

		StartCoroutine(DisappearingCoroutine());
		GameController.instance.CloseMenu();
		return true;
	}

	void SetSafeRatio(float ratio)
	{
		//change safe sprite according to its fullness
        int i = 1;
        // Fullness maps to sprites 1 to 4: below 0.1 gives 1, 0.1 to under 0.45 gives 2, 0.45 to
        // under 0.8 gives 3, and 0.8 or more gives 4, so 0.5 loads case_3.
        if (ratio >= 0.1f)
        {
            if (ratio >= 0.8f)
                i = 4;
            else if (ratio >= 0.45f)
                i = 3;
            else
                i = 2;
        }
        safeSprite.sprite = Resources.Load<Sprite>("Textures/icons/safe/case_" + i);
	}

	// Use this for initialization
	void Start ()
	{
		AutoRegisterButtons();		
		moneyText.text = "&" + Utils.GetNumberRepresentation(GlobalStat.inst.currentBucket) + " / &" + Utils.GetNumberRepresentation(GlobalStat.inst.bucketSize);
		gameObject.SetActive(false);
	}

	void OnEnable() 
	{
		// Zero means no baseline yet, so counting starts now and no past time is credited.
		if (GlobalStat.inst.savingStartTime == 0)
			GlobalStat.inst.savingStartTime = Utils.GetCurrentTime();

		// Elapsed income is added only while the bucket is below capacity.
		if (GlobalStat.inst.currentBucket < GlobalStat.inst.bucketSize)
		{
			// The difference is divided by 3600 to give hours; a difference of 1800 gives 0.5, so
			// bucketIncome 100 adds 50.
			float hours = (Utils.GetCurrentTime() - GlobalStat.inst.savingStartTime) / 3600f; 

			GlobalStat.inst.currentBucket += GlobalStat.inst.bucketIncome * hours;

			// Clamped to 0..bucketSize. The lower bound covers a start time later than the current
			// time.
			if (GlobalStat.inst.currentBucket > GlobalStat.inst.bucketSize)
				GlobalStat.inst.currentBucket = GlobalStat.inst.bucketSize;
			else if (GlobalStat.inst.currentBucket < 0)
				GlobalStat.inst.currentBucket = 0;
			moneyText.text = "&" + Utils.GetNumberRepresentation(GlobalStat.inst.currentBucket) + " / &" + Utils.GetNumberRepresentation(GlobalStat.inst.bucketSize);
		}

		// A rate of 3600 per hour gives 1 per tick in Update.
		incomePerSecond = GlobalStat.inst.bucketIncome / 3600;

		incomeText.text = "&" + Utils.GetNumberRepresentation(GlobalStat.inst.bucketIncome) + " / " + LocalizationManager.GetString("hour");
		// Bar fill from 0 to 1, such as 0.25 for 50 of 200.
		safeBar.SetRatio((float)(GlobalStat.inst.currentBucket / GlobalStat.inst.bucketSize));
	}

	void OnDisable()
	{
		// enabled is the component flag, so the time is stamped when the GameObject is
		// deactivated, as Disappear does, and the next OnEnable counts from this moment.
		if (enabled)
			GlobalStat.inst.savingStartTime = Utils.GetCurrentTime();
	}
	
	// Update is called once per frame
	void Update ()
	{
        // Ticking stops once full. Exact equality works because every overflow is clamped to
        // bucketSize.
        if (GlobalStat.inst.currentBucket == GlobalStat.inst.bucketSize)
            return;

		// At most one tick per second of Time.time, independent of frame rate.
		if (Time.time - updateTime > 1f)
		{
			updateTime = Time.time;
		
			GlobalStat.inst.currentBucket += incomePerSecond;
			
			if (GlobalStat.inst.currentBucket > GlobalStat.inst.bucketSize)
				GlobalStat.inst.currentBucket = GlobalStat.inst.bucketSize;

			moneyText.text = "&" + Utils.GetNumberRepresentation(GlobalStat.inst.currentBucket) + " / &" + Utils.GetNumberRepresentation(GlobalStat.inst.bucketSize);
			
			safeBar.SetRatio((float)(GlobalStat.inst.currentBucket / GlobalStat.inst.bucketSize));
		}
	}

	IEnumerator AppearingCoroutine()
	{
		float startTime = Time.time;
		float processTime = 0.4f;
		float deltaTime = 0;
		
		while (deltaTime < processTime)
		{
			float ratio = deltaTime/processTime;
			backRenderer.color = Color.Lerp(new Color(1,1,1,0), new Color(1,1,1,1), ratio);
			content.localPosition = Vector3.Lerp(new Vector3(5,0,0), Vector3.zero, ratio);
			
			yield return null;
			deltaTime = Time.time - startTime;
		}
		
		// The loop exits before ratio reaches 1, so the shown state is set exactly here.
		backRenderer.color = new Color(1,1,1,1);
		content.localPosition = Vector3.zero;
	}
	
	IEnumerator DisappearingCoroutine()
	{
		float startTime = Time.time;
		float processTime = 0.4f;
		float deltaTime = 0;
		
		while (deltaTime < processTime)
		{
			float ratio = deltaTime/processTime;
			backRenderer.color = Color.Lerp(new Color(1,1,1,1), new Color(1,1,1,0), ratio);
			content.localPosition = Vector3.Lerp(Vector3.zero, new Vector3(-5,0,0), ratio);
			
			yield return null;
			deltaTime = Time.time - startTime;
		}
		
		gameObject.SetActive(false);
	}

	protected override void ButtonHandler(string buttonId, Button.ButtonEventType eventType)
	{	
		if(eventType == Button.ButtonEventType.Released)
		{
			switch(buttonId)
			{
			case "closeButton":
				Disappear();
				break;

			case "grabMoneyButton":
				// The full amount goes to the player's money and to money_inc_safe.
				GlobalStat.inst.AddMoney(GlobalStat.inst.currentBucket);
				GlobalStat.inst.money_inc_safe += GlobalStat.inst.currentBucket;

				// exp is 1.3 raised to cell. The deposit statistic gets the (exp-1)/exp share and
				// the row statistic gets 1/exp. With cell 1, exp is 1.3, so 100 splits into about
				// 23.1 and 76.9.
				double exp = Math.Pow(1.3, GlobalStat.inst.cell);
				GlobalStat.inst.money_inc_deposit += GlobalStat.inst.currentBucket * (exp - 1) / exp;
                GlobalStat.inst.money_inc_safe_row += GlobalStat.inst.currentBucket/exp;

				// Emptying the bucket and restamping the start time makes income count from this
				// grab.
				GlobalStat.inst.currentBucket = 0;
				GlobalStat.inst.savingStartTime = Utils.GetCurrentTime();
				Disappear();
				break;

			case "increaseSafeButton":
				// The safe closes before the politics menu is shown.
				Disappear();
				gameController.ShowPoliticsMenu();
				break;
			}
		}		
	}	
}
