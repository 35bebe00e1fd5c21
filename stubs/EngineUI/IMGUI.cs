// Stand-in for Unity's immediate-mode GUI (GUI, GUISkin, GUIStyle): not the engine; only the members the game's
// scripts call. Nothing is drawn. GUI.Button is true when the host clicked inside its rect for this frame
// (Host.ClickGUI), in IMGUI coordinates: pixels, y down from the top of the screen.
using StandIn;

namespace UnityEngine
{
	public static class GUI
	{
		static GUISkin s_Skin;

		/// <summary>Tint of what is drawn next; kept only.</summary>
		public static Color color { get; set; } = Color.white;

		public static GUISkin skin
		{
			get => s_Skin ??= new GUISkin();
			set => s_Skin = value;
		}

		public static bool Button(Rect position, string text) => Button(position, text, skin.button);

		/// <summary>True for the first button of the frame whose rect holds the host's click; that click is then used up.</summary>
		public static bool Button(Rect position, string text, GUIStyle style) => Host.TakeGUIClick(position);
	}

	public class GUISkin : Object
	{
		GUIStyle m_box = new GUIStyle { name = "box" };
		GUIStyle m_button = new GUIStyle { name = "button" };
		GUIStyle m_label = new GUIStyle { name = "label" };

		public GUIStyle box { get => m_box; set => m_box = value; }
		public GUIStyle button { get => m_button; set => m_button = value; }
		public GUIStyle label { get => m_label; set => m_label = value; }

		/// <summary>The style of that name, as GUIStyle's conversion from a string finds it.</summary>
		public GUIStyle GetStyle(string styleName)
		{
			switch (styleName?.ToLowerInvariant())
			{
				case "box": return m_box;
				case "button": return m_button;
				case "label": return m_label;
				default: return new GUIStyle { name = styleName ?? "" };
			}
		}
	}

	public class GUIStyle
	{
		public GUIStyle() { }

		/// <summary>A copy of another style; new GUIStyle("box") copies the skin's box style, as in Unity.</summary>
		public GUIStyle(GUIStyle other)
		{
			if (other == null) return;
			name = other.name;
			fontSize = other.fontSize;
		}

		public static implicit operator GUIStyle(string str) => GUI.skin.GetStyle(str);

		public string name { get; set; } = "";
		/// <summary>0 means the font's own size.</summary>
		public int fontSize { get; set; }
	}
}
