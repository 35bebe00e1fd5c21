/*
 * Base for debug menu sections: title, id, a locally stored enabled flag keyed by id, virtual
 * lifecycle hooks and a shared row-wrapping button helper.
 */
using UnityEngine;

namespace Belnoren
{
	public class DebugSection
	{
		static public GUIStyle style = new GUIStyle("box");
		public string title;
		public string id;
		public PrefBool sectionEnabled;

		public DebugSection(string _title, string _id)
		{
			this.title = _title;
			this.id = _id;
			this.sectionEnabled = new PrefBool("belnoren_debugmenu_sectionEnabled_" + this.id, Pref.MergeType.Local);
		}

		public virtual void Draw(float _y = 0f, float _x = 0f)
		{
		}

		public virtual void Enter()
		{
		}

		public virtual void Exit()
		{
		}

		public virtual void Show()
		{
		}

		public virtual void Hide()
		{
		}

		public virtual void Update(float _deltaTime, bool _active)
		{
		}

		static public bool Button(ref float _x, ref float _y, float _width, float _height, string _content)
		{
			var rect = new Rect(_x, _y, _width, _height);
			_x += _width;

			// Wraps to a new row once the next x reaches the right edge; three buttons of 0.33334
			// screen width sum past it.
			if (_x >= Screen.width - 1)
			{
				_y += _height;
				_x = 0f;
			}

			DebugSection.GetDefaultStyle();

			return GUI.Button(rect, _content, style);
		}

		static public GUIStyle GetDefaultStyle()
		{
			style = GUI.skin.button;
			// Scales in steps of 12 by screen height: 1080 gives round(1.76) = 2, so 24.
			style.fontSize = Mathf.RoundToInt(Screen.height / 614f) * 12;

			return style;
		}
	}
}
