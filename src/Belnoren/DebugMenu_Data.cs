/*
 * Draws the DATA debug section: a wide button showing time to the next sync, a button that bumps
 * the save counter before a forced check, and three erase buttons each guarded by a tap countdown
 * that Enter resets.
 */
using UnityEngine;

namespace Belnoren
{
	public class DebugMenu_Data : DebugSection
	{
		int sureLocal;
		int sureCloud;
		int sureAll;

		const int maxTaps = 3;

		public DebugMenu_Data()
			: base("DATA", "data")
		{
		}

		public override void Enter()
		{
			this.sureLocal = maxTaps;
			this.sureCloud = maxTaps;
			this.sureAll = maxTaps;
		}

		public override void Draw(float _y = 0f, float _x = 0f)
		{
			float x = _x;
			float y = _y;

			float width = Screen.width * .33334f;
			float height = Screen.height * .1f;

			float checkTime = Octahedron.realtimeSinceStartup - Octahedron.lastTime;
			// Interval minus the time elapsed since the last check; an interval of 60 and 45.2
			// elapsed give 14.8, shown as 15 seconds.
			float timeLeft = Octahedron.interTime - checkTime;

			if (DebugSection.Button(ref x, ref y, width * 2f, height,
				"Next sync: " + Tools.SecondsToText(Mathf.CeilToInt(timeLeft)) + "\n" +
				"Allowed: " + Octahedron.allowed + " Delayed: "))
			{
				Octahedron.Check(force: true);
			}

			if (DebugSection.Button(ref x, ref y, width, height, "FORCE SYNC"))
			{
				SaveCentral.saveCount.SetValue(SaveCentral.saveCount.content + 1);
				Octahedron.Check(force: true);
			}

			// Label shows the count plus one: taps move it 3, 2, 1, 0, showing ? 3, ? 2, ? 1, and
			// the fourth tap erases prefs and quits.
			if (DebugSection.Button(ref x, ref y, width, height, "ERASE LOCAL" + (this.sureLocal >= maxTaps ? string.Empty : "? " + (this.sureLocal + 1))))
			{
				if (this.sureLocal == 0)
				{
					PlayerPrefs.DeleteAll();
					DebugMenu_Data.Quit();
				}

				this.sureLocal--;
			}

			if (DebugSection.Button(ref x, ref y, width, height, "ERASE CLOUD" + (this.sureCloud >= maxTaps ? string.Empty : "? " + (this.sureCloud + 1))))
			{
				if (this.sureCloud == 0)
				{
					Octahedron.Erase();
					// Cloud erase keeps the app running, so the countdown is re-armed here.
					this.sureCloud = maxTaps;
				}
				else
				{
					this.sureCloud--;
				}
			}

			if (DebugSection.Button(ref x, ref y, width, height, "ERASE ALL" + (this.sureAll >= maxTaps ? string.Empty : "? " + (this.sureAll + 1))))
			{
				if (this.sureAll == 0)
				{
					Octahedron.Erase(delegate
					{
						PlayerPrefs.DeleteAll();
						DebugMenu_Data.Quit();
					});
				}

				this.sureAll--;
			}
		}

		static public void Quit()
		{
			Application.Quit();
		}
	}
}
