// Stand-in for UnityEngine.AnimationCurve and Keyframe (Unity is not on these machines): keys with in/out tangents, Hermite evaluation, clamped outside the keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Keyframe, this stub has no inWeight, outWeight or weightedMode, so Evaluate
	/// treats every segment as an unweighted Hermite curve.
	/// </summary>
	[Serializable]
	public struct Keyframe
	{
		[SerializeField] private float m_Time;
		[SerializeField] private float m_Value;
		[SerializeField] private float m_InTangent;
		[SerializeField] private float m_OutTangent;

		public Keyframe(float time, float value)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = 0f;
			m_OutTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = inTangent;
			m_OutTangent = outTangent;
		}

		public float time { get { return m_Time; } set { m_Time = value; } }
		public float value { get { return m_Value; } set { m_Value = value; } }
		public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
		public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
	}

	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] private Keyframe[] m_Curve;

		public AnimationCurve()
		{
			m_Curve = new Keyframe[0];
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public Keyframe[] keys
		{
			get { return m_Curve == null ? new Keyframe[0] : (Keyframe[])m_Curve.Clone(); }
			set
			{
				m_Curve = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
				Array.Sort(m_Curve, (a, b) => a.time.CompareTo(b.time));
			}
		}

		public int length => m_Curve == null ? 0 : m_Curve.Length;

		public Keyframe this[int index] => m_Curve[index];

		public int AddKey(float time, float value)
		{
			int index = AddKey(new Keyframe(time, value));
			if (index > 0 && index < m_Curve.Length - 1)
			{
				// An inserted inner key gets a smooth tangent through its neighbours.
				Keyframe prev = m_Curve[index - 1];
				Keyframe next = m_Curve[index + 1];
				float slope = (next.value - prev.value) / (next.time - prev.time);
				m_Curve[index].inTangent = slope;
				m_Curve[index].outTangent = slope;
			}
			return index;
		}

		public int AddKey(Keyframe key)
		{
			List<Keyframe> list = new List<Keyframe>(m_Curve ?? new Keyframe[0]);
			int index = 0;
			while (index < list.Count && list[index].time < key.time)
				index++;
			if (index < list.Count && list[index].time == key.time)
				return -1;
			list.Insert(index, key);
			m_Curve = list.ToArray();
			return index;
		}

		public float Evaluate(float time)
		{
			if (m_Curve == null || m_Curve.Length == 0)
				return 0f;
			int last = m_Curve.Length - 1;
			// Outside the keys the first or last value is held, as Unity does under its default
			// wrap modes; this stub has no preWrapMode or postWrapMode, so Loop and PingPong are
			// not possible.
			if (time <= m_Curve[0].time)
				return m_Curve[0].value;
			if (time >= m_Curve[last].time)
				return m_Curve[last].value;
			int i = 0;
			while (i < last - 1 && time >= m_Curve[i + 1].time)
				i++;
			Keyframe k0 = m_Curve[i];
			Keyframe k1 = m_Curve[i + 1];
			float dt = k1.time - k0.time;
			if (dt <= 0f || float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
				return k0.value;
			float s = (time - k0.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			float h00 = 2f * s3 - 3f * s2 + 1f;
			float h10 = s3 - 2f * s2 + s;
			float h01 = -2f * s3 + 3f * s2;
			float h11 = s3 - s2;
			return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd)
				return new AnimationCurve(new Keyframe(timeStart, valueStart));
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}
	}
}
