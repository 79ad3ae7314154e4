using System.Collections.Generic;
using UnityEngine;
using Pelnevia.Framework.Analytics;

namespace Pelnevia.Framework.Analytics
{
    public class AnalyticsCollection
    {
        public enum ParameterNames { Message, WorldName, CurrentGameModeName, CrashReason, Checkpoint, Time, CrashCount, Duration, ResetCount, ActiveFactory, PlayerSquashAmount, Fps }

        public enum EventNames { Message, EnterMainMenu, EnterGameplay, GameCrashed, PlayerDeath, UIInteraction, LevelFinish, RunComplete, TutorialConfirm, TutorialStop, TutorialSkip, UIRunStart, PlayerPath }
    }
}

/// <summary>An analytics backend: the parameters of an event are set first, then the event is sent with its sampling priority.</summary>
public abstract class TrackingBinding : AnalyticsCollection
{
    public abstract void SetParameter(ParameterNames parameterName, object value);
    public abstract void SendEvent(EventNames eventName, EventPriority priority);
    public abstract void SendEvent(EventNames eventName, Vector3 position, float time, float value, EventPriority priority);
}

/// <summary>The GameAnalytics binding. The GameAnalytics SDK is not part of this build, so an event ends here: it takes the parameters set for it and is not sent anywhere.</summary>
public class BigStateStore : TrackingBinding
{
    private readonly Dictionary<ParameterNames, object> m_parameters = new Dictionary<ParameterNames, object>();

    public override void SetParameter(ParameterNames parameterName, object value)
    {
        m_parameters[parameterName] = value;
    }

    public override void SendEvent(EventNames eventName, EventPriority priority)
    {
        m_parameters.Clear();
    }

    public override void SendEvent(EventNames eventName, Vector3 position, float time, float value, EventPriority priority)
    {
        m_parameters.Clear();
    }
}
