// Stand-in for UnityEngine.ParticleSystem and its modules (Unity is not on these machines): the modules are views onto the system, so the values set through them are kept on the system and given back; no particles are simulated or drawn (Play and Pause only set isPaused; Clear and Emit do nothing).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Only the two constant modes exist here; Unity's enum also has Curve and TwoCurves, which
	/// this stub's MinMaxCurve cannot hold.
	/// </summary>
	public enum ParticleSystemCurveMode
	{
		Constant = 0,
		TwoConstants = 3
	}

	public sealed class ParticleSystem : Component
	{
		[Serializable]
		public struct MinMaxCurve
		{
			[SerializeField] ParticleSystemCurveMode m_Mode;
			[SerializeField] float m_ConstantMin;
			[SerializeField] float m_ConstantMax;

			public MinMaxCurve(float constant)
			{
				m_Mode = ParticleSystemCurveMode.Constant;
				m_ConstantMin = 0f;
				m_ConstantMax = constant;
			}

			public MinMaxCurve(float min, float max)
			{
				m_Mode = ParticleSystemCurveMode.TwoConstants;
				m_ConstantMin = min;
				m_ConstantMax = max;
			}

			public ParticleSystemCurveMode mode { get { return m_Mode; } set { m_Mode = value; } }
			public float constant { get { return m_ConstantMax; } set { m_ConstantMax = value; } }
			public float constantMin { get { return m_ConstantMin; } set { m_ConstantMin = value; } }
			public float constantMax { get { return m_ConstantMax; } set { m_ConstantMax = value; } }

			public static implicit operator MinMaxCurve(float constant)
			{
				return new MinMaxCurve(constant);
			}
		}

		/// <summary>
		/// This holds only one colour, unlike Unity's MinMaxGradient, which can also hold
		/// gradients, two colours or random colours.
		/// </summary>
		[Serializable]
		public struct MinMaxGradient
		{
			[SerializeField] Color m_Color;

			public MinMaxGradient(Color color)
			{
				m_Color = color;
			}

			public Color color { get { return m_Color; } set { m_Color = value; } }

			public static implicit operator MinMaxGradient(Color color)
			{
				return new MinMaxGradient(color);
			}
		}

		/// <summary>
		/// The time and count are stored but cannot be read back, unlike Unity's Burst, which
		/// exposes them as properties alongside cycle count, interval and probability.
		/// </summary>
		public struct Burst
		{
			readonly float m_Time;
			readonly short m_Count;

			public Burst(float time, short count)
			{
				m_Time = time;
				m_Count = count;
			}
		}

		public struct MainModule
		{
			internal ParticleSystem m_System;

			public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value; } }
			public MinMaxCurve startSpeed { get { return m_System.m_StartSpeed; } set { m_System.m_StartSpeed = value; } }
			public float startSpeedMultiplier { get { return m_System.m_StartSpeed.constant; } set { m_System.m_StartSpeed.constant = value; } }
			public MinMaxCurve startSize { get { return m_System.m_StartSize; } set { m_System.m_StartSize = value; } }
			public MinMaxCurve gravityModifier { get { return m_System.m_GravityModifier; } set { m_System.m_GravityModifier = value; } }
		}

		public struct EmissionModule
		{
			internal ParticleSystem m_System;

			public MinMaxCurve rateOverTime { get { return m_System.m_RateOverTime; } set { m_System.m_RateOverTime = value; } }
			public MinMaxCurve rate { get { return rateOverTime; } set { rateOverTime = value; } }
			public MinMaxCurve rateOverDistance { get { return m_System.m_RateOverDistance; } set { m_System.m_RateOverDistance = value; } }
			public float rateOverDistanceMultiplier { get { return m_System.m_RateOverDistance.constant; } set { m_System.m_RateOverDistance.constant = value; } }

			public void SetBursts(Burst[] bursts, int size)
			{
				m_System.m_Bursts = new Burst[size];
				Array.Copy(bursts, m_System.m_Bursts, size);
			}
		}

		public struct InheritVelocityModule
		{
			internal ParticleSystem m_System;

			public MinMaxCurve curve { get { return m_System.m_InheritVelocity; } set { m_System.m_InheritVelocity = value; } }
		}

		public struct ForceOverLifetimeModule
		{
			internal ParticleSystem m_System;

			public bool enabled { get { return m_System.m_ForceEnabled; } set { m_System.m_ForceEnabled = value; } }
			public MinMaxCurve x { get { return m_System.m_ForceX; } set { m_System.m_ForceX = value; } }
			public MinMaxCurve y { get { return m_System.m_ForceY; } set { m_System.m_ForceY = value; } }
			public MinMaxCurve z { get { return m_System.m_ForceZ; } set { m_System.m_ForceZ = value; } }
		}

		[SerializeField] MinMaxGradient m_StartColor = Color.white;
		[SerializeField] MinMaxCurve m_StartSpeed = 5f;
		[SerializeField] MinMaxCurve m_StartSize = 1f;
		[SerializeField] MinMaxCurve m_GravityModifier;
		[SerializeField] MinMaxCurve m_RateOverTime = 10f;
		[SerializeField] MinMaxCurve m_RateOverDistance;
		[SerializeField] Burst[] m_Bursts = new Burst[0];
		[SerializeField] MinMaxCurve m_InheritVelocity;
		[SerializeField] bool m_ForceEnabled;
		[SerializeField] MinMaxCurve m_ForceX;
		[SerializeField] MinMaxCurve m_ForceY;
		[SerializeField] MinMaxCurve m_ForceZ;

		public MainModule main { get { return new MainModule { m_System = this }; } }
		public EmissionModule emission { get { return new EmissionModule { m_System = this }; } }
		public InheritVelocityModule inheritVelocity { get { return new InheritVelocityModule { m_System = this }; } }
		public ForceOverLifetimeModule forceOverLifetime { get { return new ForceOverLifetimeModule { m_System = this }; } }

		public Color startColor { get { return m_StartColor.color; } set { m_StartColor = value; } }
		public float startSpeed { get { return m_StartSpeed.constant; } set { m_StartSpeed = value; } }
		public float startSize { get { return m_StartSize.constant; } set { m_StartSize = value; } }
		public float gravityModifier { get { return m_GravityModifier.constant; } set { m_GravityModifier = value; } }

		public bool isPaused { get; private set; }

		public void Play()
		{
			isPaused = false;
		}

		public void Pause()
		{
			isPaused = true;
		}

		public void Clear()
		{
		}

		public void Emit(int count)
		{
		}
	}
}
