/*
 * Keeps one GameObject alive across scene loads that creates or destroys an analytics object
 * according to Legal.consented, and fetches a URL's text with a timeout. Initialize runs from both
 * Awake and Update. The first copy to run claims the static instance, and later copies destroy
 * their own GameObject. ConsiderGameAnalytics runs once, is registered with Legal.Register, and
 * OnDestroy passes it to Legal.Forget.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Belnoren
{
	public class Beacon : MonoBehaviour
	{
		public static Beacon instance;

		public GameObject gameAnalyticsPrefab;
		public GameObject consentPrefab;

		[System.NonSerialized]
		public GameObject gameAnalytics;

		bool initialized;

		void Awake ()
		{
			Initialize ();
		}

		void Update ()
		{
			Initialize ();
		}

		void Initialize (bool _force = false)
		{
			if (!initialized || _force) {
				if (instance != null) {
					Destroy (gameObject);
				} else {
					DontDestroyOnLoad (gameObject);
					instance = this;
					ConsiderGameAnalytics ();
					Legal.Register (ConsiderGameAnalytics);
					initialized = true;
				}
			}
		}

		void OnDestroy ()
		{
			// Only the copy that claimed the instance sets initialized, so a destroyed duplicate
			// unregisters nothing.
			if (initialized)
				Legal.Forget (ConsiderGameAnalytics);
		}

		void ConsiderGameAnalytics ()
		{
			if (gameAnalyticsPrefab != null && Legal.consented) {
				gameAnalytics = Instantiate (gameAnalyticsPrefab);
			}
			if (!Legal.consented && gameAnalytics != null) {
				Destroy (gameAnalytics);
			}
		}

		public void ShowConsent ()
		{
			Instantiate (consentPrefab);
		}

		public static void ReadFirebaseWS (string _url, System.Action<string> _onSuccess, System.Action<bool> _onEnd,float _timeOut = 3f, MonoBehaviour _caller = null)
		{
			if (_caller != null) {
				_caller.StartCoroutine (M_ReadFirebaseWS (_url, _onSuccess,_onEnd,_timeOut));
			} else if (instance != null) {
				instance.StartCoroutine (M_ReadFirebaseWS (_url, _onSuccess,_onEnd,_timeOut));
			} else {
				CoroutineCaller.Create ().StartCoroutine (M_ReadFirebaseWS (_url, _onSuccess,_onEnd,_timeOut));
			} 
		}

		public static IEnumerator M_ReadFirebaseWS (string _url, System.Action<string> _onSuccess, System.Action<bool> _onEnd, float _timeOut)
		{
			WWW www = new WWW (_url);
			float timer = 0f;
			bool failed = false;
			while (!www.isDone) {
				// The timer advances by scaled Time.deltaTime, so at a timeScale of 0 it never
				// times out; a 3 s limit at 60 fps is about 180 frames.
				if (timer > _timeOut) {
					failed = true;
					break;
				}
				timer += Time.deltaTime;
				yield return null;
			}
			if (failed) {
				www.Dispose ();
			} else if (www.error == null) {
				if (!string.IsNullOrEmpty (www.text)) {
					if (_onSuccess != null) {
						_onSuccess (www.text);
					}
				}
			}
			// _onEnd gets true whenever the download finished in time, even if it returned an
			// error or empty text.
			if (_onEnd != null) {
				_onEnd (!failed);
			}
		}
	}
}
