// Stand-in for UnityEngine.Rigidbody (Unity is not on these machines): no forces or solver; it keeps what is set, and MovePosition/MoveRotation move the transform at the next physics step.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Only the combined values are declared here, without Unity's single-axis flags
	/// (FreezePositionX and the others), though FreezeRotation and FreezeAll have Unity's numbers.
	/// </summary>
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		[SerializeField] bool m_IsKinematic;
		[SerializeField] bool m_UseGravity = true;
		[SerializeField] RigidbodyConstraints m_Constraints;
		Vector3? m_MovePosition;
		Quaternion? m_MoveRotation;

		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }

		public bool freezeRotation
		{
			get { return (m_Constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set { m_Constraints = value ? m_Constraints | RigidbodyConstraints.FreezeRotation : m_Constraints & ~RigidbodyConstraints.FreezeRotation; }
		}

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void MovePosition(Vector3 position)
		{
			Queue();
			m_MovePosition = position;
		}

		public void MoveRotation(Quaternion rot)
		{
			Queue();
			m_MoveRotation = rot;
		}

		void Queue()
		{
			if (!m_MovePosition.HasValue && !m_MoveRotation.HasValue)
				Physics.s_Moved.Add(this);
		}

		internal void ApplyMove()
		{
			if (m_MovePosition.HasValue)
				transform.position = m_MovePosition.Value;
			if (m_MoveRotation.HasValue)
				transform.rotation = m_MoveRotation.Value;
			m_MovePosition = null;
			m_MoveRotation = null;
		}
	}
}
