// Stand-in for Unity's Color and Rect: not the engine; only the members the game's scripts call.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white => new Color(1, 1, 1, 1);
		public static Color red => new Color(1, 0, 0, 1);
		public static Color green => new Color(0, 1, 0, 1);
		public static Color yellow => new Color(1, 0.92156863f, 0.015686275f, 1);
		public static Color cyan => new Color(0, 1, 1, 1);
		public static Color magenta => new Color(1, 0, 1, 1);
		public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1);

		public static Color Lerp(Color x, Color y, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
		}
	}

	[Serializable]
	public struct Rect
	{
		float _x, _y, _w, _h;
		public Rect(float x, float y, float width, float height) { _x = x; _y = y; _w = width; _h = height; }

		public float x { get => _x; set => _x = value; }
		public float y { get => _y; set => _y = value; }
		public float width { get => _w; set => _w = value; }
		public float height { get => _h; set => _h = value; }
		public Vector2 position => new Vector2(_x, _y);
		public Vector2 size => new Vector2(_w, _h);
	}
}
