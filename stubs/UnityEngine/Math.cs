// Stand-in of Unity's value types (vectors, rotations, colours, rays): only what src/ calls. Not Unity.
using System;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;
	}

	public struct Vector3 {
		public float x, y, z;
		public static readonly Vector3 one = new Vector3(1, 1, 1);

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public static readonly Quaternion identity = new Quaternion { w = 1 };

		// Unity turns about z, then x, then y.
		public static Quaternion Euler(float x, float y, float z) {
			return Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);
		}

		public static Quaternion Euler(Vector3 euler) {
			return Euler(euler.x, euler.y, euler.z);
		}

		static Quaternion Axis(float ax, float ay, float az, float degrees) {
			double half = degrees * Math.PI / 360;
			float s = (float) Math.Sin(half);
			return new Quaternion { x = ax * s, y = ay * s, z = az * s, w = (float) Math.Cos(half) };
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion {
				x = a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				y = a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				z = a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				w = a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z
			};
		}

		// Equal when they turn the same way, whichever sign they carry.
		public static bool operator ==(Quaternion a, Quaternion b) {
			return Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w) > 0.999999f;
		}
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }
		public override bool Equals(object o) { return o is Quaternion q && this == q; }
		/// <summary>
		/// Every quaternion gives the same hash code here, unlike Unity's, which hashes the
		/// components; this keeps quaternions that the approximate == calls equal hashing alike.
		/// </summary>
		public override int GetHashCode() { return 0; }
	}

	public struct Color {
		public float r, g, b, a;
		public static readonly Color red = new Color { r = 1, a = 1 };
		public static readonly Color green = new Color { g = 1, a = 1 };
		public static readonly Color white = new Color { r = 1, g = 1, b = 1, a = 1 };
		public static readonly Color yellow = new Color { r = 1, g = 0.92f, b = 0.016f, a = 1 };
		public static readonly Color gray = new Color { r = 0.5f, g = 0.5f, b = 0.5f, a = 1 };
	}

	// Always along z (see Camera).
	public struct Ray {
		public Vector3 origin;
	}

	public struct RaycastHit {
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}
}
