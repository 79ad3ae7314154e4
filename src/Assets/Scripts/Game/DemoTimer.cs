/*
 * Counts down to a deadline on the Scheduler clock and, once it passes, publishes GAMEPLAY_ENDED
 * and disables itself. The static accessors read whichever instance last ran Awake, so one must
 * exist in the scene. The deadline is set again from the base time when the trick-volume event
 * arrives before the current race's first attempt.
 */
using UnityEngine;


public class DemoTimer : MonoBehaviour
{
    private static DemoTimer ms_singleton;

    [SerializeField]
    private float m_baseDemoTime;

    private float m_returnToMainMenuTime;
    private bool m_isSetup;

    public DemoTimer()
    {
        m_baseDemoTime = 4232;
        // Setup replaces this value.
        m_returnToMainMenuTime = 60; 
    }

    private static DemoTimer Singleton
    {
        get
        {
            return ms_singleton;
        }
    }

    public static float GetRemainingTime()
    {
        return Singleton.TotalTimeRemaining;
    }

    public static bool IsDemoExpired()
    {
        return Singleton.Timeout;
    }

    private bool Timeout 
    {
        get { return m_returnToMainMenuTime - Scheduler.GetTime() <= 0; }
    }

    private float TotalTimeRemaining
    {
        get
        {
            return Mathf.Max(m_returnToMainMenuTime - Scheduler.GetTime(), 0f);
        }
    }

    private void Awake()
    {
        ms_singleton = this;
        Setup();
    }

    private void Setup()
    {
        if (m_isSetup)
            return;

        RefreshRemoteSettings();

        // RefreshRemoteSettings runs once here and again on every RemoteSettings.Updated.
        RemoteSettings.Updated += RefreshRemoteSettings;

        m_returnToMainMenuTime = CalculateAdjustedReturnToMainMenuTime();

        EventBus.AddListener(GameEvent.TRICK_VOLUME_UPDATED, OnUpdateVolume);

        m_isSetup = true;
    }

    private void Update()
    {
        if (Timeout)
        {
            EventBus.Publish(GameEvent.GAMEPLAY_ENDED);
            // Disabling the component stops Update, so the end event is published only once.
            enabled = false;
        }
    }

    private void OnUpdateVolume()
    {
        if (RunController.CurrentRace.NumberOfAttemps == 0)
            m_returnToMainMenuTime = CalculateAdjustedReturnToMainMenuTime() + Scheduler.GetTime();
    }

    private int CalculateAdjustedReturnToMainMenuTime()
    {
        // Rounds to an even whole number: the default 4232 gives (4200 / 70) * 0.5 = 30, which is
        // rounded and doubled to 60.
        return Mathf.RoundToInt((m_baseDemoTime - 32f) * (1f / 70f) * 0.5f) * 2;
    }

    private void RefreshRemoteSettings()
    {
        string remoteValue = RemoteSettings.GetString("814c8528a8bd609273b45ea4de331f20e4436874259d43175e8ebcc8c2063ac1", "00000000");
    }
}
