// Stand-in for Unity's Quaternion and Matrix4x4: not the engine; only the members the game's scripts call.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);
		const float Rad2Deg = 180f / (float)Math.PI;

		static Quaternion Axis(Vector3 axis, float degrees)
		{
			double h = degrees * Math.PI / 360.0; float s = (float)Math.Sin(h);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
		}

		// Unity's order: z first, then x, then y.
		public static Quaternion Euler(float x, float y, float z) =>
			Axis(Vector3.up, y) * Axis(Vector3.right, x) * Axis(Vector3.forward, z);
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
		public static Quaternion Inverse(Quaternion q) { float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w; if (n == 0) n = 1; return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n); }

		public Vector3 eulerAngles
		{
			get
			{
				// Rotation matrix entries, then angles for R = Ry * Rx * Rz.
				float m12 = 2 * (y * z - w * x);
				float sx = Mathf.Clamp(-m12, -1, 1);
				float ex = (float)Math.Asin(sx);
				float ey, ez;
				if (Math.Abs(sx) < 0.99999f)
				{
					float m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y);
					float m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z);
					ey = (float)Math.Atan2(m02, m22);
					ez = (float)Math.Atan2(m10, m11);
				}
				else
				{
					float m01 = 2 * (x * y - w * z), m00 = 1 - 2 * (y * y + z * z);
					ey = 0;
					ez = (float)Math.Atan2(-m01, m00);
				}
				return new Vector3(Wrap(ex * Rad2Deg), Wrap(ey * Rad2Deg), Wrap(ez * Rad2Deg));
			}
		}
		static float Wrap(float a) { a %= 360f; if (a < 0) a += 360f; if (a >= 359.9999f) a = 0; return a; }

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}
	}

	[Serializable]
	public struct Matrix4x4
	{
		// Row r, column c in m[r * 4 + c]; every matrix here is made new, so the array is never shared by two.
		float[] m;

		/// <summary>
		/// A Matrix4x4 made as default (new Matrix4x4() or a field never set) has no array, so
		/// reading or writing an element throws NullReferenceException here, unlike Unity, where
		/// such a matrix is all zeros.
		/// </summary>
		float this[int r, int c]
		{
			get => m[r * 4 + c];
			set => m[r * 4 + c] = value;
		}

		static Matrix4x4 Zero() => new Matrix4x4 { m = new float[16] };

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 c0 = q * new Vector3(s.x, 0, 0), c1 = q * new Vector3(0, s.y, 0), c2 = q * new Vector3(0, 0, s.z);
			var m = Zero();
			m[0, 0] = c0.x; m[1, 0] = c0.y; m[2, 0] = c0.z;
			m[0, 1] = c1.x; m[1, 1] = c1.y; m[2, 1] = c1.z;
			m[0, 2] = c2.x; m[1, 2] = c2.y; m[2, 2] = c2.z;
			m[0, 3] = pos.x; m[1, 3] = pos.y; m[2, 3] = pos.z; m[3, 3] = 1;
			return m;
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			var m = Zero();
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++)
				{
					float s = 0;
					for (int k = 0; k < 4; k++) s += a[r, k] * b[k, c];
					m[r, c] = s;
				}
			return m;
		}

		// The matrices here are affine (TRS products and their inverses), so no division by w.
		public Vector3 MultiplyPoint(Vector3 p) => new Vector3(
			m[0] * p.x + m[1] * p.y + m[2] * p.z + m[3],
			m[4] * p.x + m[5] * p.y + m[6] * p.z + m[7],
			m[8] * p.x + m[9] * p.y + m[10] * p.z + m[11]);
		public Vector3 MultiplyVector(Vector3 v) => new Vector3(
			m[0] * v.x + m[1] * v.y + m[2] * v.z,
			m[4] * v.x + m[5] * v.y + m[6] * v.z,
			m[8] * v.x + m[9] * v.y + m[10] * v.z);

		public Matrix4x4 inverse
		{
			get
			{
				// Gauss-Jordan on a copy; a singular matrix gives zero, as Unity does.
				var a = new double[4, 8];
				for (int r = 0; r < 4; r++) { for (int c = 0; c < 4; c++) a[r, c] = this[r, c]; a[r, r + 4] = 1; }
				for (int col = 0; col < 4; col++)
				{
					int piv = col;
					for (int r = col + 1; r < 4; r++) if (Math.Abs(a[r, col]) > Math.Abs(a[piv, col])) piv = r;
					if (Math.Abs(a[piv, col]) < 1e-12) return Zero();
					if (piv != col) for (int c = 0; c < 8; c++) { double t = a[col, c]; a[col, c] = a[piv, c]; a[piv, c] = t; }
					double d = a[col, col];
					for (int c = 0; c < 8; c++) a[col, c] /= d;
					for (int r = 0; r < 4; r++)
					{
						if (r == col) continue;
						double f = a[r, col];
						if (f == 0) continue;
						for (int c = 0; c < 8; c++) a[r, c] -= f * a[col, c];
					}
				}
				var m = Zero();
				for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) m[r, c] = (float)a[r, c + 4];
				return m;
			}
		}
	}
}
