/*
 * Initialize must run first, because it finds or adds the CanvasGroup that every other call
 * writes. Fades only set a target and a rate, and Update steps progress toward the target each
 * frame on unscaled time, so fades keep running while the game is paused.
 */
using UnityEngine;

public interface IRowAnimation
{
	void Initialize();
	void FadeIn(float fadeInDuration);
	void FadeOut(float fadeOutDuration);
}

/// <summary>Fades a list row in and out through a CanvasGroup on the row (progress 0 = hidden, 1 = fully shown).</summary>
public class RowAnimation : MonoBehaviour, IRowAnimation
{
	private CanvasGroup m_group;
	private float m_progress = 1f;
	private float m_target = 1f;
	private float m_speed;

	void IRowAnimation.Initialize()
	{
		m_group = GetComponent<CanvasGroup>();
		if (m_group == null)
		{
			m_group = gameObject.AddComponent<CanvasGroup>();
		}
	}

	public void SetProgress(float progress)
	{
		// Setting the target as well stops any fade that is running.
		m_progress = m_target = Mathf.Clamp01(progress);
		m_group.alpha = m_progress;
	}

	void IRowAnimation.FadeIn(float fadeInDuration)
	{
		FadeTo(1f, fadeInDuration);
	}

	void IRowAnimation.FadeOut(float fadeOutDuration)
	{
		FadeTo(0f, fadeOutDuration);
	}

	private void FadeTo(float target, float duration)
	{
		if (duration <= 0f)
		{
			SetProgress(target);
			return;
		}
		m_target = target;
		// The rate covers the full 0 to 1 span: a duration of 0.5 gives 2 per second, so a fade
		// starting at 0.4 reaches 1 in 0.3 s.
		m_speed = 1f / duration;
	}

	private void Update()
	{
		if (m_progress != m_target)
		{
			m_progress = Mathf.MoveTowards(m_progress, m_target, m_speed * Time.unscaledDeltaTime);
			m_group.alpha = m_progress;
		}
	}
}
