/*
 * Input method that returns constant steering and acceleration from the inspector and poses as a
 * gamepad that is never available yet always ready. Once initialized it listens for StartGame and
 * answers it by publishing RunStarted one second later.
 */
using System;
using UnityEngine;
using Pelnevia.Downhill.Input;

public class DebugInputMethod : PlayerInputBehaviour
{
    [SerializeField] private float m_constSteering;
    [SerializeField] private float m_constAcceleration = 0.5f;

    public override void GetSteeringAndThrottle(out float steer, out float acceleration)
    {
        steer = m_constSteering;
        acceleration = m_constAcceleration;
    }

    public override bool IsAvailable
    {
        get { return false; }
    }

    public override bool IsReady
    {
        get { return true; }
    }

    public override InputDevice InputDevice
    {
        get { return InputDevice.Gamepad; }
    }
    public override string DeviceName
    {
        get { return "InputMethod_Debug"; }
    }

    protected override void OnInitialize(int id)
    {
        EventBus.AddListener(GameEvent.StartGame, StartGame);
    }

    public override void SetButtonAction(Action action)
    {
    }

    public override void OnDestroy()
    {
        // Unsubscribes first so the bus no longer calls StartGame on a destroyed object, then
        // removes the whole GameObject rather than just this component.
        EventBus.RemoveListener(GameEvent.StartGame, StartGame);

        Destroy(this.gameObject);
    }

    protected override void OnMenuModeChanged()
    {
    }

    protected override void OnCheatMenuStateChanged()
    {
    }

    protected override void Upkeep()
    {
    }

    private void StartGame()
    {
        Scheduler.DelayedCall(() => EventBus.Publish(GameEvent.RunStarted), 1f);
    }
}
