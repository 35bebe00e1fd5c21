// Stand-in for the ad network's SDK (the network behind Belnoren.Publi_IronSource): not the SDK, no network and
// nothing shown; a plain API of its own for the game's Publi_IronSource to sit on. After Init a rewarded video and
// an interstitial are ready on the next frame. Showing a video raises opened, rewarded and closed on the next
// three frames; showing an interstitial raises closed two frames later, and it must then be loaded
// again (LoadInterstitial: ready on the next frame). Showing what is not ready raises the show-failed event on
// the next frame. Everything is printed through Host.Print ("Ad: ...").
using System;
using System.Collections.Generic;
using StandIn;

public static class AdNetworkStandIn
{
	public static event Action OnRewardedVideoOpened;
	public static event Action OnRewardedVideoRewarded;
	public static event Action OnRewardedVideoClosed;
	public static event Action<string> OnRewardedVideoShowFailed;
	public static event Action OnInterstitialClosed;
	public static event Action<string> OnInterstitialShowFailed;

	/// What was shown, in order: "video" or "interstitial".
	public static readonly List<string> shown = new List<string>();

	static bool initialized, videoReady, interstitialReady, interstitialLoading, showing;

	public static void Init(string key)
	{
		if (initialized)
			return;
		initialized = true;
		Host.Print("Ad: init " + key);
		Host.Later(() =>
		{
			videoReady = true;
			LoadInterstitial();
		}, 1);
	}

	public static bool IsRewardedVideoAvailable()
	{
		return videoReady;
	}

	public static bool IsInterstitialReady()
	{
		return interstitialReady;
	}

	/// Loads an interstitial; it is ready on the next frame.
	public static void LoadInterstitial()
	{
		if (!initialized || interstitialReady || interstitialLoading)
			return;
		interstitialLoading = true;
		Host.Print("Ad: interstitial loading");
		Host.Later(() =>
		{
			interstitialLoading = false;
			interstitialReady = true;
			Host.Print("Ad: interstitial ready");
		}, 1);
	}

	public static void ShowRewardedVideo()
	{
		if (!videoReady || showing)
		{
			Host.Print("Ad: rewarded video not ready");
			Host.Later(() => OnRewardedVideoShowFailed?.Invoke("no video ready"), 1);
			return;
		}
		showing = true;
		shown.Add("video");
		videoReady = false;
		Host.Print("Ad: rewarded video shown");
		Host.Later(() =>
		{
			OnRewardedVideoOpened?.Invoke();
			Host.Later(() =>
			{
				Host.Print("Ad: rewarded video rewarded");
				OnRewardedVideoRewarded?.Invoke();
				Host.Later(() =>
				{
					showing = false;
					Host.Print("Ad: rewarded video closed");
					OnRewardedVideoClosed?.Invoke();
					videoReady = true;
				}, 1);
			}, 1);
		}, 1);
	}

	public static void ShowInterstitial()
	{
		if (!interstitialReady || showing)
		{
			Host.Print("Ad: interstitial not ready");
			Host.Later(() => OnInterstitialShowFailed?.Invoke("no interstitial ready"), 1);
			return;
		}
		showing = true;
		interstitialReady = false;
		shown.Add("interstitial");
		Host.Print("Ad: interstitial shown");
		Host.Later(() =>
		{
			showing = false;
			Host.Print("Ad: interstitial closed");
			OnInterstitialClosed?.Invoke();
		}, 2);
	}
}
