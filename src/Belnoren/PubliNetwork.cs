using System;

namespace Belnoren
{
	/// <summary>
	/// One ad network that Publi shows ads through.
	/// </summary>
	public abstract class PubliNetwork
	{
		public abstract void Initialize();

		public abstract bool VideoReady();

		public abstract bool InterstitialReady();

		/// <summary>
		/// Shows a rewarded video: _onShow when it opens, _onReward when it is earned, _onClose
		/// last, also when it fails to show.
		/// </summary>
		public abstract void ShowVideo(Action _onReward = null, Action _onShow = null, Action _onClose = null);

		/// <summary>
		/// Shows the loaded interstitial; false when none is ready.
		/// </summary>
		public abstract bool ShowInterstitial();

		public abstract void ReloadInterstitial();
	}
}
