using System.Collections.Generic;
using UnityEngine;
using Pelnevia.Framework.Analytics;

namespace Pelnevia.Framework.Analytics
{
    /// <summary>
    /// Holds the event and parameter names that every binding shares.
    /// </summary>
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

/// <summary>The GameAnalytics binding: an event goes to the GameAnalytics SDK as a design event, with the parameters set for it and its priority as fields.</summary>
public class BigStateStore : TrackingBinding
{
    /// <summary>
    /// Parameters gathered for the next event. They are cleared after every send.
    /// </summary>
    private readonly Dictionary<string, object> m_parameters = new Dictionary<string, object>();

    public override void SetParameter(ParameterNames parameterName, object value)
    {
        m_parameters[parameterName.ToString()] = value;
    }

    public override void SendEvent(EventNames eventName, EventPriority priority)
    {
        // Events without a position are sent with a value of 0.
        SendEvent(eventName, 0f, priority);
    }

    /// <summary>
    /// Position and Time go under fixed keys. A ParameterNames.Time set earlier is overwritten
    /// here, because its name is also "Time".
    /// </summary>
    public override void SendEvent(EventNames eventName, Vector3 position, float time, float value, EventPriority priority)
    {
        m_parameters["Position"] = position;
        m_parameters["Time"] = time;
        SendEvent(eventName, value, priority);
    }

    private void SendEvent(EventNames eventName, float value, EventPriority priority)
    {
        // The priority travels as its integer value among the event's fields.
        m_parameters["Priority"] = (int)priority;
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName.ToString(), value, m_parameters);
        // Cleared after each send so that parameters never carry over into the next event.
        m_parameters.Clear();
    }
}
