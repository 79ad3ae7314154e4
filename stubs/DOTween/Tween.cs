// Stand-in for DOTween's tweens (DOTween is not on these machines): a tween moves one value from its start (read when it first plays) to its end over its duration with its ease, advanced once a frame by a hidden runner in the engine's Update (Time.deltaTime), then calls OnComplete and dies.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum RotateMode
	{
		Fast = 0
	}

	public abstract class Tween
	{
		internal object m_Target;
		internal float m_Duration, m_Elapsed;
		internal Ease m_Ease = Ease.OutQuad;
		internal TweenCallback m_OnComplete;
		internal bool m_Started;
		internal readonly int m_CreatedFrame = Time.frameCount;

		internal abstract void Startup();
		internal abstract void Apply(float easedTime);

		// Returns true when the tween has reached its end.
		internal bool Advance(float deltaTime)
		{
			if (!m_Started)
			{
				m_Started = true;
				Startup();
			}
			m_Elapsed += deltaTime;
			bool done = m_Elapsed >= m_Duration;
			Apply(done ? 1f : Eases.Evaluate(m_Ease, m_Elapsed / m_Duration));
			return done;
		}
	}

	public abstract class Tweener : Tween
	{
		public abstract Tweener ChangeStartValue(object newStartValue, float newDuration = -1f);
	}

	public static class DOTween
	{
		static readonly List<Tween> s_Tweens = new List<Tween>();
		static DOTweenComponent s_Runner;

		public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return new TweenerCore<float, float, FloatOptions>(null, getter, setter, endValue, duration, Mathf.LerpUnclamped);
		}

		// The runner lives on a hidden GameObject; Engine.Reset() destroys it, and with it the tweens it ran.
		internal static void Add(Tween tween)
		{
			if (!s_Runner)
			{
				s_Tweens.Clear();
				GameObject go = new GameObject("[DOTween]");
				go.hideFlags = HideFlags.HideAndDontSave;
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_Runner = go.AddComponent<DOTweenComponent>();
			}
			s_Tweens.Add(tween);
		}

		// Tweens made this frame play from the next; a tween whose Unity target was destroyed is dropped.
		internal static void Step(float deltaTime)
		{
			foreach (Tween tween in s_Tweens.ToArray())
			{
				if (tween.m_CreatedFrame == Time.frameCount)
					continue;
				if (tween.m_Target is UnityEngine.Object target && !target)
				{
					s_Tweens.Remove(tween);
					continue;
				}
				if (!tween.Advance(deltaTime))
					continue;
				s_Tweens.Remove(tween);
				try
				{
					tween.m_OnComplete?.Invoke();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.m_Ease = ease;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.m_OnComplete = action;
			return t;
		}
	}

	static class Eases
	{
		const float Overshoot = 1.70158f;

		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.OutQuart: return 1f - Mathf.Pow(1f - t, 4f);
				case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(2f - 2f * t, 3f) / 2f;
				case Ease.InExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
				case Ease.OutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
				case Ease.OutBack: return 1f + (t - 1f) * (t - 1f) * ((Overshoot + 1f) * (t - 1f) + Overshoot);
				default: return t * (2f - t); // OutQuad, DOTween's default (also for an unset Ease)
			}
		}
	}
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	// T1 is the property's type as DOTween names it; the stand-in animates T2 values through getter and setter.
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
	{
		readonly DOGetter<T2> m_Getter;
		readonly DOSetter<T2> m_Setter;
		readonly Func<T2, T2, float, T2> m_Lerp;
		readonly T2 m_End;
		T2 m_Start;
		bool m_HasStart;

		internal TweenerCore(object target, DOGetter<T2> getter, DOSetter<T2> setter, T2 endValue, float duration, Func<T2, T2, float, T2> lerp)
		{
			m_Target = target;
			m_Getter = getter;
			m_Setter = setter;
			m_End = endValue;
			m_Duration = duration;
			m_Lerp = lerp;
			DOTween.Add(this);
		}

		internal override void Startup()
		{
			if (!m_HasStart)
				m_Start = m_Getter();
		}

		internal override void Apply(float easedTime)
		{
			m_Setter(m_Lerp(m_Start, m_End, easedTime));
		}

		// As DOTween: a value of another type than the animated one (a float for a colour fade) is refused with a warning.
		public override Tweener ChangeStartValue(object newStartValue, float newDuration = -1f)
		{
			if (!(newStartValue is T2 value))
			{
				Debug.LogWarning("DOTween: ChangeStartValue ignored: got " + newStartValue?.GetType() + ", this tween animates " + typeof(T2));
				return this;
			}
			m_Start = value;
			m_HasStart = true;
			if (newDuration > 0f)
				m_Duration = newDuration;
			return this;
		}
	}

	sealed class DOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			DOTween.Step(Time.deltaTime);
		}
	}
}

namespace DG.Tweening.Plugins.Options
{
	public struct FloatOptions
	{
	}

	public struct VectorOptions
	{
	}

	public struct ColorOptions
	{
	}

	public struct QuaternionOptions
	{
	}
}
