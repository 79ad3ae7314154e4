// Stand-in for UnityEngine.Quaternion (Unity is not on these machines): rotations with Unity's conventions (left-handed, Y up, Euler in degrees applied Z, then X, then Y).
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Quaternion : IEquatable<Quaternion>, IFormattable
	{
		public const float kEpsilon = 0.000001f;

		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		public Quaternion normalized => Normalize(this);

		public void Normalize()
		{
			this = Normalize(this);
		}

		public void Set(float newX, float newY, float newZ, float newW)
		{
			x = newX;
			y = newY;
			z = newZ;
			w = newW;
		}

		public static Quaternion Normalize(Quaternion q)
		{
			float mag = (float)Math.Sqrt(Dot(q, q));
			if (mag < Mathf.Epsilon)
				return identity;
			return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
		}

		public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

		public static Quaternion Inverse(Quaternion rotation)
		{
			float n = Dot(rotation, rotation);
			if (n < Mathf.Epsilon)
				return identity;
			return new Quaternion(-rotation.x / n, -rotation.y / n, -rotation.z / n, rotation.w / n);
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float mag = axis.magnitude;
			if (mag < Mathf.Epsilon)
				return identity;
			float half = angle * Mathf.Deg2Rad * 0.5f;
			float s = (float)Math.Sin(half) / mag;
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			float hx = x * Mathf.Deg2Rad * 0.5f;
			float hy = y * Mathf.Deg2Rad * 0.5f;
			float hz = z * Mathf.Deg2Rad * 0.5f;
			Quaternion qx = new Quaternion((float)Math.Sin(hx), 0f, 0f, (float)Math.Cos(hx));
			Quaternion qy = new Quaternion(0f, (float)Math.Sin(hy), 0f, (float)Math.Cos(hy));
			Quaternion qz = new Quaternion(0f, 0f, (float)Math.Sin(hz), (float)Math.Cos(hz));
			return qy * qx * qz;
		}

		public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

		public Vector3 eulerAngles
		{
			get
			{
				Quaternion q = Normalize(this);
				// Rotation matrix entries needed for R = Ry * Rx * Rz.
				float m12 = 2f * (q.y * q.z - q.w * q.x);
				float m10 = 2f * (q.x * q.y + q.w * q.z);
				float m11 = 1f - 2f * (q.x * q.x + q.z * q.z);
				float m02 = 2f * (q.x * q.z + q.w * q.y);
				float m22 = 1f - 2f * (q.x * q.x + q.y * q.y);
				float ex, ey, ez;
				if (m12 < -0.999999f || m12 > 0.999999f)
				{
					float m20 = 2f * (q.x * q.z - q.w * q.y);
					float m00 = 1f - 2f * (q.y * q.y + q.z * q.z);
					ex = m12 < 0f ? 90f : -90f;
					ey = (float)Math.Atan2(-m20, m00) * Mathf.Rad2Deg;
					ez = 0f;
				}
				else
				{
					ex = (float)Math.Asin(-m12) * Mathf.Rad2Deg;
					ey = (float)Math.Atan2(m02, m22) * Mathf.Rad2Deg;
					ez = (float)Math.Atan2(m10, m11) * Mathf.Rad2Deg;
				}
				return new Vector3(WrapDegrees(ex), WrapDegrees(ey), WrapDegrees(ez));
			}
			set
			{
				this = Euler(value);
			}
		}

		static float WrapDegrees(float angle)
		{
			angle %= 360f;
			if (angle < 0f)
				angle += 360f;
			if (angle >= 360f)
				angle -= 360f;
			return angle;
		}

		public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			// A zero forward gives identity here silently, while Unity also returns identity but
			// logs that the look rotation viewing vector is zero.
			if (f == Vector3.zero)
				return identity;
			Vector3 r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1e-12f)
				return FromToRotation(Vector3.forward, f);
			r = r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			return FromBasis(r, u, f);
		}

		// Columns r, u, f of an orthonormal rotation matrix to a quaternion.
		static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
		{
			float m00 = r.x, m01 = u.x, m02 = f.x;
			float m10 = r.y, m11 = u.y, m12 = f.y;
			float m20 = r.z, m21 = u.z, m22 = f.z;
			float trace = m00 + m11 + m22;
			Quaternion q;
			if (trace > 0f)
			{
				float s = (float)Math.Sqrt(trace + 1f) * 2f;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
				q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			else if (m11 > m22)
			{
				float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
				q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			else
			{
				float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return Normalize(q);
		}

		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 a = fromDirection.normalized;
			Vector3 b = toDirection.normalized;
			if (a == Vector3.zero || b == Vector3.zero)
				return identity;
			float dot = Vector3.Dot(a, b);
			if (dot < -0.999999f)
			{
				Vector3 axis = Vector3.Cross(Vector3.right, a);
				if (axis.sqrMagnitude < 1e-6f)
					axis = Vector3.Cross(Vector3.up, a);
				return AngleAxis(180f, axis.normalized);
			}
			Vector3 c = Vector3.Cross(a, b);
			return Normalize(new Quaternion(c.x, c.y, c.z, 1f + dot));
		}

		public static float Angle(Quaternion a, Quaternion b)
		{
			float dot = Mathf.Min(Math.Abs(Dot(a, b)), 1f);
			return dot > 1f - kEpsilon ? 0f : (float)Math.Acos(dot) * 2f * Mathf.Rad2Deg;
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => SlerpUnclamped(a, b, Mathf.Clamp01(t));

		public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			float dot = Dot(a, b);
			if (dot < 0f)
			{
				dot = -dot;
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			float wa, wb;
			if (dot > 0.9995f)
			{
				wa = 1f - t;
				wb = t;
			}
			else
			{
				double theta = Math.Acos(dot);
				double sin = Math.Sin(theta);
				wa = (float)(Math.Sin((1f - t) * theta) / sin);
				wb = (float)(Math.Sin(t * theta) / sin);
			}
			return Normalize(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));

		public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			float sign = Dot(a, b) < 0f ? -1f : 1f;
			float wa = 1f - t;
			float wb = t * sign;
			return Normalize(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
		}

		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float angle = Angle(from, to);
			if (angle == 0f)
				return to;
			return SlerpUnclamped(from, to, Mathf.Min(1f, maxDegreesDelta / angle));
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
			// v' = v + w*t + q x t, with t = 2 (q x v)
			float tx = 2f * (rotation.y * point.z - rotation.z * point.y);
			float ty = 2f * (rotation.z * point.x - rotation.x * point.z);
			float tz = 2f * (rotation.x * point.y - rotation.y * point.x);
			return new Vector3(
				point.x + rotation.w * tx + (rotation.y * tz - rotation.z * ty),
				point.y + rotation.w * ty + (rotation.z * tx - rotation.x * tz),
				point.z + rotation.w * tz + (rotation.x * ty - rotation.y * tx));
		}

		public static bool operator ==(Quaternion lhs, Quaternion rhs) => Dot(lhs, rhs) > 1f - kEpsilon;
		public static bool operator !=(Quaternion lhs, Quaternion rhs) => !(lhs == rhs);

		public override bool Equals(object other) => other is Quaternion q && Equals(q);
		public bool Equals(Quaternion other) => x == other.x && y == other.y && z == other.z && w == other.w;
		public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);

		public override string ToString() => ToString(null, null);
		public string ToString(string format) => ToString(format, null);

		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format))
				format = "F5";
			if (formatProvider == null)
				formatProvider = CultureInfo.InvariantCulture.NumberFormat;
			return "(" + x.ToString(format, formatProvider) + ", " + y.ToString(format, formatProvider) + ", " + z.ToString(format, formatProvider) + ", " + w.ToString(format, formatProvider) + ")";
		}
	}
}
