/*
 * Reports each achievement once through Social and marks it in PlayerPrefs after a successful
 * report. It then mirrors the report to VK when logged in, and opens the achievement and
 * leaderboard screens, authenticating first if needed.
 */
using UnityEngine;

public class AchievementController : MonoBehaviour
{
	public static AchievementController inst;

	void Awake()
	{
		inst = this;
	}

	// Reports an achievement once; the mark in PlayerPrefs is set when the report is accepted.
	public static void ReportAchievement(string id)
	{
		string key = "achievement_" + id;
		// A failed report leaves the mark unset, so a later call tries again.
		if (PlayerPrefs.GetInt(key) == 1)
			return;

		AchievementDescription desc = GlobalStat.upgradesData.achievements[id];
		Social.ReportProgress(desc.androidId, 100, ok => {
			Debug.Log("achievement " + id + " reported: " + ok);
			if (!ok)
				return;
			PlayerPrefs.SetInt(key, 1);
			PlayerPrefs.Save();
			if (LorsatoVkController.instance != null && LorsatoVkController.instance.IsLoggedIn())
				LorsatoVkController.instance.ReportAchievement(desc);
		});
	}

	public void ShowAchievements()
	{
		WhenAuthenticated(Social.ShowAchievementsUI);
	}

	public void ShowLeaderboards()
	{
		WhenAuthenticated(Social.ShowLeaderboardUI);
	}

	static void WhenAuthenticated(System.Action show)
	{
		if (Social.localUser.authenticated)
			show();
		else
			Social.localUser.Authenticate(ok => {
				if (ok)
					show();
			});
	}
}
