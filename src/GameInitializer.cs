/*
 * When the scene starts, records the load start time, enables portrait autorotation, then loads
 * stats and localization, showing any exception message on a TextMesh.
 */
using UnityEngine;
using System;

public class GameInitializer : MonoBehaviour {
	public TextMesh tm;
	public static DateTime startLoading;

	private void Awake() {
		startLoading = DateTime.Now;
		Screen.autorotateToPortrait = true;
		Screen.autorotateToPortraitUpsideDown = true;
		try{
            GlobalStat.LoadStats();
            
            Debug.Log("[LORSATO]#INITIALIZING");
			
			Debug.Log("[LORSATO]#LOADING SCENE");
			
			LocalizationManager.Initialize();
        }
		catch (Exception e)
		{
			tm.text = Utils.FormatString(e.Message, 20);
		}
	}
}
