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

		public static GUISkin skin => s_Skin ??= new GUISkin();

		public static bool Button(Rect position, string text) => Button(position, text, skin.button);

		/// <summary>True for the first button of the frame whose rect holds the host's click; that click is then used up.</summary>
		public static bool Button(Rect position, string text, GUIStyle style) => Host.TakeGUIClick(position);
	}

	public class GUISkin : Object
	{
		public GUIStyle button { get; } = new GUIStyle();
	}

	public class GUIStyle
	{
		public GUIStyle() { }

		/// <summary>A copy of another style.</summary>
		public GUIStyle(GUIStyle other)
		{
			if (other != null) fontSize = other.fontSize;
		}

		/// <summary>A style named by a string (new GUIStyle("box")): nothing is drawn, so a default one.</summary>
		public static implicit operator GUIStyle(string str) => new GUIStyle();

		/// <summary>0 means the font's own size.</summary>
		public int fontSize { get; set; }
	}
}
