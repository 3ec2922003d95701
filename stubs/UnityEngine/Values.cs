// This project's stand-in for the Unity engine, written from the scripts' calls: not the engine.
// Vectors, bounds, random numbers, time and the log.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }

		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2 (a.x + b.x, a.y + b.y); }
		public static Vector2 operator * (Vector2 a, float d) { return new Vector2 (a.x * d, a.y * d); }
		public static Vector2 operator * (Vector2 a, Vector2 b) { return new Vector2 (a.x * b.x, a.y * b.y); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0f); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }
		public override string ToString () { return "(" + x.ToString ("0.00") + ", " + y.ToString ("0.00") + ")"; }
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
	}

	public struct Quaternion {
		/// <summary>
		/// This struct holds no components, while Unity's identity is (0, 0, 0, 1).
		/// </summary>
		public static Quaternion identity = new Quaternion ();
	}

	public struct Bounds {
		public Vector3 center, size;

		public Bounds (Vector3 center, Vector3 size) { this.center = center; this.size = size; }

		// As Unity's, the amount is added to the size, half of it on each side.
		public void Expand (float amount) { size = size + new Vector3 (amount, amount, amount); }

		public bool Intersects (Bounds other) {
			return Near (center.x, other.center.x, size.x + other.size.x) && Near (center.y, other.center.y, size.y + other.size.y)
				&& Near (center.z, other.center.z, size.z + other.size.z);
		}

		public bool Contains (Vector3 point) {
			return Near (center.x, point.x, size.x) && Near (center.y, point.y, size.y) && Near (center.z, point.z, size.z);
		}

		static bool Near (float a, float b, float room) { return Math.Abs (a - b) * 2f <= room; }
	}

	public static class Random {
		static System.Random generator = new System.Random ();

		/// <summary>
		/// Unity's own generator gives other numbers for the same seed.
		/// </summary>
		public static void InitState (int seed) { generator = new System.Random (seed); }
		public static float value { get { return (float)generator.NextDouble (); } }
		public static int Range (int min, int max) { return generator.Next (min, max); }
		/// <summary>
		/// max is never reached here, while Unity's float Range can return it.
		/// </summary>
		public static float Range (float min, float max) { return min + value * (max - min); }

		public static Vector2 insideUnitCircle {
			get {
				double angle = generator.NextDouble () * 2 * Math.PI, radius = Math.Sqrt (generator.NextDouble ());
				return new Vector2 ((float)(Math.Cos (angle) * radius), (float)(Math.Sin (angle) * radius));
			}
		}
	}

	// The host's frames set the clock; timeScale 0 stops scaled time.
	public static class Time {
		public static float deltaTime, time, timeScale = 1f, fixedDeltaTime = 0.02f;
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine (message); }
	}
}
