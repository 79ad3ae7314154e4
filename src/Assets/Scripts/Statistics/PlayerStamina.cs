/*
 * Tracks a stamina pool that drains while the rider exerts or boosts and refills otherwise, one
 * step per Tick call. Reading IsBraking or calling Stop raises an exertion flag that only the next
 * Tick consumes, and Tick then clears it. A boost, once started, lasts until its timer runs out or
 * the pool is nearly empty. Reset restores the default pool and runs Tick(0) so StaminaRatio
 * matches it.
 */
using UnityEngine;

public class PlayerStamina : MonoBehaviour, IGearControl, IRiderBody
{
	private float stamina;

	[SerializeField]
	private float m_maxStamina = 100f;

	[SerializeField]
	private float m_defaultStamina = 100f;

	[SerializeField]
	private float m_minRequiredStamina = 2f;

	[SerializeField]
	private float m_minRequiredBoostStamina = 10f;

	[SerializeField]
	private float m_staminaUsageRegular = 2f;

	[SerializeField]
	private float m_staminaUsageWithBoost = 5f;

	[SerializeField]
	private float m_recoveryRate = 8f;

	[SerializeField]
	private float m_recoveryRateSlow = 2f;

	[SerializeField]
	private float m_minBoostDuration = 2f;

	private float boostEndTime;

	/// <summary>
	/// Cleared at the end of every Tick, so exertion has to be signalled again before each Tick to
	/// keep costing stamina.
	/// </summary>
	private bool isExerting;

	private bool isResting;

	private float staminaRatio;

	private bool isBoosting;

	public float StaminaRatio
	{
		get
		{
			return staminaRatio;
		}
		private set
		{
			staminaRatio = value;
		}
	}

	public bool IsShifting
	{
		get
		{
			return isBoosting;
		}
		private set
		{
			isBoosting = value;
		}
	}

	public bool CanBoost => stamina > m_minRequiredBoostStamina;

	public void SetAcceleration(float value)
	{
	}

	public void SetBrake(float value)
	{
	}

	public bool IsBraking
	{
		get
		{
			// Reading this property also marks the rider as exerting for the next Tick; with
			// defaults it reports true while stamina is above 2.
			isExerting = true;
			return stamina > m_minRequiredStamina;
		}
	}

	public void Stop()
	{
		StartBoost();
		isExerting = true;
	}

	private void StartBoost()
	{
		// A new boost needs more than m_minRequiredBoostStamina, but a running one can be renewed
		// down to m_minRequiredStamina; with defaults, 8 stamina cannot start a boost yet extends
		// a running one to 2 time units from now.
		if (stamina > m_minRequiredBoostStamina || (IsShifting && stamina > m_minRequiredStamina))
		{
			IsShifting = true;
			boostEndTime = Scheduler.GetTime() + m_minBoostDuration;
		}
	}

	private void UpdateBoost()
	{
		if (IsShifting && (boostEndTime < Scheduler.GetTime() || stamina < 0.1f))
		{
			IsShifting = false;
		}
	}

	public void Tick(float deltaTime)
	{
		UpdateBoost();
		// Boosting costs 5 per unit time with no refill, exerting costs 2 and refills 2 (net zero
		// with defaults), idle refills 8; e.g. 50 stamina idle for 0.5 becomes 54.
		stamina -= deltaTime * (IsShifting ? m_staminaUsageWithBoost : (isExerting ? m_staminaUsageRegular : 0f));
		stamina += deltaTime * (IsShifting ? 0f : (isExerting ? m_recoveryRateSlow : m_recoveryRate));
		stamina = Mathf.Clamp(stamina, 0f, m_maxStamina);
		isExerting = false;
		isResting = false;
		StaminaRatio = stamina / m_maxStamina;
	}

	public void Reset()
	{
		stamina = m_defaultStamina;
		isExerting = false;
		isResting = false;
		IsShifting = false;
		boostEndTime = 0f;
		Tick(0f);
	}
}
