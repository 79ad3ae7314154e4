// Stand-in for UnityEngine.Animations.ParentConstraint and ConstraintSource (Unity is not on these machines): the sources and their offsets kept; the constrained transform is not moved.
using System.Collections.Generic;

namespace UnityEngine.Animations
{
	public struct ConstraintSource
	{
		public Transform sourceTransform { get; set; }
		public float weight { get; set; }
	}

	public sealed class ParentConstraint : Behaviour
	{
		readonly List<ConstraintSource> m_Sources = new List<ConstraintSource>();
		readonly List<Vector3> m_TranslationOffsets = new List<Vector3>();
		readonly List<Vector3> m_RotationOffsets = new List<Vector3>();

		public bool constraintActive { get; set; }

		public int AddSource(ConstraintSource source)
		{
			m_Sources.Add(source);
			m_TranslationOffsets.Add(Vector3.zero);
			m_RotationOffsets.Add(Vector3.zero);
			return m_Sources.Count - 1;
		}

		public void SetTranslationOffset(int index, Vector3 value) { m_TranslationOffsets[index] = value; }
		public void SetRotationOffset(int index, Vector3 value) { m_RotationOffsets[index] = value; }
	}
}
