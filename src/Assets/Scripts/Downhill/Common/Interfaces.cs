/*
 * Small contracts shared by gameplay and UI: tween timing, easing animation, state and lifecycle
 * hooks, callback subscription, gated actions, localized messages, popups and switches.
 */
using System;
using DG.Tweening;

internal interface ITweenSettings
{
    float Duration { get; }
    Ease EaseType { get; }
}

public interface IEaseAnimator : IAnimatable
{
    void Animate(AnimationTarget target);
    /// <summary>
    /// This overload takes a duration and an ease, the same pair that ITweenSettings exposes.
    /// </summary>
    void Animate(AnimationTarget target, float duration, Ease ease);
}

public interface IStateHandler
{
    void OnEnter();
    void OnUpdate();
    void OnWait();
    void OnReset();
}

public interface IActionSubscriber
{
    void Subscribe(Action callback);
    void Unsubscribe(Action callback);
}

internal interface IHandleLifecycle
{
    void Begin();
    void Reset();
    void Pause();
    void Resume();
}

public interface IActionGate
{
    bool IsLocked { get; }
    bool IsVisible { get; }
    int Priority { get; }
    void Open();
    void Close();
}

public interface IMessageSink
{
    void SetLocaKey(string message);
}

public interface ILocalizationLoader
{
    /// <summary>
    /// Results come back through callbacks rather than return values: Load reports success as a
    /// bool, and LoadText passes the loaded text.
    /// </summary>
    void Load(string language, string path, Action<bool> onLoaded);
    void LoadText(string path, Action<string> onLoaded);
}

public interface IPopupPresenter
{
    void Show(ImpactInfo info, bool immediate = false);
    void Hide();
}

public interface ISwitchable
{
    void SetState(bool on, int index);
    void Toggle();
}
