/*
 * Runs the game's social actions through the vk wrapper. JoinGroup, InviteFriends and
 * ReportAchievement log in first through DoOnLoggedIn. Logging in and joining a group each give a
 * one-time money reward, and each invited friend gives a reward limited by a quota. Two coroutines
 * started in Start run for the object's lifetime: one checks each second for the login reward, and
 * one refills the invite quota each minute. Rewards add to GlobalStat money and to per-source
 * totals, then refresh the general menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class LorsatoVkController : MonoBehaviour
{
	public string link = "http://onelink.to/oligarch";
	
	private DateTime token_time = new DateTime(2012, 12, 25);
	
	void Start ()
	{
		// The object survives scene loads, so the coroutines and the static instance persist.
		DontDestroyOnLoad(this.gameObject);
		instance = this;
		vk = SuspiciousVKWrapper.instance;
		StartCoroutine(WatchLoginCoroutine());
		StartCoroutine(TicFriendsCoroutine());
	}

	public void Test()
	{
		InviteFriends();
	}

	public bool IsLoggedIn() {
		return vk.isLoggedIn();
	}

	public void JoinGroup()
	{
		DoOnLoggedIn(() => {
			vk.JoinGroup(groupId: "105709991", callback: ok => {
				if (!ok)
				{
					MessageScreen.ShowErrorMessage();
					return;
				}
				// The flag makes the join reward one-time even if JoinGroup succeeds again.
				if (!GlobalStat.inst.vkJoinRewardApplied) {
					GlobalStat.inst.vkJoinRewardApplied = true;
					var addition = GlobalStat.inst.GetJoinReward();
					GlobalStat.inst.AddMoney(addition);
					GlobalStat.inst.money_inc_join_group += addition;
					MessageScreen.ShowTextMessage(String.Format(LocalizationManager.GetString("vk_join_reward_template"), addition));
					if (GeneralMenu.generalMenuInstance != null)
					{
						GeneralMenu.generalMenuInstance.UpdateEntries();
					}
					else
					{
						Debug.LogError("GeneralMenu == NULL!");
					}
				}
			});
		});
	}

	IEnumerator TicFriendsCoroutine() {
		while(true) {
			var interval = 17280d;
			var time = (DateTime.Now - GlobalStat.inst.lastFriendInviteTick).TotalSeconds;
			// One charge accrues per 17280 s. After 40000 s, cycles is 2, so the count rises by 2
			// (capped at 5) and the tick advances 34560 s, keeping the 5440 s remainder.
			var cycles = (int)Math.Floor(time / interval);
			if(cycles > 0) {
				GlobalStat.inst.friendInviteAvailable = Mathf.Min(5, cycles + GlobalStat.inst.friendInviteAvailable);
				GlobalStat.inst.lastFriendInviteTick = GlobalStat.inst.lastFriendInviteTick + TimeSpan.FromSeconds(cycles * interval);
			}

			yield return new WaitForSeconds(60);
		}
	}

	public void ReportAchievement(AchievementDescription a) {
		DoOnLoggedIn(()=>{
			vk.PostAchievement(a);
		});
	}

	public void InviteFriends()
	{
		// Checked before logging in, so an empty quota shows a message without opening the window.
		if(GlobalStat.inst.friendInviteAvailable <= 0) {
			MessageScreen.ShowTextMessage(LocalizationManager.GetString("vk_invite_limit_reached"));
			return;
		}

		DoOnLoggedIn(() => {
			vk.GetFriendList(list => {
				var manager = GameObject.FindObjectOfType<WindowManager>();
				var window = manager.GetWindow<InviteFriendsWindow>();
				window.gameObject.SetActive(true);
				window.inviteRequested = friend => {
					InviteFriend(friend);
					manager.CloseTopmost();
				};
				window.Init(list);
				manager.ShowWindow(window, null);
			});
		});
	}

	public void InviteFriend(FriendInfo friend)
	{
		vk.InviteFriendToGame(friend, ok => {
			if(!ok) {
				MessageScreen.ShowErrorMessage();
				return;
			}

			// Checked again in the callback, so a successful invite with no quota left grants
			// nothing.
			if(GlobalStat.inst.friendInviteAvailable <= 0)
				return;

			GlobalStat.inst.friendInviteAvailable--;
			GlobalStat.inst.totalFriendsInvited++;
			AnalyticsController.Instance.FriendInvitedChanged();

			var addition = GlobalStat.inst.GetFriendReward();
			GlobalStat.inst.AddMoney(addition);
			GlobalStat.inst.money_inc_invite_friends += addition;
			MessageScreen.ShowTextMessage(String.Format(LocalizationManager.GetString("vk_invite_reward_template"), addition));
			if (GeneralMenu.generalMenuInstance != null)
			{
				GeneralMenu.generalMenuInstance.UpdateEntries();
			}
			else
			{
				Debug.LogError("GeneralMenu == NULL!");
			}
		});
	}

	public void DoOnLoggedIn(Action act)
	{
		// If login fails, the action is dropped silently.
		vk.LogIn(ok => {
			if(ok) {
				act();
			}
		});
	}

	IEnumerator WatchLoginCoroutine() {
		while(true) {
			yield return new WaitForSeconds(1.0f);
			// Checked each second, so the reward arrives within about a second of login, and only
			// once.
			if(!GlobalStat.inst.vkLoginRewardApplied) {
				if(vk.isLoggedIn()) {
					var bonus = GlobalStat.inst.GetLoginReward();
					GlobalStat.inst.AddMoney(bonus);
					GlobalStat.inst.money_inc_login_vk += bonus;
					GlobalStat.inst.vkLoginRewardApplied = true;
					MessageScreen.ShowTextMessage(String.Format(LocalizationManager.GetString("vk_login_reward_template"), bonus));
				}
			}
		}
	}

	public SuspiciousVKWrapper vk;

	public static LorsatoVkController instance;

	private bool inviting;

	AndroidJavaClass tokenActivityClass;

	private static System.Action<bool> tf;
	private static System.Action<bool> tg;
}
