using System;

namespace Belnoren
{
	/// <summary>
	/// The game's ads, over the networks given to Initialize (the first one ready serves). Rewarded
	/// videos are always offered; interstitials are not shown to a player with no ads.
	/// </summary>
	public static class Publi
	{
		static PubliNetwork[] networks = new PubliNetwork[0];

		public static void Initialize(PubliNetwork[] _networks)
		{
			networks = _networks;
			foreach (PubliNetwork network in networks)
				network.Initialize();
		}

		/// <summary>
		/// The "noads" pref GeneralStats registers (set once anything is bought); before that is
		/// loaded, a pref on the same key.
		/// </summary>
		public static PrefBool noadsPref
		{
			get
			{
				PrefBool pref = SaveCentral.GetPref("noads") as PrefBool;
				return pref ?? new PrefBool("noads", Pref.MergeType.Greater, false);
			}
		}

		/// <summary>
		/// No interstitials: bought, or forced off from the QA panel (Testling); forced on, ads show
		/// even when bought.
		/// </summary>
		public static bool noads
		{
			get
			{
				if (Testling.noAdsDebug == Testling.ForceAds.ForceOn)
					return false;
				if (Testling.noAdsDebug == Testling.ForceAds.ForceOff)
					return true;
				return noadsPref.content;
			}
		}

		/// <summary>
		/// A rewarded video can be shown.
		/// </summary>
		public static bool ready
		{
			get { return VideoNetwork() != null; }
		}

		/// <summary>
		/// Shows a rewarded video: _onShow when it opens, _onReward when it is earned, _onClose when
		/// it closes. False, and no callback, when none is ready.
		/// </summary>
		public static bool ShowRewardedAd(Action _onReward, Action _onShow = null, Action _onClose = null)
		{
			PubliNetwork network = VideoNetwork();
			if (network == null)
				return false;
			network.ShowVideo(_onReward, _onShow, _onClose);
			return true;
		}

		/// <summary>
		/// Shows an interstitial when ads are on and one is loaded; says whether it did.
		/// </summary>
		public static bool ShowInterstitial()
		{
			if (noads)
				return false;
			foreach (PubliNetwork network in networks)
			{
				if (network.InterstitialReady() && network.ShowInterstitial())
					return true;
			}
			ReloadInterstitial();
			return false;
		}

		public static void ReloadInterstitial()
		{
			foreach (PubliNetwork network in networks)
				network.ReloadInterstitial();
		}

		static PubliNetwork VideoNetwork()
		{
			foreach (PubliNetwork network in networks)
			{
				if (network.VideoReady())
					return network;
			}
			return null;
		}
	}
}
