// Stand-in for the Unity engine: Quaternion (Unity's conventions: left-handed, Euler order Z, X, Y).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Quaternion : IEquatable<Quaternion>
	{
		const float kEpsilon = 1E-06f;
		const float kRad2Deg = 180.0f / Mathf.PI;

		public float x;
		public float y;
		public float z;
		public float w;

		/// <summary>
		/// Internal in this stub, but Unity's four-component constructor is public, so code built
		/// against this stub can't call it.
		/// </summary>
		internal Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0.0f, 0.0f, 0.0f, 1.0f); }
		}

		// Rotates z degrees around z, then x around x, then y around y.
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxisRadians(y * Mathf.Deg2Rad, Vector3.up) * AngleAxisRadians(x * Mathf.Deg2Rad, Vector3.right) * AngleAxisRadians(z * Mathf.Deg2Rad, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			return AngleAxisRadians(angle * Mathf.Deg2Rad, axis);
		}

		static Quaternion AngleAxisRadians(float radians, Vector3 axis)
		{
			Vector3 unit = axis.normalized;
			if (unit == Vector3.zero)
			{
				return identity;
			}
			float half = radians * 0.5f;
			float s = (float)Math.Sin(half);
			return new Quaternion(unit.x * s, unit.y * s, unit.z * s, (float)Math.Cos(half));
		}

		public Vector3 eulerAngles
		{
			get
			{
				Quaternion q = Normalized();
				float m12 = 2.0f * (q.y * q.z - q.w * q.x);
				float angle_x;
				float angle_y;
				float angle_z;
				if (Math.Abs(m12) < 0.9999f)
				{
					angle_x = (float)Math.Asin(-m12);
					angle_y = (float)Math.Atan2(2.0f * (q.x * q.z + q.w * q.y), 1.0f - 2.0f * (q.x * q.x + q.y * q.y));
					angle_z = (float)Math.Atan2(2.0f * (q.x * q.y + q.w * q.z), 1.0f - 2.0f * (q.x * q.x + q.z * q.z));
				}
				else
				{
					angle_x = (m12 < 0.0f ? 0.5f : -0.5f) * Mathf.PI;
					angle_y = (float)Math.Atan2(-2.0f * (q.x * q.z - q.w * q.y), 1.0f - 2.0f * (q.y * q.y + q.z * q.z));
					angle_z = 0.0f;
				}
				return new Vector3(WrapDegrees(angle_x * kRad2Deg), WrapDegrees(angle_y * kRad2Deg), WrapDegrees(angle_z * kRad2Deg));
			}
		}

		static float WrapDegrees(float degrees)
		{
			degrees %= 360.0f;
			if (degrees < 0.0f)
			{
				degrees += 360.0f;
			}
			return degrees >= 360.0f ? 0.0f : degrees;
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 axis_z = forward.normalized;
			if (axis_z == Vector3.zero)
			{
				Debug.Log("Look rotation viewing vector is zero");
				return identity;
			}
			Vector3 axis_x = Vector3.Cross(upwards, axis_z);
			if (axis_x.sqrMagnitude < kEpsilon)
			{
				return FromToRotation(Vector3.forward, axis_z);
			}
			axis_x = axis_x.normalized;
			Vector3 axis_y = Vector3.Cross(axis_z, axis_x);
			return FromAxes(axis_x, axis_y, axis_z);
		}

		/// <summary>
		/// Private here, unlike Unity's public Quaternion.FromToRotation. In this struct only
		/// LookRotation calls it, when upwards is parallel to forward.
		/// </summary>
		static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			Vector3 axis = Vector3.Cross(from, to);
			float angle = Vector3.Angle(from, to);
			if (axis.sqrMagnitude < kEpsilon)
			{
				axis = Math.Abs(from.x) < 0.9f ? Vector3.Cross(from, Vector3.right) : Vector3.Cross(from, Vector3.up);
			}
			return AngleAxis(angle, axis);
		}

		// The rotation whose matrix has these columns.
		static Quaternion FromAxes(Vector3 ax, Vector3 ay, Vector3 az)
		{
			float m00 = ax.x, m10 = ax.y, m20 = ax.z;
			float m01 = ay.x, m11 = ay.y, m21 = ay.z;
			float m02 = az.x, m12 = az.y, m22 = az.z;
			float trace = m00 + m11 + m22;
			Quaternion q;
			if (trace > 0.0f)
			{
				float s = (float)Math.Sqrt(trace + 1.0f) * 2.0f;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = (float)Math.Sqrt(1.0f + m00 - m11 - m22) * 2.0f;
				q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			else if (m11 > m22)
			{
				float s = (float)Math.Sqrt(1.0f + m11 - m00 - m22) * 2.0f;
				q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			else
			{
				float s = (float)Math.Sqrt(1.0f + m22 - m00 - m11) * 2.0f;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return q.Normalized();
		}

		/// <summary>
		/// Internal here, but Unity's Quaternion.Dot is public.
		/// </summary>
		internal static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		public static float Angle(Quaternion a, Quaternion b)
		{
			float dot = Math.Min(Math.Abs(Dot(a, b)), 1.0f);
			return dot > 1.0f - kEpsilon ? 0.0f : (float)Math.Acos(dot) * 2.0f * kRad2Deg;
		}

		/// <summary>
		/// Internal here, unlike Unity's public Quaternion.Inverse.
		/// </summary>
		internal static Quaternion Inverse(Quaternion rotation)
		{
			float length_sq = Dot(rotation, rotation);
			if (length_sq < kEpsilon)
			{
				return identity;
			}
			return new Quaternion(-rotation.x / length_sq, -rotation.y / length_sq, -rotation.z / length_sq, rotation.w / length_sq);
		}

		/// <summary>
		/// An internal method here, where Unity offers the public normalized property and
		/// Quaternion.Normalize.
		/// </summary>
		internal Quaternion Normalized()
		{
			float length = (float)Math.Sqrt(Dot(this, this));
			if (length < kEpsilon)
			{
				return identity;
			}
			return new Quaternion(x / length, y / length, z / length, w / length);
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			if (Dot(a, b) < 0.0f)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			return new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t).Normalized();
		}

		/// <summary>
		/// Internal here, but Unity's Quaternion.SlerpUnclamped is public, and Unity also has a
		/// clamped Quaternion.Slerp, which this stub does not define.
		/// </summary>
		internal static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			float cos = Dot(a, b);
			if (cos < 0.0f)
			{
				cos = -cos;
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			float wa;
			float wb;
			if (cos > 0.9995f)
			{
				wa = 1.0f - t;
				wb = t;
			}
			else
			{
				float theta = (float)Math.Acos(cos);
				float sin = (float)Math.Sin(theta);
				wa = (float)Math.Sin((1.0f - t) * theta) / sin;
				wb = (float)Math.Sin(t * theta) / sin;
			}
			return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb).Normalized();
		}

		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float angle = Angle(from, to);
			if (angle == 0.0f)
			{
				return to;
			}
			return SlerpUnclamped(from, to, Math.Min(1.0f, maxDegreesDelta / angle));
		}

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float x2 = rotation.x * 2.0f;
			float y2 = rotation.y * 2.0f;
			float z2 = rotation.z * 2.0f;
			float xx = rotation.x * x2;
			float yy = rotation.y * y2;
			float zz = rotation.z * z2;
			float xy = rotation.x * y2;
			float xz = rotation.x * z2;
			float yz = rotation.y * z2;
			float wx = rotation.w * x2;
			float wy = rotation.w * y2;
			float wz = rotation.w * z2;
			return new Vector3(
				(1.0f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z,
				(xy + wz) * point.x + (1.0f - (xx + zz)) * point.y + (yz - wx) * point.z,
				(xz - wy) * point.x + (yz + wx) * point.y + (1.0f - (xx + yy)) * point.z);
		}

		public static bool operator ==(Quaternion lhs, Quaternion rhs)
		{
			return Dot(lhs, rhs) > 1.0f - kEpsilon;
		}

		public static bool operator !=(Quaternion lhs, Quaternion rhs)
		{
			return !(lhs == rhs);
		}

		public bool Equals(Quaternion other)
		{
			return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
		}

		public override bool Equals(object other)
		{
			return other is Quaternion && Equals((Quaternion)other);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}

		public override string ToString()
		{
			return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}
}
