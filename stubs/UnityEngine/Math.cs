// Stand-in for the Unity engine: vectors, rotations and random numbers.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector2(Vector3 v) {
			return new Vector2(v.x, v.y);
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3();

		public Vector3(float x, float y, float z = 0) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float sqrMagnitude {
			get { return x * x + y * y + z * z; }
		}

		/// <summary>
		/// A zero vector turns into NaN here, where Unity sets a vector too short to normalize to
		/// zero.
		/// </summary>
		public void Normalize() {
			this = this * (1 / (float)Math.Sqrt(sqrMagnitude));
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 v, float k) {
			return new Vector3(v.x * k, v.y * k, v.z * k);
		}

		// Turns the direction along the arc and changes the length evenly.
		public static Vector3 Slerp(Vector3 from, Vector3 to, float t) {
			t = Math.Clamp(t, 0, 1);
			float lengthFrom = (float)Math.Sqrt(from.sqrMagnitude), lengthTo = (float)Math.Sqrt(to.sqrMagnitude);
			double angle = Math.Acos(Math.Clamp((from.x * to.x + from.y * to.y + from.z * to.z) / (lengthFrom * lengthTo), -1, 1));
			if (double.IsNaN(angle) || Math.Sin(angle) < 1e-6)
				return from + (to - from) * t;
			Vector3 direction = from * (float)(Math.Sin((1 - t) * angle) / lengthFrom) + to * (float)(Math.Sin(t * angle) / lengthTo);
			return direction * (float)((lengthFrom + (lengthTo - lengthFrom) * t) / Math.Sin(angle));
		}
	}

	public struct Quaternion {
		public float x, y, z, w;
		public static readonly Quaternion identity = new Quaternion { w = 1 };

		// Turns about z, then x, then y, in degrees.
		public static Quaternion Euler(float x, float y, float z) {
			return Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);
		}

		static Quaternion Axis(float x, float y, float z, float degrees) {
			double half = degrees * Math.PI / 360;
			float s = (float)Math.Sin(half);
			return new Quaternion { x = x * s, y = y * s, z = z * s, w = (float)Math.Cos(half) };
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion {
				x = a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				y = a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				z = a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				w = a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z
			};
		}

		// Takes the shorter arc.
		public static Quaternion Slerp(Quaternion from, Quaternion to, float t) {
			t = Math.Clamp(t, 0, 1);
			float dot = from.x * to.x + from.y * to.y + from.z * to.z + from.w * to.w;
			float sign = dot < 0 ? -1 : 1;
			double angle = Math.Acos(Math.Min(1, dot * sign));
			float k0 = 1 - t, k1 = t * sign;
			if (angle > 1e-6) {
				k0 = (float)(Math.Sin(k0 * angle) / Math.Sin(angle));
				k1 = (float)(Math.Sin(t * angle) / Math.Sin(angle)) * sign;
			}
			return new Quaternion { x = from.x * k0 + to.x * k1, y = from.y * k0 + to.y * k1, z = from.z * k0 + to.z * k1, w = from.w * k0 + to.w * k1 };
		}
	}

	public static class Random {
		static System.Random _random = new System.Random();

		public static int seed {
			set { _random = new System.Random(value); }
		}

		// Both ends can come out.
		public static float Range(float min, float max) {
			return min + (max - min) * _random.Next(1000001) / 1000000f;
		}

		public static int Range(int min, int max) {
			return _random.Next(min, max);
		}
	}
}
