/*
 * Keeps Hermite control points in the local space of an optional transform and evaluates the curve
 * between any two of them. World-space input is made local on the way in and turned back into
 * world space on the way out. Without a transform, world and local space are the same.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelnevia.Framework.Graphics
{
	/// <summary>
	/// Control point of a spline: position and tangent in the spline's local space
	/// </summary>
	[Serializable]
	public struct SplinePoint
	{
		public Vector3 position;
		public Vector3 tangent;
	}

	/// <summary>
	/// Cubic Hermite spline through its control points; the points are kept local to an optional transform
	/// </summary>
	[Serializable]
	public class Spline
	{
		[SerializeField]
		private List<SplinePoint> m_points = new List<SplinePoint>();

		/// <summary>
		/// Not serialized, so it stays null after loading until SetTransform is called, and
		/// World-space calls then work in local space.
		/// </summary>
		[NonSerialized]
		private Transform m_transform;

		public Spline(Transform transform)
		{
			m_transform = transform;
		}

		public int PointCount
		{
			get { return m_points.Count; }
		}

		public void SetTransform(Transform transform)
		{
			m_transform = transform;
		}

		public void SetPoint(int index, Vector3 position, Vector3 tangent, Space space)
		{
			if (space == Space.World && m_transform != null)
			{
				position = m_transform.InverseTransformPoint(position);
				tangent = m_transform.InverseTransformVector(tangent);
			}

			SplinePoint point = new SplinePoint { position = position, tangent = tangent };
			// Growing the list up to the index fills each new slot with this point. For example,
			// index 2 on an empty list adds three copies, and the last is then set.
			while (m_points.Count <= index)
			{
				m_points.Add(point);
			}
			m_points[index] = point;
		}

		public SplinePoint GetControlPoint(int index)
		{
			return m_points[index];
		}

		/// <summary>
		/// Returns the live list, so edits made through it change the spline.
		/// </summary>
		public List<SplinePoint> GetPoints()
		{
			return m_points;
		}

		public Vector3 GetPoint(int a, int b, float t, Space space)
		{
			SplinePoint p0 = m_points[a], p1 = m_points[b];
			float t2 = t * t, t3 = t2 * t;
			// With this Hermite basis, t = 0 gives p0.position and t = 1 gives p1.position.
			Vector3 local = (2f * t3 - 3f * t2 + 1f) * p0.position + (t3 - 2f * t2 + t) * p0.tangent
				+ (-2f * t3 + 3f * t2) * p1.position + (t3 - t2) * p1.tangent;
			return space == Space.World && m_transform != null ? m_transform.TransformPoint(local) : local;
		}

		public Vector3 GetTangent(int a, int b, float t, Space space)
		{
			SplinePoint p0 = m_points[a], p1 = m_points[b];
			float t2 = t * t;
			// This is the derivative in t of GetPoint's curve; at t = 0 it equals p0.tangent.
			Vector3 local = (6f * t2 - 6f * t) * p0.position + (3f * t2 - 4f * t + 1f) * p0.tangent
				+ (-6f * t2 + 6f * t) * p1.position + (3f * t2 - 2f * t) * p1.tangent;
			return space == Space.World && m_transform != null ? m_transform.TransformVector(local) : local;
		}

		/// <summary>
		/// points to sample on segment a-b: pointsPerSegment more for every 10 degrees the segment turns
		/// </summary>
		public int CalcAdaptivePointCount(int pointsPerSegment, int a, int b)
		{
			float turn = 0f;
			Vector3 last = GetTangent(a, b, 0f, Space.Self);
			for (int i = 1; i <= 8; i++)
			{
				Vector3 tangent = GetTangent(a, b, i / 8f, Space.Self);
				turn += Vector3.Angle(last, tangent);
				last = tangent;
			}
			// For example, if the angles between the nine sampled tangents sum to 25 degrees,
			// CeilToInt(2.5) is 3 and the result is 4 × pointsPerSegment; a straight segment gets
			// pointsPerSegment.
			return pointsPerSegment * (1 + Mathf.CeilToInt(turn / 10f));
		}

		public override int GetHashCode()
		{
			int hash = 17;
			foreach (SplinePoint point in m_points)
			{
				hash = unchecked(hash * 31 + point.position.GetHashCode());
				hash = unchecked(hash * 31 + point.tangent.GetHashCode());
			}
			return hash;
		}
	}
}
