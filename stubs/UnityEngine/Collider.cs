// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider and MeshCollider (Unity is not on these machines): shapes that keep their settings and answer world bounds, ClosestPoint and ray tests for Physics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		// World axis-aligned box around the shape's box in local space.
		public virtual Bounds bounds
		{
			get
			{
				// Unlike Unity, which gives empty bounds when the collider is disabled or its
				// object is inactive, this stub computes the box whatever the enabled and active
				// state.
				Bounds l = LocalBounds();
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 e = l.extents;
				Vector3 size = new Vector3(Math.Abs(m.m00) * e.x + Math.Abs(m.m01) * e.y + Math.Abs(m.m02) * e.z, Math.Abs(m.m10) * e.x + Math.Abs(m.m11) * e.y + Math.Abs(m.m12) * e.z, Math.Abs(m.m20) * e.x + Math.Abs(m.m21) * e.y + Math.Abs(m.m22) * e.z);
				return new Bounds(m.MultiplyPoint3x4(l.center), size * 2f);
			}
		}

		internal virtual Bounds LocalBounds()
		{
			return new Bounds();
		}

		// The point of the solid shape nearest to position (position itself when inside).
		public abstract Vector3 ClosestPoint(Vector3 position);

		// Ray with a unit world direction; fills hit and returns true for the first entry before maxDistance.
		internal abstract bool Raycast(Ray ray, float maxDistance, ref RaycastHit hit);

		internal bool Hit(Ray ray, float distance, float maxDistance, Vector3 normal, ref RaycastHit hit)
		{
			if (!(distance <= maxDistance))
				return false;
			hit = new RaycastHit { m_Point = ray.GetPoint(distance), m_Normal = normal.normalized, m_Distance = distance, m_Collider = this, m_TriangleIndex = -1 };
			return true;
		}

		// A local-space face normal in world space (inverse transpose of the local-to-world matrix).
		internal static Vector3 WorldNormal(Matrix4x4 w, Vector3 n)
		{
			return new Vector3(w.m00 * n.x + w.m10 * n.y + w.m20 * n.z, w.m01 * n.x + w.m11 * n.y + w.m21 * n.z, w.m02 * n.x + w.m12 * n.y + w.m22 * n.z);
		}

		internal override void OnBecameActive()
		{
			Physics.s_Colliders.Add(this);
		}

		internal override void OnBecameInactive()
		{
			Physics.s_Colliders.Remove(this);
		}
	}

	public class BoxCollider : Collider
	{
		/// <summary>
		/// This offset has no public property in this stub, unlike Unity's BoxCollider.center, so
		/// it can only come from serialized data.
		/// </summary>
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		internal override Bounds LocalBounds()
		{
			return new Bounds(m_Center, m_Size);
		}

		public override Vector3 ClosestPoint(Vector3 position)
		{
			Vector3 p = transform.InverseTransformPoint(position) - m_Center;
			Vector3 h = m_Size * 0.5f;
			return transform.TransformPoint(m_Center + new Vector3(Mathf.Clamp(p.x, -h.x, h.x), Mathf.Clamp(p.y, -h.y, h.y), Mathf.Clamp(p.z, -h.z, h.z)));
		}

		// Slab test in local space; the direction keeps world length, so the distances are world distances.
		internal override bool Raycast(Ray ray, float maxDistance, ref RaycastHit hit)
		{
			Matrix4x4 w = transform.worldToLocalMatrix;
			Vector3 o = w.MultiplyPoint3x4(ray.origin) - m_Center, d = w.MultiplyVector(ray.direction), h = m_Size * 0.5f, n = Vector3.zero;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (d[i] == 0f)
				{
					if (Math.Abs(o[i]) > h[i])
						return false;
					continue;
				}
				float a = (-h[i] - o[i]) / d[i], b = (h[i] - o[i]) / d[i];
				if (Math.Min(a, b) > enter)
				{
					enter = Math.Min(a, b);
					n = Vector3.zero;
					n[i] = -Math.Sign(d[i]);
				}
				exit = Math.Min(exit, Math.Max(a, b));
			}
			return enter > 0f && enter <= exit && Hit(ray, enter, maxDistance, WorldNormal(w, n), ref hit);
		}
	}

	public class SphereCollider : Collider
	{
		/// <summary>
		/// As with the box, this offset has no public property here, unlike Unity's
		/// SphereCollider.center.
		/// </summary>
		[SerializeField] Vector3 m_Center;
		[SerializeField] float m_Radius = 0.5f;

		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		Vector3 WorldCenter { get { return transform.TransformPoint(m_Center); } }

		float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return m_Radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		public override Bounds bounds
		{
			get { return new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius)); }
		}

		public override Vector3 ClosestPoint(Vector3 position)
		{
			Vector3 c = WorldCenter, offset = position - c;
			float r = WorldRadius;
			return offset.sqrMagnitude <= r * r ? position : c + offset.normalized * r;
		}

		internal override bool Raycast(Ray ray, float maxDistance, ref RaycastHit hit)
		{
			Vector3 c = WorldCenter, oc = ray.origin - c;
			float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), e = oc.sqrMagnitude - r * r, disc = b * b - e;
			if (e <= 0f || disc < 0f)
				return false;
			float t = -b - (float)Math.Sqrt(disc);
			return t >= 0f && Hit(ray, t, maxDistance, ray.GetPoint(t) - c, ref hit);
		}
	}

	[Flags]
	public enum MeshColliderCookingOptions
	{
		/// <summary>
		/// This stub defines only this one flag, while Unity's enum has further cooking flags.
		/// </summary>
		WeldColocatedVertices = 8
	}

	public class MeshCollider : Collider
	{
		[SerializeField] Mesh m_Mesh;
		[SerializeField] bool m_Convex;
		[SerializeField] MeshColliderCookingOptions m_CookingOptions;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
		public bool convex { get { return m_Convex; } set { m_Convex = value; } }
		/// <summary>
		/// The options are only stored: nothing is cooked from them in this stub, unlike Unity,
		/// where they change how the mesh is prepared for physics.
		/// </summary>
		public MeshColliderCookingOptions cookingOptions { get { return m_CookingOptions; } set { m_CookingOptions = value; } }

		internal override Bounds LocalBounds()
		{
			return m_Mesh != null ? m_Mesh.bounds : new Bounds();
		}

		// Nearest point of the triangles (in local space); a convex mesh also counts its inside. Other meshes visit the
		// cells of their grid nearest first and stop at the first cell farther than the nearest point found.
		public override Vector3 ClosestPoint(Vector3 position)
		{
			if (m_Mesh == null)
				return position;
			Vector3[] v = m_Mesh.m_Vertices;
			int[] t = m_Mesh.m_Triangles;
			Vector3 p = transform.InverseTransformPoint(position), best = p;
			float bestSqr = float.PositiveInfinity;
			bool inside = m_Convex;
			if (m_Convex)
			{
				for (int i = 0; i + 2 < t.Length; i += 3)
					Nearest(p, v[t[i]], v[t[i + 1]], v[t[i + 2]], ref inside, ref bestSqr, ref best);
				return inside ? position : transform.TransformPoint(best);
			}
			Cells();
			float[] far = new float[m_Cells.Length];
			int[] order = new int[m_Cells.Length];
			for (int k = 0; k < order.Length; k++)
			{
				order[k] = k;
				far[k] = m_Cells[k] == null ? float.PositiveInfinity : BoxSqr(p, m_CellBoxes[k].min, m_CellBoxes[k].max);
			}
			Array.Sort(far, order);
			for (int k = 0; k < order.Length && far[k] < bestSqr; k++)
				foreach (int i in m_Cells[order[k]])
				{
					Vector3 a = v[t[i]], b = v[t[i + 1]], c = v[t[i + 2]];
					if (BoxSqr(p, Vector3.Min(Vector3.Min(a, b), c), Vector3.Max(Vector3.Max(a, b), c)) < bestSqr)
						Nearest(p, a, b, c, ref inside, ref bestSqr, ref best);
				}
			return transform.TransformPoint(best);
		}

		static void Nearest(Vector3 p, Vector3 a, Vector3 b, Vector3 c, ref bool inside, ref float bestSqr, ref Vector3 best)
		{
			Vector3 n = Vector3.Cross(b - a, c - a);
			inside &= Vector3.Dot(p - a, n) <= 0f;
			Vector3 q = p - n * (Vector3.Dot(p - a, n) / n.sqrMagnitude);
			if (!(Vector3.Dot(Vector3.Cross(b - a, q - a), n) >= 0f && Vector3.Dot(Vector3.Cross(c - b, q - b), n) >= 0f && Vector3.Dot(Vector3.Cross(a - c, q - c), n) >= 0f))
			{
				q = OnSegment(p, a, b);
				Vector3 q2 = OnSegment(p, b, c), q3 = OnSegment(p, c, a);
				if ((q2 - p).sqrMagnitude < (q - p).sqrMagnitude)
					q = q2;
				if ((q3 - p).sqrMagnitude < (q - p).sqrMagnitude)
					q = q3;
			}
			if ((q - p).sqrMagnitude < bestSqr)
			{
				bestSqr = (q - p).sqrMagnitude;
				best = q;
			}
		}

		static float BoxSqr(Vector3 p, Vector3 lo, Vector3 hi)
		{
			return (Vector3.Max(lo, Vector3.Min(p, hi)) - p).sqrMagnitude;
		}

		// An 8 x 8 grid over the mesh in local x and z: each cell's triangles (their first index) and the box around them,
		// built again when the mesh gets new vertex or triangle arrays.
		const int GridSize = 8;
		List<int>[] m_Cells;
		Bounds[] m_CellBoxes;
		Vector3[] m_CellVertices;
		int[] m_CellTriangles;

		void Cells()
		{
			Vector3[] v = m_Mesh.m_Vertices;
			int[] t = m_Mesh.m_Triangles;
			if (m_Cells != null && m_CellVertices == v && m_CellTriangles == t)
				return;
			m_CellVertices = v;
			m_CellTriangles = t;
			m_Cells = new List<int>[GridSize * GridSize];
			m_CellBoxes = new Bounds[GridSize * GridSize];
			Vector3 min = Vector3.one * float.PositiveInfinity, max = -min;
			foreach (Vector3 p in v)
			{
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
			for (int i = 0; i + 2 < t.Length; i += 3)
			{
				Vector3 a = v[t[i]], b = v[t[i + 1]], c = v[t[i + 2]], lo = Vector3.Min(Vector3.Min(a, b), c), hi = Vector3.Max(Vector3.Max(a, b), c);
				for (int x = Cell(lo.x, min.x, max.x); x <= Cell(hi.x, min.x, max.x); x++)
					for (int z = Cell(lo.z, min.z, max.z); z <= Cell(hi.z, min.z, max.z); z++)
					{
						int k = x * GridSize + z;
						if (m_Cells[k] == null)
						{
							m_Cells[k] = new List<int>();
							m_CellBoxes[k].SetMinMax(lo, hi);
						}
						m_Cells[k].Add(i);
						m_CellBoxes[k].Encapsulate(new Bounds((lo + hi) * 0.5f, hi - lo));
					}
			}
		}

		static int Cell(float value, float min, float max)
		{
			return Math.Min(GridSize - 1, Math.Max(0, (int)((value - min) / Math.Max(max - min, 1e-6f) * GridSize)));
		}

		static Vector3 OnSegment(Vector3 p, Vector3 a, Vector3 b)
		{
			Vector3 ab = b - a;
			return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / Math.Max(ab.sqrMagnitude, 1e-12f));
		}

		// Front faces only (Unity's clockwise winding), tested in local space.
		internal override bool Raycast(Ray ray, float maxDistance, ref RaycastHit hit)
		{
			// The convex flag is not consulted here, so a convex collider is hit on its mesh's own
			// triangles, whereas Unity casts against a convex collider's hull.
			if (m_Mesh == null || !bounds.IntersectRay(ray, out float near) || near > maxDistance)
				return false;
			Matrix4x4 w = transform.worldToLocalMatrix;
			Vector3 o = w.MultiplyPoint3x4(ray.origin), d = w.MultiplyVector(ray.direction);
			Vector3[] v = m_Mesh.m_Vertices;
			int[] t = m_Mesh.m_Triangles;
			Vector3 lo = Vector3.Min(o, o + d * maxDistance), hi = Vector3.Max(o, o + d * maxDistance);
			bool found = false;
			for (int i = 0; i + 2 < t.Length; i += 3)
			{
				Vector3 a = v[t[i]], b = v[t[i + 1]], c = v[t[i + 2]];
				if (Math.Max(a.x, Math.Max(b.x, c.x)) < lo.x || Math.Min(a.x, Math.Min(b.x, c.x)) > hi.x || Math.Max(a.z, Math.Max(b.z, c.z)) < lo.z || Math.Min(a.z, Math.Min(b.z, c.z)) > hi.z)
					continue;
				Vector3 e1 = b - a, e2 = c - a, p = Vector3.Cross(d, e2);
				float det = Vector3.Dot(e1, p);
				if (det <= 0f)
					continue;
				Vector3 s = o - a, q = Vector3.Cross(s, e1);
				float u = Vector3.Dot(s, p) / det, k = Vector3.Dot(d, q) / det, distance = Vector3.Dot(e2, q) / det;
				if (u < 0f || k < 0f || u + k > 1f || distance < 0f || !Hit(ray, distance, maxDistance, WorldNormal(w, Vector3.Cross(e1, e2)), ref hit))
					continue;
				hit.m_TriangleIndex = i / 3;
				hit.m_Barycentric = new Vector3(1f - u - k, u, k);
				maxDistance = distance;
				found = true;
			}
			return found;
		}
	}
}
