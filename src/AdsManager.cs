/*
 * Owns one banner and one interstitial. The banner loads hidden at start. The interstitial shows
 * at most once per 60 seconds of game time and never during the tutorial, then reloads for next
 * time. Rewarded video goes through AdToApp and starts double earning only when watched to the
 * end.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;
using AdToApp;

public class AdsManager : MonoBehaviour
{
	const float interstitialInterval = 60f;

	public static AdsManager instance;
	// seconds left before the screen counts as left alone; input sets it back
	public static float TimeWait;

	BannerView banner;
	InterstitialAd interstitial;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		banner = new BannerView(GlobalStat.Constants.bannerAd, AdSize.Banner, AdPosition.Bottom);
		banner.LoadAd(new AdRequest.Builder().Build());
		// shown only while a menu is open
		banner.Hide();

		interstitial = new InterstitialAd(GlobalStat.Constants.interstitialAd);
		interstitial.LoadAd(new AdRequest.Builder().Build());
	}

	void Update()
	{
		// Falls each frame by the frame time, with no floor at zero.
		TimeWait -= Time.deltaTime;
	}

	public void ShowBanner()
	{
		banner.Show();
	}

	public void HideBanner()
	{
		banner.Hide();
	}

	public void ShowInterstitial()
	{
		// Counted on every request, including those refused just below.
		GlobalStat.inst.interstitial_shown_request++;
		if (!interstitial.IsLoaded()
			|| TutorialPlayer.instance.playing
			|| Time.time - GlobalStat.inst.lastAdShown < interstitialInterval)
			return;

		interstitial.Show();
		GlobalStat.inst.adsShown++;
		GlobalStat.inst.lastAdShown = Time.time;
		GlobalStat.inst.lastInterstitalShowDateTime = DateTime.Now;
		// The next ad starts loading right after one is shown.
		interstitial.LoadAd(new AdRequest.Builder().Build());
	}

	public void ShowVideo()
	{
		AdToAppBinding.showInterstitial("Rewarded", completed => {
			if (completed)
				GlobalStat.inst.StartDoubleEarning();
		});
	}
}
