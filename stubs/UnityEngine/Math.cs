// Stand-in for the Unity engine, not its code: vectors, rotations, planes, rays, colours and Mathf,
// with System.Numerics doing the work underneath.
using System;
using System.Globalization;
using N = System.Numerics;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }

		internal N.Vector3 n { get { return new N.Vector3(x, y, z); } }
		internal static Vector3 From(N.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return From(a.n + b.n); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return From(a.n - b.n); }
		public static Vector3 operator *(Vector3 a, float d) { return From(a.n * d); }

		public static float Distance(Vector3 a, Vector3 b) {
			return N.Vector3.Distance(a.n, b.n);
		}

		/// <summary>
		/// Prints up to two decimals and drops trailing zeros, e.g. (4, 0, 0), unlike Unity, which
		/// prints a fixed number of decimals.
		/// </summary>
		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
		}
	}

	/// <summary>Unity's rotation order (z, then x, then y) is System.Numerics' roll, pitch, yaw.</summary>
	public struct Quaternion {
		internal N.Quaternion q;
		private const float Deg = MathF.PI / 180f;

		private static Quaternion From(N.Quaternion q) { return new Quaternion { q = q }; }

		public static Quaternion identity { get { return From(N.Quaternion.Identity); } }

		public static Quaternion Euler(float x, float y, float z) {
			return From(N.Quaternion.CreateFromYawPitchRoll(y * Deg, x * Deg, z * Deg));
		}

		public Vector3 eulerAngles {
			get {
				float x = MathF.Asin(Math.Clamp(2f * (q.W * q.X - q.Y * q.Z), -1f, 1f));
				float y = MathF.Atan2(2f * (q.W * q.Y + q.X * q.Z), 1f - 2f * (q.X * q.X + q.Y * q.Y));
				float z = MathF.Atan2(2f * (q.W * q.Z + q.X * q.Y), 1f - 2f * (q.X * q.X + q.Z * q.Z));
				return new Vector3((x / Deg + 360f) % 360f, (y / Deg + 360f) % 360f, (z / Deg + 360f) % 360f);
			}
		}

		/// <summary>Keeps up as the world's up, as the scripts ask.</summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) {
			// Upwards is ignored and roll is always 0 in this stub, unlike Unity, which turns the
			// result so its up leans toward upwards.
			return Euler(-MathF.Atan2(forward.y, MathF.Sqrt(forward.x * forward.x + forward.z * forward.z)) / Deg, MathF.Atan2(forward.x, forward.z) / Deg, 0f);
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
			return From(N.Quaternion.Lerp(a.q, b.q, Mathf.Clamp(t, 0f, 1f)));
		}

		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta) {
			float angle = 2f * MathF.Acos(Math.Min(Math.Abs(N.Quaternion.Dot(from.q, to.q)), 1f)) / Deg;
			return angle <= maxDegreesDelta ? to : From(N.Quaternion.Slerp(from.q, to.q, maxDegreesDelta / angle));
		}

		internal static Quaternion Inverse(Quaternion rotation) { return From(N.Quaternion.Inverse(rotation.q)); }

		public static Quaternion operator *(Quaternion a, Quaternion b) { return From(a.q * b.q); }
		public static Vector3 operator *(Quaternion a, Vector3 v) { return Vector3.From(N.Vector3.Transform(v.n, a.q)); }
	}

	public struct Ray {
		private Vector3 m_origin, m_direction;

		public Ray(Vector3 origin, Vector3 direction) {
			m_origin = origin;
			m_direction = Vector3.From(N.Vector3.Normalize(direction.n));
		}

		internal Vector3 origin { get { return m_origin; } }
		internal Vector3 direction { get { return m_direction; } }

		public Vector3 GetPoint(float distance) {
			return m_origin + m_direction * distance;
		}
	}

	public struct Plane {
		private Vector3 m_normal;
		private float m_distance;

		public Plane(Vector3 inNormal, Vector3 inPoint) {
			m_normal = Vector3.From(N.Vector3.Normalize(inNormal.n));
			m_distance = -N.Vector3.Dot(m_normal.n, inPoint.n);
		}

		/// <summary>False when the ray runs along the plane or away from it.</summary>
		public bool Raycast(Ray ray, out float enter) {
			float along = N.Vector3.Dot(ray.direction.n, m_normal.n);
			enter = along == 0f ? 0f : -(N.Vector3.Dot(ray.origin.n, m_normal.n) + m_distance) / along;
			return enter > 0f;
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color yellow { get { return new Color(1f, 0.92f, 0.016f, 1f); } }
	}

	public class Mathf {
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Clamp(float value, float min, float max) { return Math.Clamp(value, min, max); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }

		/// <summary>
		/// A critically damped spring over Time.deltaTime that never overshoots the target.
		/// </summary>
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime) {
			float dt = Time.deltaTime;
			float omega = 2f / Math.Max(0.0001f, smoothTime);
			float x = omega * dt;
			float decay = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target;
			float temp = (currentVelocity + omega * change) * dt;
			currentVelocity = (currentVelocity - omega * temp) * decay;
			float output = target + (change + temp) * decay;
			if(target - current > 0f == output > target) {
				output = target;
				currentVelocity = 0f;
			}
			return output;
		}
	}
}
