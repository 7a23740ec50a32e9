// Stand-in for UnityEngine's math types (Vector2, Vector3, Quaternion, Color, Mathf, Random): Unity's conventions
// (left-handed, Y up, Z forward, degrees), == on vectors and colours is near-equality, only the members the scripts use
// are public; the internal helpers serve the rest of the stand-in (Transform, Physics, Camera).
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public float magnitude { get { return (float)Math.Sqrt((double)x * x + (double)y * y); } }
		internal float sqrMagnitude { get { return x * x + y * y; } }

		public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }

		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
		public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

		public override bool Equals(object other) { return other is Vector2 v && x.Equals(v.x) && y.Equals(v.y); }
		public override int GetHashCode() { return HashCode.Combine(x, y); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }
		internal static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		internal static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		internal static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

		public float magnitude { get { return (float)Math.Sqrt((double)x * x + (double)y * y + (double)z * z); } }
		internal float sqrMagnitude { get { return x * x + y * y + z * z; } }

		// Unity returns zero for a vector too short to normalise.
		internal Vector3 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1e-5f ? this / m : zero;
			}
		}

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp(t, 0f, 1f);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		internal static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		internal static Vector3 Divide(Vector3 a, Vector3 b) { return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z); }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals(object other) { return other is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z); }
		public override int GetHashCode() { return HashCode.Combine(x, y, z); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		internal Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		static Quaternion AngleAxis(double degrees, double ax, double ay, double az)
		{
			double h = degrees * Math.PI / 360.0;
			double s = Math.Sin(h);
			return new Quaternion((float)(ax * s), (float)(ay * s), (float)(az * s), (float)Math.Cos(h));
		}

		// Turns about Z, then X, then Y: q = qY * qX * qZ.
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, 0, 1, 0) * AngleAxis(x, 1, 0, 0) * AngleAxis(z, 0, 0, 1);
		}

		// Read back from the rotation matrix R = Ry * Rx * Rz (columns: right, up, forward).
		public Vector3 eulerAngles
		{
			get
			{
				double qx = x, qy = y, qz = z, qw = w;
				double n = qx * qx + qy * qy + qz * qz + qw * qw;
				double s = n > 0 ? 2.0 / n : 0;
				double m00 = 1 - s * (qy * qy + qz * qz), m10 = s * (qx * qy + qw * qz), m20 = s * (qx * qz - qw * qy);
				double m11 = 1 - s * (qx * qx + qz * qz), m12 = s * (qy * qz - qw * qx);
				double m02 = s * (qx * qz + qw * qy), m22 = 1 - s * (qx * qx + qy * qy);
				double ex = Math.Asin(Math.Clamp(-m12, -1.0, 1.0)), ey, ez;
				if (Math.Abs(m12) < 0.999999)
				{
					ey = Math.Atan2(m02, m22);
					ez = Math.Atan2(m10, m11);
				}
				else
				{
					// Gimbal lock: only y +/- z is known; put it all in y.
					ey = Math.Atan2(-m20, m00);
					ez = 0;
				}
				const double deg = 180.0 / Math.PI;
				return new Vector3(Wrap360(ex * deg), Wrap360(ey * deg), Wrap360(ez * deg));
			}
		}

		static float Wrap360(double a)
		{
			float f = (float)(a - 360.0 * Math.Floor(a / 360.0));
			return f >= 360f || f < 0f ? 0f : f;
		}

		// The rotation whose forward is the given direction and whose up stays as close to world up as it can.
		public static Quaternion LookRotation(Vector3 forward)
		{
			Vector3 f = forward.normalized;
			// A zero forward gives identity here with no message, while Unity also logs that the
			// look rotation viewing vector is zero.
			if (f.sqrMagnitude == 0f)
				return identity;
			Vector3 r = Vector3.Cross(Vector3.up, f);
			r = r.sqrMagnitude < 1e-12f ? Vector3.right : r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			return FromBasis(r, u, f);
		}

		internal static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
		{
			double m00 = r.x, m10 = r.y, m20 = r.z, m01 = u.x, m11 = u.y, m21 = u.z, m02 = f.x, m12 = f.y, m22 = f.z;
			double trace = m00 + m11 + m22, qx, qy, qz, qw;
			if (trace > 0)
			{
				double s = Math.Sqrt(trace + 1.0) * 2;
				qw = 0.25 * s; qx = (m21 - m12) / s; qy = (m02 - m20) / s; qz = (m10 - m01) / s;
			}
			else if (m00 > m11 && m00 > m22)
			{
				double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2;
				qw = (m21 - m12) / s; qx = 0.25 * s; qy = (m01 + m10) / s; qz = (m02 + m20) / s;
			}
			else if (m11 > m22)
			{
				double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2;
				qw = (m02 - m20) / s; qx = (m01 + m10) / s; qy = 0.25 * s; qz = (m12 + m21) / s;
			}
			else
			{
				double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2;
				qw = (m10 - m01) / s; qx = (m02 + m20) / s; qy = (m12 + m21) / s; qz = 0.25 * s;
			}
			return new Quaternion((float)qx, (float)qy, (float)qz, (float)qw);
		}

		internal static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n <= 0f)
				return identity;
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		// v' = q v q^-1 for a unit q, written out: v + 2w (u x v) + 2 u x (u x v), u = (x, y, z).
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2f;
			return v + t * q.w + Vector3.Cross(u, t);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b) : this(r, g, b, 1f) { }

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.92f, 0.016f, 1f); } }
		public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }

		public static bool operator ==(Color p, Color q)
		{
			float dr = p.r - q.r, dg = p.g - q.g, db = p.b - q.b, da = p.a - q.a;
			return dr * dr + dg * dg + db * db + da * da < 1e-10f;
		}

		public static bool operator !=(Color p, Color q) { return !(p == q); }

		public override bool Equals(object other)
		{
			return other is Color c && r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);
		}

		public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;

		// Halves go to the even neighbour, as Math.Round does by default.
		public static float Round(float f) { return (float)Math.Round(f); }

		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }

		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0f, 1f); }

		// The angle from current to target, in [-180, 180].
		public static float DeltaAngle(float current, float target)
		{
			float d = (target - current) % 360f;
			if (d < 0f)
				d += 360f;
			if (d > 180f)
				d -= 360f;
			return d;
		}

		// Lerp the short way round the circle.
		public static float LerpAngle(float a, float b, float t) { return a + DeltaAngle(a, b) * Clamp(t, 0f, 1f); }
	}

	public static class Random
	{
		static readonly System.Random rng = new System.Random();

		// min included, max left out; an empty range gives min.
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

		// Both ends included.
		public static float Range(float min, float max)
		{
			const int steps = 1 << 24;
			int k = rng.Next(0, steps + 1);
			if (k == steps)
				return max;
			float v = min + (max - min) * (k / (float)steps);
			return min <= max ? Mathf.Clamp(v, min, max) : Mathf.Clamp(v, max, min);
		}
	}
}
