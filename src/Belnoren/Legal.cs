/*
 * Tracks the player's legal answer (minor, consent or refusal) in local prefs, reports consent
 * flips to registered listeners, and requests stats URLs when the answer is first given or later
 * changed. Initialize lazily creates the prefs; consented and RefreshConsent call it themselves,
 * while the state property reads the prefs directly. A remotely fetched text can hide the consent
 * prompt, and while it is hidden the player counts as consented.
 */
using System;
using UnityEngine;

namespace Belnoren
{
	public static class Legal
	{
		public static PrefString consentText;
		private static PrefBool minor;
		private static PrefBool consent;
		private static PrefBool askedFirst;

		private static Action onChangedConsent;

		public const string defaultConsentText = "n";
		const float timeOut = 3f;

		public static bool read;
		static bool reading;

		public const string checkConsent = "https://consent.example/activeG_ANDROID";

		const string stats_base =
			"https://consent.example/g_android_";

		/// <summary>
		/// Minor outranks consent, so a stored consent still reads as min while minor is set.
		/// </summary>
		static LegalState state
		{
			get
			{
				if(minor.content)
				{
					return LegalState.min;
				}
				else if(consent.content)
				{
					return LegalState.yes;
				}
				else
				{
					return LegalState.no;
				}
			}
		}

		public static bool consented
		{
			get
			{
				Initialize();

				return hideConsent ||
					(!minor.content && consent.content);
			}
		}

		/// <summary>
		/// The default text is "n", so this stays true until RefreshConsent stores another value.
		/// </summary>
		public static bool hideConsent
		{
			get
			{
				return consentText.content == "N" ||
					consentText.content == "n";
			}
		}

		enum LegalState { yes = 0, no = 1, min = 2 };

		/// <summary>
		/// Creates the prefs only once, keyed on minor being null, and returns whether an answer
		/// was ever recorded.
		/// </summary>
		public static bool Initialize()
		{
			if(minor == null)
			{
				minor = new PrefBool("legal_minor", Pref.MergeType.Local);
				consent = new PrefBool("legal_consent", Pref.MergeType.Local);
				askedFirst = new PrefBool("legal_asked", Pref.MergeType.Local, false, true);
				consentText = new PrefString("legal_text", Pref.MergeType.Local, defaultConsentText, true);
			}

			return askedFirst.content;
		}

		public static void Register(Action _onChangedConsent)
		{
			onChangedConsent += _onChangedConsent;
		}

		public static void Forget(Action _onChangedConsent)
		{
			onChangedConsent -= _onChangedConsent;
		}

		/// <summary>
		/// Each Hit method records state before the change so listeners fire only when consented
		/// actually flips; the first answer sends a base stat and later ones send a from_to change
		/// stat.
		/// </summary>
		public static void HitMinor()
		{
			var stateBefore = Legal.state;
			var before = consented;

			// Consent is left as is; the state property already reports min.
			minor.SetValue(true);

			if(onChangedConsent != null && consented != before)
			{
				onChangedConsent();
			}

			if(!askedFirst.content)
			{
				SendBase(Legal.state);
				askedFirst.SetValue(true);
			}
			else
			{
				SendChange(stateBefore, Legal.state);
			}
		}

		public static void HitNoConsent()
		{
			var stateBefore = Legal.state;
			var before = consented;

			minor.SetValue(false);
			consent.SetValue(false);

			if(onChangedConsent != null && consented != before)
			{
				onChangedConsent();
			}

			if(!askedFirst.content)
			{
				SendBase(Legal.state);
				askedFirst.SetValue(true);
			}
			else
			{
				SendChange(stateBefore, Legal.state);
			}
		}

		public static void HitConsent()
		{
			var stateBefore = Legal.state;
			var before = consented;

			minor.SetValue(false);
			consent.SetValue(true);

			if(onChangedConsent != null && consented != before)
			{
				onChangedConsent();
			}

			if(!askedFirst.content)
			{
				SendBase(Legal.state);
				askedFirst.SetValue(true);
			}
			else
			{
				SendChange(stateBefore, Legal.state);
			}
		}

		public static void RefreshConsent(Action _callback, GameObject _caller)
		{
			Initialize();

			// Only one fetch runs at a time, and once one succeeds no further fetch starts.
			if(!read && !reading)
			{
				reading = true;
				Beacon.ReadFirebaseWS
				(
					checkConsent,
					delegate(string text) // success
					{
						read = true;
						var before = consented;
						consentText.SetValue(text);
						if(onChangedConsent != null && consented != before) { onChangedConsent(); }
					},
					delegate(bool success)
					{
						reading = false;
						// Runs after every attempt, success or not; a destroyed caller counts as
						// null in Unity, so its callback is skipped.
						if(_caller != null && _callback != null) { _callback(); }
					},
					timeOut
				);
			}
		}

		static void SendBase(LegalState _state)
		{
			Initialize();
			Beacon.ReadFirebaseWS(stats_base + LegalStateToString(_state),
				delegate(string text) // success
				{
				},
				delegate(bool success)
				{
					// The total counter is requested after the state request completes, whether it
					// succeeded or not.
					Beacon.ReadFirebaseWS(stats_base + "total",
						delegate(string text) // success
						{
						},
						delegate(bool success2)
						{
						},
						timeOut
					);
				},
				timeOut
			);
		}

		static void SendChange(LegalState _from, LegalState _to)
		{
			if(_to == _from)
			{
				return;
			}

			Initialize();
			// Going from no to yes requests stats_base plus "no_yes".
			Beacon.ReadFirebaseWS(stats_base + LegalStateToString(_from) + "_" + LegalStateToString(_to),
				delegate(string text) // success
				{
				},
				delegate(bool success)
				{
				},
				timeOut
			);
		}

		static string LegalStateToString(LegalState _state)
		{
			string text = string.Empty;

			switch(_state)
			{
			case LegalState.no:
				text = "no";
				break;
			case LegalState.yes:
				text = "yes";
				break;
			case LegalState.min:
				text = "min";
				break;
			}

			return text;
		}
	}
}
