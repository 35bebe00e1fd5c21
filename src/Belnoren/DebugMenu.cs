using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Belnoren
{
	/// <summary>
	/// Hidden debug menu. Ten TickOpen calls toggle it, and sections update only while debugging is
	/// enabled.
	/// </summary>
	public class DebugMenu : MonoBehaviour
	{
	
		public static List<DebugSection> sections;

		static PrefBool debugActive;
		public static PrefBool debugEnabledAll;

		static ServerBool generalSwitch;

		public static bool active {
			get {
				return debugActive.content;
			}
		}

		static bool initiated;

		const string build = "2018_12_05_03";
		public const bool debug = true;
		static bool onNumberWindow;
		static int numberWindowMin;
		static int numberWindowMax = 1;
		static System.Action<int> numberWindowAction;



		static int open;
		static int currentSection = -1;

		static UnityEngine.EventSystems.EventSystem eventSystem;

		public static void StartNumberWindow (int _min, int _max, int _current, System.Action<int> _onEnd)
		{
			// A reversed range or a missing callback is ignored and no window opens.
			if (_min > _max || _onEnd == null) {
				
				return;
			}
			onNumberWindow = true;
			numberWindowMax = _max;
			numberWindowMin = _min;
			currentWindowNumber = _current.ToString ();
			numberWindowAction = _onEnd;


		}

		/// <summary>
		/// Needs the all flag or at least one enabled section, and then the server general switch
		/// still decides.
		/// </summary>
		static bool debugEnabled {
			get {
				if (debugEnabledAll.content) {
					
					return generalSwitch.content;
				}
				for (int i = 0; i < sections.Count; i++) {
					if (sections [i].sectionEnabled.content) {


						return generalSwitch.content;
					}
				}
				return false;
			}
		}

		static string currentWindowNumber = "0";

		public static void Initiate ()
		{
			if (!initiated) {
				sections = new List<DebugSection> (32);
				sections.Add (new DebugMenu_Data ());
				sections.Add (new DebugMenu_Kitchen ());


				debugEnabledAll = new PrefBool ("belnoren_debugmenu_enabledAll", Pref.MergeType.Local, false, false);
				// Forces the all flag on every time setup runs.
				debugEnabledAll.SetValue (true, false);
				


				debugActive = new PrefBool ("belnoren_debugmenu_active", Pref.MergeType.Local, false, false);
				generalSwitch = ServerConfigs.GetVar ("belnoren_debugmenu_generalSwitch", true, ServerConfigs.ProviderType.Any);

				// Captured once here. An EventSystem must exist when Initiate first runs, because
				// TickOpen sets its enabled flag.
				eventSystem = UnityEngine.EventSystems.EventSystem.current;

				initiated = true;
			}
		}

		public static bool showing;
		static int page = 0;

		public static void TickOpen ()
		{
			if (!initiated) {
				Initiate ();
			}
			if (debugEnabled) {
				open++;
				// Every tenth tick flips active and resets the count. Ticks made while debugging
				// is disabled are not counted.
				if (open >= 10) {
					debugActive.SetValue (!debugActive.content, false);

					// Turning the menu off also hides it, and input through the captured
					// EventSystem follows showing.
					showing = showing && debugActive.content;
					eventSystem.enabled = showing;
					open = 0;
				}
			}
		}

		public void Start ()
		{
			Initiate ();
		}

		public void Update ()
		{
			if (initiated) {
				if (debugEnabled) {
					for (int i = 0; i < sections.Count; i++) {
						if (debugEnabledAll.content || sections [i].sectionEnabled.content) {
							// Unscaled time keeps the sections running while the game is paused.
							// The flag tells a section whether it is the one selected.
							sections [i].Update (Time.unscaledDeltaTime, i == currentSection);
						}
					}
				}
			}
		}

	}
}
