using System;

namespace Belnoren
{
	/// <summary>
	/// The ad network the game ships with, over its SDK (AdNetworkStandIn here). The SDK answers on
	/// later frames through its events; the callbacks of the video being shown wait for them.
	/// </summary>
	public class Publi_IronSource : PubliNetwork
	{
		public static readonly Publi_IronSource instance = new Publi_IronSource();

		const string appKey = "android_app_key";

		bool initialized;
		Action onReward, onShow, onClose;

		public override void Initialize()
		{
			if (initialized)
				return;
			initialized = true;
			AdNetworkStandIn.OnRewardedVideoOpened += delegate { Run(onShow); };
			AdNetworkStandIn.OnRewardedVideoRewarded += delegate { Run(onReward); };
			AdNetworkStandIn.OnRewardedVideoClosed += VideoEnded;
			AdNetworkStandIn.OnRewardedVideoShowFailed += delegate (string _error) { VideoEnded(); };
			// A shown interstitial is used up: the next one is loaded when it closes.
			AdNetworkStandIn.OnInterstitialClosed += ReloadInterstitial;
			AdNetworkStandIn.OnInterstitialShowFailed += delegate (string _error) { ReloadInterstitial(); };
			AdNetworkStandIn.Init(appKey);
		}

		public override bool VideoReady()
		{
			return AdNetworkStandIn.IsRewardedVideoAvailable();
		}

		public override bool InterstitialReady()
		{
			return AdNetworkStandIn.IsInterstitialReady();
		}

		public override void ShowVideo(Action _onReward = null, Action _onShow = null, Action _onClose = null)
		{
			onReward = _onReward;
			onShow = _onShow;
			onClose = _onClose;
			AdNetworkStandIn.ShowRewardedVideo();
		}

		public override bool ShowInterstitial()
		{
			if (!InterstitialReady())
				return false;
			AdNetworkStandIn.ShowInterstitial();
			return true;
		}

		public override void ReloadInterstitial()
		{
			AdNetworkStandIn.LoadInterstitial();
		}

		/// <summary>
		/// Closed or failed: the close callback runs last, and the video's callbacks are dropped.
		/// </summary>
		void VideoEnded()
		{
			Action close = onClose;
			onReward = null;
			onShow = null;
			onClose = null;
			Run(close);
		}

		static void Run(Action _action)
		{
			if (_action != null)
				_action();
		}
	}
}
