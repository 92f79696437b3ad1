// Part of the Unity engine stand-in (stubs/UnityEngine). Euler angles in degrees, Unity's Z-X-Y order.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Euler multiplies three single-axis rotations, and eulerAngles reads them back from
	/// rotation-matrix terms, wrapping each angle into 0..360. Near ±90° pitch it sets z to 0 and
	/// puts the whole turn into y. LookRotation builds an orthonormal right/up/forward basis and
	/// converts that matrix through whichever trace branch avoids a small divisor.
	/// </summary>
	public struct Quaternion : IEquatable<Quaternion>
	{
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion (0f, 0f, 0f, 1f); } }

		public void Set (float newX, float newY, float newZ, float newW) { x = newX; y = newY; z = newZ; w = newW; }

		public Vector3 eulerAngles {
			get {
				float m12 = 2f * (y * z - w * x);
				float ax, ay, az;
				if (Math.Abs (m12) < 0.99999f) {
					ax = (float)Math.Asin (-m12);
					ay = (float)Math.Atan2 (2f * (x * z + w * y), 1f - 2f * (x * x + y * y));
					az = (float)Math.Atan2 (2f * (x * y + w * z), 1f - 2f * (x * x + z * z));
				} else {
					ax = m12 < 0f ? Mathf.PI / 2f : -Mathf.PI / 2f;
					ay = (float)Math.Atan2 (-2f * (x * z - w * y), 1f - 2f * (y * y + z * z));
					az = 0f;
				}
				return new Vector3 (Wrap (ax * Mathf.Rad2Deg), Wrap (ay * Mathf.Rad2Deg), Wrap (az * Mathf.Rad2Deg));
			}
			set { this = Euler (value); }
		}

		static float Wrap (float deg) { float r = Mathf.Repeat (deg, 360f); return r >= 360f ? 0f : r; }

		public static Quaternion Euler (float x, float y, float z)
		{
			float hx = x * Mathf.Deg2Rad * 0.5f, hy = y * Mathf.Deg2Rad * 0.5f, hz = z * Mathf.Deg2Rad * 0.5f;
			Quaternion qx = new Quaternion ((float)Math.Sin (hx), 0f, 0f, (float)Math.Cos (hx));
			Quaternion qy = new Quaternion (0f, (float)Math.Sin (hy), 0f, (float)Math.Cos (hy));
			Quaternion qz = new Quaternion (0f, 0f, (float)Math.Sin (hz), (float)Math.Cos (hz));
			return qy * qx * qz;
		}

		public static Quaternion Euler (Vector3 euler) { return Euler (euler.x, euler.y, euler.z); }

		public static Quaternion LookRotation (Vector3 forward) { return LookRotation (forward, Vector3.up); }

		public static Quaternion LookRotation (Vector3 forward, Vector3 upwards)
		{
			if (forward.sqrMagnitude < 1E-10f)
				return identity;
			forward = forward.normalized;
			Vector3 right = Vector3.Cross (upwards, forward);
			if (right.sqrMagnitude < 1E-10f)
				right = Vector3.Cross (Math.Abs (forward.x) < 0.9f ? Vector3.right : Vector3.forward, forward);
			right = right.normalized;
			Vector3 up = Vector3.Cross (forward, right);
			float m00 = right.x, m01 = up.x, m02 = forward.x;
			float m10 = right.y, m11 = up.y, m12 = forward.y;
			float m20 = right.z, m21 = up.z, m22 = forward.z;
			float trace = m00 + m11 + m22, s;
			if (trace > 0f) {
				s = (float)Math.Sqrt (trace + 1f) * 2f;
				return new Quaternion ((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			if (m00 > m11 && m00 > m22) {
				s = (float)Math.Sqrt (1f + m00 - m11 - m22) * 2f;
				return new Quaternion (0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			if (m11 > m22) {
				s = (float)Math.Sqrt (1f + m11 - m00 - m22) * 2f;
				return new Quaternion ((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			s = (float)Math.Sqrt (1f + m22 - m00 - m11) * 2f;
			return new Quaternion ((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
		}

		public static Quaternion Inverse (Quaternion q)
		{
			float n = Dot (q, q);
			return new Quaternion (-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		public static float Dot (Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static Quaternion Normalize (Quaternion q)
		{
			float m = (float)Math.Sqrt (Dot (q, q));
			return m < Mathf.Epsilon ? identity : new Quaternion (q.x / m, q.y / m, q.z / m, q.w / m);
		}

		public static Quaternion Lerp (Quaternion a, Quaternion b, float t) { return LerpUnclamped (a, b, Mathf.Clamp01 (t)); }

		public static Quaternion LerpUnclamped (Quaternion a, Quaternion b, float t)
		{
			if (Dot (a, b) < 0f)
				b = new Quaternion (-b.x, -b.y, -b.z, -b.w);
			return Normalize (new Quaternion (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
		}

		public static Quaternion operator * (Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion (
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		public static Vector3 operator * (Quaternion rotation, Vector3 point)
		{
			float x2 = rotation.x * 2f, y2 = rotation.y * 2f, z2 = rotation.z * 2f;
			float xx = rotation.x * x2, yy = rotation.y * y2, zz = rotation.z * z2;
			float xy = rotation.x * y2, xz = rotation.x * z2, yz = rotation.y * z2;
			float wx = rotation.w * x2, wy = rotation.w * y2, wz = rotation.w * z2;
			return new Vector3 (
				(1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z,
				(xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z,
				(xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z);
		}

		public static bool operator == (Quaternion lhs, Quaternion rhs) { return Dot (lhs, rhs) > 0.999999f; }
		public static bool operator != (Quaternion lhs, Quaternion rhs) { return !(lhs == rhs); }

		public bool Equals (Quaternion other) { return x.Equals (other.x) && y.Equals (other.y) && z.Equals (other.z) && w.Equals (other.w); }
		public override bool Equals (object other) { return other is Quaternion q && Equals (q); }
		public override int GetHashCode () { return x.GetHashCode () ^ (y.GetHashCode () << 2) ^ (z.GetHashCode () >> 2) ^ (w.GetHashCode () >> 1); }
		public override string ToString () { return string.Format ("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}
}
