using System;

[Serializable]
public class TutorialTask
{
	public string hintKey;
	// tutorial step 1: the roubles still to collect for the first business
	public int pressCount;
	public bool waitforbill;
	public bool waitforcombo;
	public bool waitforbutton;
	// the step is done once the menu is closed, however it was closed
	public bool waitforclose;
	public string buttonIdToHit;
	public string closeButtonId;
}
