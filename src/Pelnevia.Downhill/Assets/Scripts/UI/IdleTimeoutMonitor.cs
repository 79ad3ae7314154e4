/*
 * Counts down an idle period, announces a warning once the warning window is reached, and then
 * triggers an idle reset. The reset either publishes a reset event or starts a scene load,
 * depending on the game config. The countdown only runs after the first input. Any input restarts
 * it and cancels a shown warning, menu events resume or pause it, and the debugging console pauses
 * it. A lazily created singleton exposes the remaining seconds, and Ctrl with plus or minus
 * adjusts the reset time, which is stored in PlayerPrefs.
 */
using Pelnevia.Downhill.Config;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class IdleTimeoutMonitor : MonoBehaviour
{
	public enum IdleResetMode
	{
		Restart = 0,
		Quit = 1
	}

	static IdleTimeoutMonitor s_instance;

	/// <summary>
	/// Seconds of idleness before a reset. Start overwrites it from PlayerPrefs, with 60 as the
	/// default.
	/// </summary>
	float m_resetTime = 60;
	[SerializeField] float m_warningTime = 10;

	bool m_started = false;
	bool m_paused = false;
	bool m_warned = false;

	/// <summary>
	/// Absolute Time.time deadlines. The large initial values are irrelevant, because Update
	/// ignores the deadlines until the first restart sets m_started.
	/// </summary>
	float m_resetTimer = 1000;
	float m_warningTimer = 1000;

	static IdleTimeoutMonitor Instance
	{
		get
		{
			if (s_instance == null)
			{
				var obj = new GameObject("IdleTimeout");
				s_instance = obj.AddComponent<IdleTimeoutMonitor>();
			}

			return s_instance;
		}
	}

	public static int RemainingSeconds
	{
		// Rounded up, so 4.2 seconds left shows 5; the value drops to zero or below once the
		// deadline passes. Reading it creates a monitor object if none exists.
		get { return Mathf.CeilToInt(Instance.m_resetTimer - Time.time); }
	}

    void Awake()
    {
		// The most recently awakened monitor becomes the instance.
		s_instance = this;
    }

	IEnumerator Start()
	{
		// update demo timeout based on this value
		m_resetTime = PlayerPrefs.GetFloat("demoResetTimer", 60f);
		// Waits three frames before logging the value to the debug output.
		yield return null;
		yield return null;
		yield return null;
		DebuggingOutput.AddOutput("resetTime", "Demo reset time: " + m_resetTime);
	}

	void OnEnable()
	{
		EventBus.AddListener(GameEvent.MenuOpen, ResumeIdleTimer);
		EventBus.AddListener(GameEvent.MenuClose, PauseIdleTimer);
		EventBus.AddListener(CheatEventId.DebuggingConsoleOpen, PauseIdleTimer);
		EventBus.AddListener(CheatEventId.DebuggingConsoleClose, ResumeIdleTimer);
	}

	void OnDisable()
	{
		EventBus.RemoveListener(GameEvent.MenuOpen, ResumeIdleTimer);
		EventBus.RemoveListener(GameEvent.MenuClose, PauseIdleTimer);
		EventBus.RemoveListener(CheatEventId.DebuggingConsoleOpen, PauseIdleTimer);
		EventBus.RemoveListener(CheatEventId.DebuggingConsoleClose, ResumeIdleTimer);
	}

	void CheckInput()
	{
		// extend time
		if (Input.GetKey(KeyCode.LeftControl))
		{
			if (Input.GetKeyDown(KeyCode.KeypadPlus) || Input.GetKeyDown(KeyCode.Plus))
			{
				// Each press adds 10 seconds, capped at 15 minutes (900 seconds).
				m_resetTime = Mathf.Min(15 * 60, m_resetTime + 10);
				DebuggingOutput.AddOutput("resetTime", "Demo reset time: " + m_resetTime);
				PlayerPrefs.SetFloat("demoResetTimer", m_resetTime);
				return;
			}
		}

		// reduce time
		if (Input.GetKey(KeyCode.LeftControl))
		{
			if (Input.GetKeyDown(KeyCode.KeypadMinus) || Input.GetKeyDown(KeyCode.Minus))
			{
				// Each press removes 10 seconds, with a floor of 15; for example, 20 becomes 15.
				m_resetTime = Mathf.Max(15, m_resetTime - 10);
				DebuggingOutput.AddOutput("resetTime", "Demo reset time: " + m_resetTime);
				PlayerPrefs.SetFloat("demoResetTimer", m_resetTime);
				return;
			}
		}
	}

	void RestartIdleTimer()
	{
		m_started = true;
		ResetTimer();
	}

	void PauseIdleTimer()
	{
		m_paused = true;
	}

	void ResumeIdleTimer()
	{
		m_paused = false;
		RestartIdleTimer();
	}

	void ResetTimer()
	{
		// Example: with a reset time of 60 and a warning time of 10, a call at Time.time 100 sets
		// the reset for 160 and the warning for 150.
		m_resetTimer = Time.time + m_resetTime;
		m_warningTimer = m_resetTimer - m_warningTime;

		if (m_warned)
		{
			EventBus.Publish(GameEvent.MenuCancelIdleResetWarning);
			m_warned = false;
		}
	}

	void Update()
	{
		CheckInput();

		// Input restarts the timer even while it is paused, but the paused check below still stops
		// the countdown.
		if (InputManager.FirstInput.HasAnyInput)
		{
			RestartIdleTimer();
		}

		if (!m_started || m_paused)
		{
			return;
		}

		// The warning always fires first; the reset is checked only after the warning has been
		// shown.
		if (m_warned)
		{
			if (m_resetTimer < Time.time)
			{
				ResetTimer();
				// Stops the countdown until the next input, since ResetTimer has already cleared
				// the warning state.
				m_started = false;
				EventBus.Publish(GameEvent.MenuIdleReset);
				if(GameConfig.ActiveConfig.idleTimeoutResetMode == IdleResetMode.Restart)
					EventBus.Publish(PauseMenuEvent.ResettingFromIdle);
				else
					SceneFlow.BeginLoad();
			}
		}
		else
		{
			if (m_warningTimer < Time.time)
			{
				m_warned = true;
				EventBus.Publish(GameEvent.MenuStartIdleResetWarning);
			}
		}
	}
}
