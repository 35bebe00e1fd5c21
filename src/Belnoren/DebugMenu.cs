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



		static int openTicks;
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
				openTicks++;
				// Every tenth tick flips active and resets the count. Ticks made while debugging
				// is disabled are not counted.
				if (openTicks >= 10) {
					debugActive.SetValue (!debugActive.content, false);

					// Turning the menu off also hides it, and the captured EventSystem takes
					// input again whenever the menu is hidden.
					showing = showing && debugActive.content;
					eventSystem.enabled = !showing;
					openTicks = 0;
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

		/// <summary>
		/// While the menu is active, a button in the bottom left corner shows it. Shown, it takes the
		/// screen: a row with CLOSE and the section pages, a row of section tabs (three a page), then
		/// the selected section's buttons; or the number window while one is open. Buttons are a
		/// third of the screen wide and a tenth high, laid out by DebugSection.Button.
		/// </summary>
		public void OnGUI ()
		{
			if (!initiated || !debugEnabled || !active) {
				return;
			}
			float width = Screen.width * .33334f;
			float height = Screen.height * .1f;
			float x = 0f;
			float y = 0f;

			if (!showing) {
				y = Screen.height - height * .5f;
				if (DebugSection.Button (ref x, ref y, width * .5f, height * .5f, "DEBUG")) {
					SetShowing (true);
				}
				return;
			}
			if (onNumberWindow) {
				DrawNumberWindow (width, height);
				return;
			}

			int pages = Mathf.Max (1, (sections.Count + 2) / 3);
			if (DebugSection.Button (ref x, ref y, width, height, "CLOSE\n" + build)) {
				SetShowing (false);
				return;
			}
			if (DebugSection.Button (ref x, ref y, width, height, "<")) {
				page = (page + pages - 1) % pages;
			}
			if (DebugSection.Button (ref x, ref y, width, height, ">\n" + (page + 1) + "/" + pages)) {
				page = (page + 1) % pages;
			}
			x = 0f;
			y = height;
			for (int i = page * 3; i < sections.Count && i < page * 3 + 3; i++) {
				if (DebugSection.Button (ref x, ref y, width, height, i == currentSection ? "[" + sections [i].title + "]" : sections [i].title)) {
					Select (i == currentSection ? -1 : i);
				}
			}
			if (currentSection >= 0 && currentSection < sections.Count) {
				sections [currentSection].Draw (height * 2f, 0f);
			}
		}

		static void SetShowing (bool _showing)
		{
			showing = _showing;
			// The game underneath takes no taps while the menu is shown.
			if (eventSystem != null) {
				eventSystem.enabled = !showing;
			}
			if (currentSection >= 0) {
				if (showing) {
					sections [currentSection].Show ();
				} else {
					sections [currentSection].Hide ();
				}
			}
		}

		/// <summary>
		/// Leaves the current section and enters another (-1: none).
		/// </summary>
		static void Select (int _section)
		{
			if (currentSection >= 0) {
				sections [currentSection].Exit ();
			}
			currentSection = _section;
			if (currentSection >= 0) {
				sections [currentSection].Enter ();
			}
		}

		/// <summary>
		/// The number being typed, digit buttons, and OK, which hands it on clamped to the window's
		/// range.
		/// </summary>
		static void DrawNumberWindow (float _width, float _height)
		{
			float x = 0f;
			float y = 0f;
			DebugSection.Button (ref x, ref y, _width * 3f, _height, currentWindowNumber + "\n[" + numberWindowMin + ", " + numberWindowMax + "]");
			for (int d = 1; d <= 10; d++) {
				if (DebugSection.Button (ref x, ref y, _width, _height, (d % 10).ToString ()) && currentWindowNumber.Length < 10) {
					currentWindowNumber = (currentWindowNumber == "0" ? string.Empty : currentWindowNumber) + (d % 10);
				}
			}
			if (DebugSection.Button (ref x, ref y, _width, _height, "DEL")) {
				currentWindowNumber = currentWindowNumber.Length > 1 ? currentWindowNumber.Substring (0, currentWindowNumber.Length - 1) : "0";
			}
			if (DebugSection.Button (ref x, ref y, _width, _height, "CANCEL")) {
				onNumberWindow = false;
			}
			if (DebugSection.Button (ref x, ref y, _width, _height, "OK")) {
				onNumberWindow = false;
				long number;
				long.TryParse (currentWindowNumber, out number);
				numberWindowAction ((int)System.Math.Max (numberWindowMin, System.Math.Min (numberWindowMax, number)));
			}
		}

	}
}
