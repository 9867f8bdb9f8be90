/*
 * Stand-in for the Unity engine, which is not rebuilt here: the vector, rotation and scalar maths
 * that the scripts call. Lerp and Slerp clamp t to 0..1, as the engine does.
 */
using System;

namespace UnityEngine {
	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public static readonly Vector3 zero = new Vector3(0f, 0f, 0f);

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 Lerp(Vector3 from, Vector3 to, float t) {
			return new Vector3(Mathf.Lerp(from.x, to.x, t), Mathf.Lerp(from.y, to.y, t), Mathf.Lerp(from.z, to.z, t));
		}
	}

	public struct Quaternion {
		public float x;
		public float y;
		public float z;
		public float w;

		public static readonly Quaternion identity = new Quaternion(0f, 0f, 0f, 1f);

		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion Slerp(Quaternion from, Quaternion to, float t) {
			t = Math.Max(0f, Math.Min(1f, t));
			double dot = from.x * to.x + from.y * to.y + from.z * to.z + from.w * to.w;
			double sign = 1.0;
			if (dot < 0) {
				dot = -dot;
				sign = -1.0;
			}
			double a = 1.0 - t;
			double b = t;
			if (dot < 0.9995) {
				double angle = Math.Acos(dot);
				a = Math.Sin(a * angle) / Math.Sin(angle);
				b = Math.Sin(b * angle) / Math.Sin(angle);
			}
			b *= sign;
			double qx = a * from.x + b * to.x;
			double qy = a * from.y + b * to.y;
			double qz = a * from.z + b * to.z;
			double qw = a * from.w + b * to.w;
			double length = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
			return new Quaternion((float) (qx / length), (float) (qy / length), (float) (qz / length), (float) (qw / length));
		}
	}

	public static class Mathf {
		public const float PI = (float) Math.PI;

		public static float Sin(float f) {
			return (float) Math.Sin(f);
		}

		public static float Lerp(float from, float to, float t) {
			t = Math.Max(0f, Math.Min(1f, t));
			return from + (to - from) * t;
		}
	}
}
