using System;
using UnityEngine;

public class TutorialPlayer : MonoBehaviour
{
	public static TutorialPlayer instance;

	public bool playing;
	public bool blockRayCast;
	public bool waitforbill;
	public bool waitforcombo;
	public bool waitforbutton;
	public string buttonIdToHit;
	public string closeButtonId;
	public TutorialTask currentTask;

	TutorialTask[] tasks = {
		new TutorialTask { hintKey = "tutor_bill", waitforbill = true },
		new TutorialTask { hintKey = "tutor_combo", waitforcombo = true },
		new TutorialTask { hintKey = "tutor_case", buttonIdToHit = "caseButton" },
		new TutorialTask { hintKey = "tutor_buy", buttonIdToHit = "pu_0", waitforbutton = true, closeButtonId = "closeButton" },
		new TutorialTask { hintKey = "tutor_close", buttonIdToHit = "closeButton", waitforclose = true },
	};
	int taskIndex;
	bool hintShown;

	void Awake()
	{
		instance = this;
	}

	public void StartTutor()
	{
		playing = true;
		StartTask(0);
	}

	// the button the step waits for was tapped
	public void Hit()
	{
		StartTask(taskIndex + 1);
	}

	void Update()
	{
		if (!playing)
			return;
		// shown a frame after the step starts, so the tap that started it can't cover it with its own message
		if (!hintShown) {
			hintShown = true;
			MessageScreen.ShowTextMessage(LocalizationManager.GetString(currentTask.hintKey));
		}
		if (waitforbill) {
			currentTask.pressCount = (int)Math.Ceiling(GlobalStat.inst.GetUpgradePrice(0, GlobalStat.UpgradeType.Passive) - GlobalStat.inst.money);
			if (currentTask.pressCount <= 0)
				StartTask(taskIndex + 1);
		} else if (currentTask.waitforcombo && !waitforcombo) {
			// GameController ends the combo step when x2 is reached
			StartTask(taskIndex + 1);
		} else if (currentTask.waitforclose && GameController.instance.activeMenu == GameController.ActiveMenu.PlayWindow) {
			// the menu's close button also ends the purchase step, so the menu may be closed already
			StartTask(taskIndex + 1);
		}
	}

	void StartTask(int index)
	{
		if (index >= tasks.Length) {
			EndTutor();
			return;
		}
		taskIndex = index;
		currentTask = tasks[index];
		waitforbill = currentTask.waitforbill;
		waitforcombo = currentTask.waitforcombo;
		waitforbutton = currentTask.waitforbutton;
		buttonIdToHit = currentTask.buttonIdToHit;
		closeButtonId = currentTask.closeButtonId;
		blockRayCast = buttonIdToHit != null;
		hintShown = false;
	}

	void EndTutor()
	{
		playing = false;
		blockRayCast = false;
		waitforbill = false;
		waitforcombo = false;
		waitforbutton = false;
		buttonIdToHit = null;
		closeButtonId = null;
		GlobalStat.inst.tutor_played = 1;
		GlobalStat.inst.SaveStats();
		MessageScreen.ShowTextMessage(LocalizationManager.GetString("tutor_end"));
	}
}
