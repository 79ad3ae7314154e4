/*
 * Turns EventBus events and static calls into analytics events, sent through a list of entries
 * that each hold an analytics collection and a tracking profile provider. Awake registers one
 * remotely configured entry and adds a FrameRateMonitor. OnEnable subscribes the handlers and
 * OnDisable removes the same ones. Each handler stages parameters with SetParameter and then calls
 * SendEvent or SendPositionEvent with a Stage, and the provider's profile turns that Stage into a
 * priority. RefreshSessionIds caches the trail name in userId and a trail-plus-section key in
 * userKey, and that key also serves as the section id checked against remotely disabled sections.
 */
using System.Collections.Generic;
using UnityEngine;
using Pelnevia.Framework.EventSystem;
using Pelnevia.Downhill.Analytics;
using ParameterNames = Pelnevia.Framework.Analytics.AnalyticsCollection.ParameterNames;
using EventNames = Pelnevia.Framework.Analytics.AnalyticsCollection.EventNames;

public partial class AnalyticsTracker : MonoBehaviour
{
    /// <summary>
    /// Set by Awake; the static Track methods read it and do nothing while it is null.
    /// </summary>
    static AnalyticsTracker instance;

    [SerializeField]
    float m_trackPlayerPositionInterval = 6.0f;

    /// <summary>
    /// Awake squares the min and max distances once, so changing these fields later takes effect
    /// only after the next Awake.
    /// </summary>
    [SerializeField]
    float m_playerPositionMinDistance = 8.0f;

    [SerializeField]
    float m_playerPositionMaxDistance = 20.0f;

    /// <summary>
    /// Seconds after a sent sample during which new samples are dropped unless the player moved at
    /// least the max distance.
    /// </summary>
    [SerializeField]
    float m_playerPositionMinInterval = 4.0f;

    /// <summary>
    /// userKey is the trail name plus a zero-padded section number, and userId is the trail name
    /// alone; both stay empty until RefreshSessionIds runs.
    /// </summary>
    string userKey = string.Empty;
    string userId = string.Empty;

    IRiderController2 trackedEntity;
    /// <summary>
    /// Both start at zero, so the first sample passes the time gate and only has to lie at least
    /// the min distance from the world origin.
    /// </summary>
    float nextPositionTime = 0f;
    Vector3 lastPosition;
    float minDistanceSqr;
    float maxDistanceSqr;

    /// <summary>
    /// True when exactly one entry is registered; the helpers below then skip their loops.
    /// </summary>
    bool singleProfile = false;
    FrameRateMonitor frameRateMonitor;
    List<TrackedEntry> _analyticsProviders;

    static AnalyticsTracker Instance
    {
        get
        {
            // Logs an error on every access while no tracker has awoken, then returns null.
            if (instance == null)
            {
                Log.Error(LogLevel.Analytics, "GameAnalytics script is missing & Analytics are enabled!");
            }
            return instance;
        }
    }

    /// <summary>
    /// The parameter is staged before the event is sent, the same order every handler here follows.
    /// </summary>
    public static void TrackMessage(string message)
    {
        if (Instance != null)
        {
            instance.SetParameter(ParameterNames.Message, TextFormatter2.Slugify(message, ' '));
            instance.SendEvent(EventNames.Message, Stage.UI);
        }
    }

    /// <summary>
    /// The finish report is sent only through this static call; the RaceFinished event goes to
    /// SendFinishEvent instead.
    /// </summary>
    public static void TrackFinish()
    {
        if (Instance != null)
        {
            instance.SendFinishReport();
        }
    }

    /// <summary>
    /// Each call is only a candidate sample, which SendPlayerPosition may throttle away.
    /// </summary>
    public static void TrackPlayerPosition(Vector3 playerPosition, float currentSpeed, float playerSquashValue, bool isActiveFactory)
    {
        if (Instance != null)
        {
            instance.SendPlayerPosition(playerPosition, currentSpeed, playerSquashValue, isActiveFactory);
        }
    }

    void Awake()
    {
        // The most recently awoken tracker becomes the static instance.
        instance = this;
        minDistanceSqr = m_playerPositionMinDistance * m_playerPositionMinDistance;
        maxDistanceSqr = m_playerPositionMaxDistance * m_playerPositionMaxDistance;
        _analyticsProviders = new List<TrackedEntry>();
        _analyticsProviders.Add(new TrackedEntry(new BigStateStore(), new RemoteTrackingProfile("GameAnalytics")));
        Log.Write(LogLevel.Analytics, "GameAnalytics active!");

        // Computed after the list is filled; with the single entry added above it is true.
        singleProfile = _analyticsProviders.Count == 1;

        // Added to the same GameObject; its Start creates the smoothing buffer that CurrentFps
        // reads.
        frameRateMonitor = gameObject.AddComponent<FrameRateMonitor>();
    }

    void OnEnable()
    {
        // This list must match OnDisable handler for handler, or delegates stay subscribed after
        // the tracker is disabled.
        EventBus.AddListener(GameEvent.LevelLoaded, RefreshSessionIds);
        EventBus.AddListener(GameEvent.PlayerReady, EnsurePlayerState);
        EventBus.AddListener(CheatEventId.EnterGameplay, SendSessionRestart);
        EventBus.AddListener(CheatEventId.EnterMenu, SendSessionStart);
        EventBus.AddListener(GameEvent.PlayerCrashed, DoNothing);
        EventBus.AddListener(PlayerEventId.PlayerReset, DoNothing);
        EventBus.AddListener(GameEvent.PlayerCrashed, SendCrashReport);
        EventBus.AddListener(PlayerEventId.PlayerReset, SendResetPlayer);
        EventBus.AddListener(GameEvent.UIInteraction, SendUiInteraction);
        EventBus.AddListener(GameEvent.RaceFinished, SendFinishEvent);
        EventBus.AddListener(EventType_Analytics.UITutorialSkip_Clicked, SendTutorialConfirm);
        EventBus.AddListener(EventType_Analytics.UITutorialSkip_Abort, SendTutorialStop);
        EventBus.AddListener(EventType_Analytics.UITutorialSkip_Success, SendTutorialSkip);
        EventBus.AddListener(EventType_Analytics.UIRunStart, SendUIRunStart);
    }

    void OnDisable()
    {
        EventBus.RemoveListener(GameEvent.LevelLoaded, RefreshSessionIds);
        EventBus.RemoveListener(GameEvent.PlayerReady, EnsurePlayerState);
        EventBus.RemoveListener(CheatEventId.EnterGameplay, SendSessionRestart);
        EventBus.RemoveListener(CheatEventId.EnterMenu, SendSessionStart);
        EventBus.RemoveListener(GameEvent.PlayerCrashed, DoNothing);
        EventBus.RemoveListener(PlayerEventId.PlayerReset, DoNothing);
        EventBus.RemoveListener(GameEvent.PlayerCrashed, SendCrashReport);
        EventBus.RemoveListener(PlayerEventId.PlayerReset, SendResetPlayer);
        EventBus.RemoveListener(GameEvent.UIInteraction, SendUiInteraction);
        EventBus.RemoveListener(GameEvent.RaceFinished, SendFinishEvent);
        EventBus.RemoveListener(EventType_Analytics.UITutorialSkip_Clicked, SendTutorialConfirm);
        EventBus.RemoveListener(EventType_Analytics.UITutorialSkip_Abort, SendTutorialStop);
        EventBus.RemoveListener(EventType_Analytics.UITutorialSkip_Success, SendTutorialSkip);
        EventBus.RemoveListener(EventType_Analytics.UIRunStart, SendUIRunStart);
    }

    /// <summary>
    /// Caches the first player's vehicle once; the field is never cleared here, so a later change
    /// of vehicle is not picked up.
    /// </summary>
    void EnsurePlayerState()
    {
        if (trackedEntity == null)
        {
            trackedEntity = PlayerManager.FirstPlayer.Controller.Vehicle;
        }
    }

    /// <summary>
    /// Writes the same value into the collection of every registered entry.
    /// </summary>
    void SetParameter(ParameterNames parameterName, object value)
    {
        if (singleProfile)
        {
            _analyticsProviders[0].analyticsCollection.SetParameter(parameterName, value);
            return;
        }

        for (int i = 0; i < _analyticsProviders.Count; i++)
        {
            _analyticsProviders[i].analyticsCollection.SetParameter(parameterName, value);
        }
    }

    /// <summary>
    /// Each entry's own profile turns the stage into a priority, so one call can send at different
    /// priorities per entry.
    /// </summary>
    void SendEvent(EventNames eventName, Stage stage)
    {
        if (singleProfile)
        {
            var trackingProfile = _analyticsProviders[0].analyticsProvider.Profile;
            _analyticsProviders[0].analyticsCollection.SendEvent(eventName, trackingProfile.GetPriority(stage));
            return;
        }

        for (int i = 0; i < _analyticsProviders.Count; i++)
        {
            var trackingProfile = _analyticsProviders[i].analyticsProvider.Profile;
            _analyticsProviders[i].analyticsCollection.SendEvent(eventName, trackingProfile.GetPriority(stage));
        }
    }

    /// <summary>
    /// Besides the stage priority, passes a position, the current scheduler time and a numeric
    /// value.
    /// </summary>
    void SendPositionEvent(EventNames eventName, Vector3 eventPosition, float eventValue, Stage stage)
    {
        if (singleProfile)
        {
            var trackingProfile = _analyticsProviders[0].analyticsProvider.Profile;
            _analyticsProviders[0].analyticsCollection.SendEvent(eventName, eventPosition, Scheduler.GetTime(), eventValue, trackingProfile.GetPriority(stage));
            return;
        }

        for (int i = 0; i < _analyticsProviders.Count; i++)
        {
            var trackingProfile = _analyticsProviders[0].analyticsProvider.Profile;
            _analyticsProviders[0].analyticsCollection.SendEvent(eventName, eventPosition, Scheduler.GetTime(), eventValue, trackingProfile.GetPriority(stage));
        }
    }

    /// <summary>
    /// Uses the ids from the last refresh without refreshing them first.
    /// </summary>
    void SendSessionStart()
    {
        SetParameter(ParameterNames.WorldName, userId);
        SetParameter(ParameterNames.CurrentGameModeName, userKey);
        SendEvent(EventNames.EnterMainMenu, Stage.GameplayMode);
    }

    /// <summary>
    /// Refreshes the ids first so the event reports the trail and section current at entry.
    /// </summary>
    void SendSessionRestart()
    {
        RefreshSessionIds();
        SetParameter(ParameterNames.WorldName, userId);
        SendEvent(EventNames.EnterGameplay, Stage.GameplayMode);
    }

    void DoNothing()
    {
    }

    void SendCrashReport()
    {
        // userKey is the section id checked against the remote list, so a crash in a disabled
        // section sends nothing.
        if (IsSectionDisabled(userKey))
        {
            return;
        }

        SetParameter(ParameterNames.WorldName, userId);
        SetParameter(ParameterNames.CurrentGameModeName, userKey);
        // Expects trackedEntity to be set and to implement ICrashInfo, ITrackStatus and
        // IVehicleMotion; the impact point becomes the event position and steering the event
        // value.
        SetParameter(ParameterNames.CrashReason, (trackedEntity as ICrashInfo).Reason.ToString());
        SetParameter(ParameterNames.Checkpoint, (trackedEntity as ITrackStatus).Label);

        SendPositionEvent(EventNames.GameCrashed, (trackedEntity as ICrashInfo).ImpactPoint, (trackedEntity as IVehicleMotion).Steering, Stage.Crash);
    }

    void SendResetPlayer()
    {
        if (IsSectionDisabled(userKey))
        {
            return;
        }

        SetParameter(ParameterNames.WorldName, userId);
        SetParameter(ParameterNames.CurrentGameModeName, userKey);

        // Reports the vehicle's current position, with its steering as the event value.
        SendPositionEvent(EventNames.PlayerDeath, (trackedEntity as IVehicleMotion).Position, (trackedEntity as IVehicleMotion).Steering, Stage.PlayerDeath);
    }

    void SendUiInteraction()
    {
        SendEvent(EventNames.UIInteraction, Stage.UI);
    }

    /// <summary>
    /// Takes crash, time and reset totals from the level statistics aggregator and also stamps the
    /// scheduler time.
    /// </summary>
    void SendFinishReport()
    {
        SetParameter(ParameterNames.WorldName, userId);
        SetParameter(ParameterNames.CurrentGameModeName, userKey);
        SetParameter(ParameterNames.Checkpoint, (trackedEntity as ITrackStatus).Label);
        SetParameter(ParameterNames.Time, Scheduler.GetTime());
        SetParameter(ParameterNames.CrashCount, StatsTracker.LevelAggregator.GetValue(StatisticKey.GENERAL_CRASHES));
        SetParameter(ParameterNames.Duration, StatsTracker.LevelAggregator.GetValue(StatisticKey.GENERAL_TIME));
        SetParameter(ParameterNames.ResetCount, StatsTracker.LevelAggregator.GetValue(StatisticKey.GENERAL_RESETS));
        SendEvent(EventNames.LevelFinish, Stage.Finish);
    }

    /// <summary>
    /// Reports the run's total time from the current score session, not the scheduler time.
    /// </summary>
    void SendFinishEvent()
    {
        SetParameter(ParameterNames.WorldName, userId);
        SetParameter(ParameterNames.Time, ScoreSubmitter.CurrentSession.GetCurrentRunTotalTime());
        SendEvent(EventNames.RunComplete, Stage.Finish);
    }

    void SendTutorialConfirm()
    {
        SendEvent(EventNames.TutorialConfirm, Stage.UI);
    }

    void SendTutorialStop()
    {
        SendEvent(EventNames.TutorialStop, Stage.UI);
    }

    void SendTutorialSkip()
    {
        SendEvent(EventNames.TutorialSkip, Stage.UI);
    }

    void SendUIRunStart()
    {
        SendEvent(EventNames.UIRunStart, Stage.UI);
    }

    void SendPlayerPosition(Vector3 playerPosition, float currentSpeed, float playerSquashValue, bool isActiveFactory)
    {
        // Returns before touching the vehicle when the priority combined over all entries is 0.
        if (GetPriority(Stage.PlayerPath) == 0)
        {
            return;
        }

        EnsurePlayerState();

        string CurrentGameModeName = userKey;

        if (IsSectionDisabled(CurrentGameModeName))
        {
            return;
        }

        // A sample is sent only if it lies at least the min distance from the last sent one and
        // either the interval has passed or it lies at least the max distance away. With defaults
        // 8, 20 and 4: 25 units after 2 s is sent, 12 units after 2 s is dropped, and 12 units
        // after 5 s is sent.
        var distanceSq = Vector3.SqrMagnitude(lastPosition - playerPosition);
        if (nextPositionTime > Scheduler.GetRealtime() && distanceSq < maxDistanceSqr)
        {
            return;
        }

        if (distanceSq < minDistanceSqr)
        {
            return;
        }

        // The interval and last position advance only when a sample is actually sent.
        nextPositionTime = Scheduler.GetRealtime() + m_playerPositionMinInterval;
        lastPosition = playerPosition;

        SetParameter(ParameterNames.Checkpoint, (trackedEntity as ITrackStatus).Label);
        SetParameter(ParameterNames.CurrentGameModeName, userKey);
        SetParameter(ParameterNames.WorldName, userId);
        SetParameter(ParameterNames.ActiveFactory, isActiveFactory);
        SetParameter(ParameterNames.PlayerSquashAmount, playerSquashValue);
        // The frame rate comes from the monitor added in Awake.
        SetParameter(ParameterNames.Fps, frameRateMonitor.CurrentFps);

        SendPositionEvent(EventNames.PlayerPath, playerPosition, currentSpeed, Stage.PlayerPath);
    }

    /// <summary>
    /// Runs on LevelLoaded and at the start of SendSessionRestart.
    /// </summary>
    void RefreshSessionIds()
    {
        userId = GetUserId();
        userKey = BuildSessionKey();
    }

    /// <summary>
    /// Trail "Ridge" in section 3 gives "Ridge_003". With no current race the section is 0, and
    /// with no trail the key is "_000".
    /// </summary>
    string BuildSessionKey()
    {
        string id = GetUserId();
        int index = 0;
        if (RunController.CurrentRace != null)
        {
            index = RunController.CurrentRace.CurrentSection;
        }
        return id + "_" + index.ToString("000");
    }

    string GetUserId()
    {
        Trail trail = TrackSelector.GetCurrentRouteInfo();
        if (trail != null)
        {
            return trail.Name;
        }
        return string.Empty;
    }

    /// <summary>
    /// Combines entries by taking the highest priority as an integer; with one entry it returns
    /// that profile's value directly.
    /// </summary>
    EventPriority GetPriority(Stage stage)
    {
        if (singleProfile)
        {
            return _analyticsProviders[0].analyticsProvider.Profile.GetPriority(stage);
        }

        var result = 0;
        for (int i = 0; i < _analyticsProviders.Count; i++)
        {
            result = Mathf.Max(result, (int)_analyticsProviders[i].analyticsProvider.Profile.GetPriority(stage));
        }

        return (EventPriority)result;
    }

    bool IsSectionDisabled(string checkIfSectionDisabled)
    {
        if (singleProfile)
        {
            // The single-entry check is an exact, case-sensitive match against the remotely
            // disabled section ids.
            return _analyticsProviders[0].analyticsProvider.Profile.DisabledSections.Contains(checkIfSectionDisabled);
        }

        for (int i = 0; i < _analyticsProviders.Count; i++)
        {
            if (!_analyticsProviders[0].analyticsProvider.Profile.DisabledSections.Contains(checkIfSectionDisabled))
            {
                return false;
            }
        }

        return true;
    }
}
