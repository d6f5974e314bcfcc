// Stand-in for the Unity engine: vectors, rotations, colours and the math helpers the game's scripts call.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }

		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", this.x, this.y); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		/// <summary>
		/// Any index other than 0 or 1 gives z in this stub, unlike Unity, which throws
		/// IndexOutOfRangeException for an index outside 0 to 2.
		/// </summary>
		public float this[int i] { get { return i == 0 ? this.x : (i == 1 ? this.y : this.z); } }

		public float sqrMagnitude { get { return this.x * this.x + this.y * this.y + this.z * this.z; } }
		public float magnitude { get { return (float)Math.Sqrt(this.sqrMagnitude); } }
		public Vector3 normalized { get { float m = this.magnitude; return m > 1e-5f ? this / m : zero; } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode() { return this.x.GetHashCode() ^ this.y.GetHashCode() << 2 ^ this.z.GetHashCode() >> 2; }

		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static float Angle(Vector3 from, Vector3 to)
		{
			float m = from.magnitude * to.magnitude;
			return m < 1e-10f ? 0f : (float)Math.Acos(Mathf.Clamp(Dot(from, to) / m, -1f, 1f)) * Mathf.Rad2Deg;
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float m = d.magnitude;
			return m <= maxDistanceDelta || m == 0f ? target : current + d / m * maxDistanceDelta;
		}

		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", this.x, this.y, this.z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			axis = axis.normalized;
			double half = angle * Mathf.Deg2Rad / 2.0;
			float s = (float)Math.Sin(half);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
		}

		/// <summary>Rotates z degrees about z, then x about x, then y about y, as Unity does.</summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			Vector3 f = forward.normalized;
			if (f == Vector3.zero)
			{
				// A zero forward vector gives identity silently here, while Unity also logs a
				// message that the look rotation viewing vector is zero.
				return identity;
			}
			Vector3 r = Vector3.Cross(Vector3.up, f).normalized;
			if (r == Vector3.zero)
			{
				r = Vector3.right;
			}
			Vector3 u = Vector3.Cross(f, r);
			float trace = r.x + u.y + f.z;
			if (trace > 0f)
			{
				float s = (float)Math.Sqrt(trace + 1f) * 2f;
				return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
			}
			if (r.x > u.y && r.x > f.z)
			{
				float s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f;
				return new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			if (u.y > f.z)
			{
				float s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f;
				return new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			float t = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
			return new Quaternion((f.x + r.z) / t, (f.y + u.z) / t, 0.25f * t, (r.y - u.x) / t);
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float sign = Dot(a, b) < 0f ? -1f : 1f;
			return Normalize(new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t, a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float dot = Dot(a, b);
			float sign = dot < 0f ? -1f : 1f;
			dot *= sign;
			if (dot > 0.9995f)
			{
				return Lerp(a, b, t);
			}
			double theta = Math.Acos(dot);
			float wa = (float)(Math.Sin((1 - t) * theta) / Math.Sin(theta));
			float wb = (float)(Math.Sin(t * theta) / Math.Sin(theta)) * sign;
			return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
		}

		/// <summary>Angles about x, y and z in 0..360, for the z-then-x-then-y order of Euler.</summary>
		public Vector3 eulerAngles
		{
			get
			{
				float sx = 2f * (this.w * this.x - this.y * this.z);
				double ax = Math.Asin(Mathf.Clamp(sx, -1f, 1f));
				double ay = Math.Atan2(2f * (this.x * this.z + this.w * this.y), 1f - 2f * (this.x * this.x + this.y * this.y));
				double az = Math.Atan2(2f * (this.x * this.y + this.w * this.z), 1f - 2f * (this.x * this.x + this.z * this.z));
				return new Vector3(Wrap(ax), Wrap(ay), Wrap(az));
			}
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}

		private static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		private static Quaternion Normalize(Quaternion q)
		{
			float n = (float)Math.Sqrt(Dot(q, q));
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		private static float Wrap(double radians)
		{
			float d = (float)(radians * Mathf.Rad2Deg) % 360f;
			d = d < 0f ? d + 360f : d;
			return d >= 360f ? 0f : d;
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180.0);
		public const float Rad2Deg = (float)(180.0 / Math.PI);

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static float Clamp(float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		/// <summary>A critically damped spring toward target over about smoothTime seconds of game time.</summary>
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
		{
			float omega = 2f / Math.Max(0.0001f, smoothTime);
			float x = omega * Time.deltaTime;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target;
			float temp = (currentVelocity + omega * change) * Time.deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			float output = target + (change + temp) * exp;
			if (target - current > 0f == output > target)
			{
				currentVelocity = 0f;
				return target;
			}
			return output;
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
	}

	public static class Random
	{
		private static readonly System.Random rng = new System.Random();

		/// <summary>An int from min up to, but not including, max.</summary>
		public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }
		/// <summary>
		/// The result never reaches max, because NextDouble stays below 1, while Unity's float
		/// Range includes max.
		/// </summary>
		public static float Range(float min, float max) { return min + (max - min) * (float)rng.NextDouble(); }
		/// <summary>
		/// This never gives exactly 1, while Unity's Random.value may.
		/// </summary>
		public static float value { get { return (float)rng.NextDouble(); } }
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public struct Bounds
	{
		public Vector3 center;
	}

	public enum Space { World, Self }

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public enum WrapMode { Default, Once, Loop, PingPong, ClampForever }
}
