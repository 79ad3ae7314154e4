// Stand-in for UnityEngine.Physics, RaycastHit, Collision and ContactPoint (Unity is not on these machines): raycasts against the enabled colliders honouring layer masks and QueryTriggerInteraction, and, each fixed step, OnTriggerEnter/OnTriggerExit when a rigidbody's colliders start or stop overlapping a trigger, and OnCollisionEnter when a moved rigidbody's solid collider starts to overlap another solid collider (contact point and relative velocity from the two). No forces or collision response.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum QueryTriggerInteraction
	{
		UseGlobal,
		Ignore,
		Collide
	}

	public struct RaycastHit
	{
		internal Vector3 m_Point, m_Normal, m_Barycentric;
		internal float m_Distance;
		internal int m_TriangleIndex;
		internal Collider m_Collider;

		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public float distance { get { return m_Distance; } }
		public Collider collider { get { return m_Collider; } }
		public int triangleIndex { get { return m_TriangleIndex; } }
		public Vector3 barycentricCoordinate { get { return m_Barycentric; } }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	// What the receiving collider is told about the other one.
	public class Collision
	{
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Vector3 relativeVelocity { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
	}

	public static class Physics
	{
		internal static readonly List<Collider> s_Colliders = new List<Collider>();
		internal static readonly List<Rigidbody> s_Moved = new List<Rigidbody>();
		static readonly HashSet<long> s_Ignored = new HashSet<long>();
		static Dictionary<long, Collider[]> s_Touching = new Dictionary<long, Collider[]>();

		// Colliders whose ray starts inside them are not hit, as in Unity; nor is anything by a ray from or along NaN
		// (no shape's test would find it, and a mesh's box culling could not skip a triangle for it).
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			hitInfo = new RaycastHit();
			if (direction == Vector3.zero || float.IsNaN(origin.x + origin.y + origin.z + direction.x + direction.y + direction.z))
				return false;
			Ray ray = new Ray(origin, direction.normalized);
			bool found = false;
			foreach (Collider c in s_Colliders)
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) && c.Raycast(ray, maxDistance, ref hitInfo))
				{
					maxDistance = hitInfo.distance;
					found = true;
				}
			return found;
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (ignore)
				s_Ignored.Add(Key(collider1, collider2));
			else
				s_Ignored.Remove(Key(collider1, collider2));
		}

		static long Key(Collider a, Collider b)
		{
			long x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
		}

		// The physics step, run by the frame loop after FixedUpdate: queued moves, then trigger and collision messages.
		// A collider that is disabled, deactivated or destroyed inside a trigger gets no exit message, as in Unity.
		internal static void Step()
		{
			HashSet<Rigidbody> moved = new HashSet<Rigidbody>();
			foreach (Rigidbody body in s_Moved.ToArray())
				if (body)
				{
					body.ApplyMove();
					moved.Add(body);
				}
			s_Moved.Clear();
			Dictionary<long, Collider[]> previous = s_Touching;

			List<Collider> live = s_Colliders.FindAll(c => c.enabled);
			Rigidbody[] bodies = live.ConvertAll(c => c.attachedRigidbody).ToArray();
			Bounds[] bounds = live.ConvertAll(c => c.bounds).ToArray();
			Dictionary<long, Collider[]> touching = new Dictionary<long, Collider[]>();
			for (int i = 0; i < live.Count; i++)
			{
				if (bodies[i] == null)
					continue;
				for (int j = 0; j < live.Count; j++)
				{
					if (bodies[j] == bodies[i] || (bodies[j] != null && j < i))
						continue;
					long key = Key(live[i], live[j]);
					if (!live[i].isTrigger && !live[j].isTrigger && !moved.Contains(bodies[i]) && !(bodies[j] != null && moved.Contains(bodies[j])) && !previous.ContainsKey(key))
						continue;
					if (!s_Ignored.Contains(key) && bounds[i].Intersects(bounds[j]) && Overlap(live[i], live[j], bounds[j].center))
						touching[key] = new[] { live[i], live[j] };
				}
			}
			s_Touching = touching;
			foreach (KeyValuePair<long, Collider[]> pair in touching)
				if (!previous.ContainsKey(pair.Key))
					Send(pair.Value, pair.Value[0].isTrigger || pair.Value[1].isTrigger ? 0 : 2);
			foreach (KeyValuePair<long, Collider[]> pair in previous)
				if (!touching.ContainsKey(pair.Key) && Live(pair.Value[0]) && Live(pair.Value[1]) && (pair.Value[0].isTrigger || pair.Value[1].isTrigger))
					Send(pair.Value, 1);
		}

		static bool Live(Collider c)
		{
			return c && c.enabled && c.gameObject.activeInHierarchy;
		}

		// A sphere touches a shape whose nearest point to its centre lies within its radius. Other shapes:
		// alternating nearest points, which meet when the shapes share a point and stop closing in when apart.
		static bool Overlap(Collider a, Collider b, Vector3 start)
		{
			if (a is SphereCollider || b is SphereCollider)
			{
				Bounds sphere = (a as SphereCollider ?? b).bounds;
				Vector3 centre = sphere.center;
				return ((a is SphereCollider ? b : a).ClosestPoint(centre) - centre).sqrMagnitude <= sphere.extents.x * sphere.extents.x + 1e-6f;
			}
			Vector3 p = a.ClosestPoint(start);
			float last = float.PositiveInfinity;
			for (int i = 0; i < 32; i++)
			{
				Vector3 q = b.ClosestPoint(p);
				float gap = (q - p).sqrMagnitude;
				if (gap < 1e-8f)
					return true;
				if (gap >= last - 1e-7f)
					return false;
				last = gap;
				p = a.ClosestPoint(q);
			}
			return false;
		}

		// As in Unity: to the scripts of each collider's object and of its rigidbody's object, disabled scripts included.
		// Message 0 is OnTriggerEnter, 1 OnTriggerExit, 2 OnCollisionEnter (told the other collider, the contact and the relative velocity).
		static void Send(Collider[] pair, int message)
		{
			for (int k = 0; k < 2; k++)
			{
				Collider self = pair[k], other = pair[1 - k];
				Rigidbody body = self.attachedRigidbody;
				object argument = other;
				if (message == 2)
				{
					Rigidbody otherBody = other.attachedRigidbody;
					ContactPoint contact = new ContactPoint { point = self.ClosestPoint(other.ClosestPoint(self.bounds.center)), thisCollider = self, otherCollider = other };
					argument = new Collision { collider = other, contacts = new[] { contact }, relativeVelocity = (otherBody != null ? otherBody.velocity : Vector3.zero) - (body != null ? body.velocity : Vector3.zero) };
				}
				SendTo(self.gameObject, argument, message);
				if (body != null && body.gameObject != self.gameObject)
					SendTo(body.gameObject, argument, message);
			}
		}

		static void SendTo(GameObject go, object argument, int message)
		{
			if (!go)
				return;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour b) || b.m_Destroyed)
					continue;
				MethodInfo method = message == 0 ? b.messages.OnTriggerEnter : message == 1 ? b.messages.OnTriggerExit : b.messages.OnCollisionEnter;
				try
				{
					method?.Invoke(b, new object[] { argument });
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException, b);
				}
			}
		}
	}
}
