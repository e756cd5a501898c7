// Stand-in for the Unity engine: its value types and Mathf, as far as the game's scripts call them.
using System;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3(0, 0, 0);

		public Vector3(float x, float y, float z = 0) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
			return a + (b - a) * Mathf.Clamp01(t);
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Color {
		public float r, g, b, a;
		public static readonly Color white = new Color(1, 1, 1, 1);

		public Color(float r, float g, float b, float a = 1) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Prints three decimals per field, unlike Unity's Rect.ToString, which prints two by
		/// default.
		/// </summary>
		public override string ToString() {
			return string.Format("(x:{0:F3}, y:{1:F3}, width:{2:F3}, height:{3:F3})", x, y, width, height);
		}
	}

	public static class Mathf {
		public static float Clamp01(float t) { return t < 0 ? 0 : t > 1 ? 1 : t; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Log10(float f) { return (float)Math.Log10(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }

		public static float SmoothStep(float from, float to, float t) {
			t = Clamp01(t);
			t = -2f * t * t * t + 3f * t * t;
			return to * t + from * (1f - t);
		}
	}
}
