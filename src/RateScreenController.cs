/*
 * A rate-the-app screen that fades its background in and slides its content from the right when
 * shown, and slides it out to the left when hidden. Button releases reset the launch counter and
 * set the GlobalStat.inst flags that decide whether it shows again. ShowRateUsWindow limits how
 * often GameController is asked to open it.
 */
using System;
using System.Collections;
using UnityEngine;

public class RateScreenController : SceneController
{		
	public Transform content;
	public SpriteRenderer backRenderer;
	
	void Start()
	{
		AutoRegisterButtons();
		// Buttons are registered and the screen is then hidden; Appear reactivates it.
		gameObject.SetActive(false);
	}

	public bool Appear()
	{
		// Returns false while the general menu is moving, so the caller knows the screen did not
		// open.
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
		// The menu closes at once while the slide-out coroutine keeps running.
		GameController.instance.CloseMenu();
		return true;
	}

	IEnumerator AppearingCoroutine()
	{
		float startTime = Time.time;
		float processTime = 0.4f;
		float deltaTime = 0;
		
		// Ratio goes from 0 towards 1 over 0.4 seconds of Time.time; at 0.2 s alpha is 0.5 and
		// content x is 2.5.
		while (deltaTime < processTime)
		{
			float ratio = deltaTime/processTime;
			backRenderer.color = Color.Lerp(new Color(1,1,1,0), new Color(1,1,1,1), ratio);
			content.localPosition = Vector3.Lerp(new Vector3(5,0,0), Vector3.zero, ratio);
			
			yield return null;
			deltaTime = Time.time - startTime;
		}

		// The loop exits before ratio reaches 1, so the end state is set exactly here.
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
		
		// Deactivating the object also stops this coroutine, ending the slide-out.
		gameObject.SetActive(false);
	}

	protected override void ButtonHandler(string buttonId, Button.ButtonEventType eventType)
	{	
		if(eventType == Button.ButtonEventType.Released)
		{
			switch(buttonId)
			{
			case "rateButton":
				// Every button resets launches to 0. Rating clears needShowRateApp but keeps
				// showRateApp, while neverButton clears both.
				GlobalStat.inst.launches = 0;
				Application.OpenURL("market://details?id=com.lorsato.bablomet");
				GlobalStat.inst.needShowRateApp = false;
				if(GameController.instance.analytics)
				{
					try
					{
					}
					catch
					{}
				}
				Disappear();
				break;
			case "laterButton":
				GlobalStat.inst.launches = 0;
				if(GameController.instance.analytics)
				{
					try
					{
					}
					catch
					{}
				}
				Disappear();
				break;
			case "neverButton":
				GlobalStat.inst.launches = 0;
				GlobalStat.inst.showRateApp = false;
				GlobalStat.inst.needShowRateApp = false;
				Disappear();
				if(GameController.instance.analytics)
				{
					try
					{
					}
					catch
					{}
				}
				break;
			}
		}
	}
	
	public static void ShowRateUsWindow()
	{
        Debug.Log("RateScreenController.TryShowRateUsWindow");

        // A stored time later than now is pulled back to now, so the five-minute wait restarts
        // instead of lasting until that later time.
        if (GlobalStat.inst.lastShowRateUsWindow > DateTime.Now)
        {
            Debug.Log("RateScreenController.TryShowRateUsWindow1");
            GlobalStat.inst.lastShowRateUsWindow = DateTime.Now;
        }

        Debug.Log("RateScreenController.TryShowRateUsWindow2");
        // More than 300 seconds must have passed. The timestamp moves only when OpenRateScreen
        // reports that the screen opened, so a refused open is tried again on the next call.
        if ((DateTime.Now - GlobalStat.inst.lastShowRateUsWindow).TotalSeconds > 5 * 60)
        {
            Debug.Log("RateScreenController.TryShowRateUsWindow3");
            if (GameController.instance.OpenRateScreen() == true)
            {
                GlobalStat.inst.lastShowRateUsWindow = DateTime.Now;
            }
        }
	}
}
