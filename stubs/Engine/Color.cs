// Stand-in for Unity's Color and Rect: not the engine; only the members the game's scripts call.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Color : IEquatable<Color>
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white => new Color(1, 1, 1, 1);
		public static Color clear => new Color(0, 0, 0, 0);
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

		public static bool operator ==(Color x, Color y) => x.Equals(y);
		public static bool operator !=(Color x, Color y) => !x.Equals(y);

		public bool Equals(Color o) => r == o.r && g == o.g && b == o.b && a == o.a;
		public override bool Equals(object o) => o is Color c && Equals(c);
		public override int GetHashCode() => HashCode.Combine(r, g, b, a);
		public override string ToString() => string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}

	[Serializable]
	public struct Rect : IEquatable<Rect>
	{
		float _x, _y, _w, _h;
		public Rect(float x, float y, float width, float height) { _x = x; _y = y; _w = width; _h = height; }
		public Rect(Vector2 position, Vector2 size) { _x = position.x; _y = position.y; _w = size.x; _h = size.y; }

		public float x { get => _x; set => _x = value; }
		public float y { get => _y; set => _y = value; }
		public float width { get => _w; set => _w = value; }
		public float height { get => _h; set => _h = value; }
		public Vector2 position { get => new Vector2(_x, _y); set { _x = value.x; _y = value.y; } }
		public Vector2 size { get => new Vector2(_w, _h); set { _w = value.x; _h = value.y; } }
		public float xMin { get => Math.Min(_x, _x + _w); set { float xm = xMax; _x = value; _w = xm - _x; } }
		public float yMin { get => Math.Min(_y, _y + _h); set { float ym = yMax; _y = value; _h = ym - _y; } }
		public float xMax { get => Math.Max(_x, _x + _w); set => _w = value - _x; }
		public float yMax { get => Math.Max(_y, _y + _h); set => _h = value - _y; }

		public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;

		public static bool operator ==(Rect a, Rect b) => a.Equals(b);
		public static bool operator !=(Rect a, Rect b) => !a.Equals(b);
		public bool Equals(Rect o) => _x == o._x && _y == o._y && _w == o._w && _h == o._h;
		public override bool Equals(object o) => o is Rect r && Equals(r);
		public override int GetHashCode() => HashCode.Combine(_x, _y, _w, _h);
		public override string ToString() => string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", _x, _y, _w, _h);
	}
}
