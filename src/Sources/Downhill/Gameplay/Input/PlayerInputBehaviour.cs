using Pelnevia.Downhill.Input;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Declaration of a class design for getting HUD input data.
/// Classes implementing this one, not to confuse with InputDevice, along with all others implementing one such class, are to be used by a HUD Player input manager.
/// Such a manager is meant to decide which implementation to choose and when, given certain parameters.
/// </summary>
public abstract class PlayerInputBehaviour : MonoBehaviour
{
    /// <summary>
    /// Reference fetched in the moment of Init.
    /// </summary>
    protected IRiderState playerSlot;
    private Camera _camera;
    private Transform cameraFront;
    private bool hasComponentStarted;
    private bool skipUpdate;

    public abstract void GetSteeringAndThrottle(out float steering, out float throttle);
    public abstract void SetButtonAction(Action callback);

    /// <summary>True if active, false otherwise.</summary>
    public abstract bool IsAvailable { get; }

    /// <summary>True if active, false otherwise.</summary>
    public abstract bool IsReady { get; }

    /// <summary>True while the player presses any button or key.</summary>
    public bool HasAnyInput { get { return Rewired.ReInput.players.GetPlayer(0).GetAnyButton() || UnityEngine.Input.anyKey; } }

    /// <summary>An appropriate OnDestroy for this class</summary>
    public abstract void OnDestroy();

    public abstract string DeviceName { get; }

    public abstract Pelnevia.Downhill.Input.InputDevice InputDevice { get; }

    protected abstract void OnCheatMenuStateChanged();
    protected abstract void OnMenuModeChanged();
    /// <summary>Called when the class is initialized for the first time.</summary>
    /// <param name="playerId">Rewired Player ID.</param>
    protected abstract void OnInitialize(int playerId);
    protected abstract void Upkeep();

    /// <summary>
    /// Starts in menu mode; only MenuClosed or LevelStarted switch to play mode.
    /// </summary>
    private bool inMenuMode = true;
    /// <summary>
    /// Starts open until the first CheatMenuClosed event.
    /// </summary>
    private bool cheatMenuOpen = true;

    public virtual void OnFocusChanged(bool value) { }
    public virtual void setBrakesAssist(int level, float coeffAcc, float coeffDec) { }
    public virtual void SetVibration(int joystickId, float leftMotor, float rightMotor) { }

    /// <summary>Whether it can do work or not.</summary>
    protected bool IsInitialized { get { return hasComponentStarted; } }
    protected bool IsMenuMode { get { return inMenuMode; } }
    protected bool IsCheatMenuOpen { get { return cheatMenuOpen; } }

    /// <summary>The Camera instance used for the devices.</summary>
    protected Camera GetCamera()
    {
        // Unity's == treats a destroyed Camera as null, so it is fetched again; nothing is cached
        // while GamePanel is null.
        if (_camera == null)
        {
            CameraHolder holder = ScreenManager.GamePanel;
            if (holder != null)
            {
                _camera = holder.ActiveCamera;
            }
        }
        return _camera;
    }

    /// <summary>The Camera instance used for the devices' Transform.</summary>
    protected Transform GetCameraTransform()
    {
        if (cameraFront == null)
        {
            Camera c = GetCamera();
            if (c != null)
            {
                cameraFront = c.transform;
            }
        }

        return cameraFront;
    }

    /// <summary>The Frontal point of the car's Transform.</summary>
    protected Transform GetPlayerTransform()
    {
        // Null until Initialize has set playerSlot and the slot has a Controller.
        if (playerSlot != null && playerSlot.Controller != null)
        {
            return playerSlot.Controller.SeatTransform;
        }
        return null;
    }

    /// <summary>Initializes the input method.</summary>
    /// <param name="playerId"> The player id in Rewired's PlayerManager.</param>
    public void Initialize(int playerId)
    {
        // Returning early keeps the listeners from being registered twice.
        if (hasComponentStarted)
        {
            return;
        }
        OnInitialize(playerId);

        EventBus.AddListener(GameEvent.LevelStarted, new UnityAction(OnLevelStarted));
        EventBus.AddListener(GameEvent.GamePaused, new UnityAction(EnterMenuMode));
        EventBus.AddListener(GameEvent.MenuClosed, new UnityAction(EnterPlayMode));
        EventBus.AddListener(GameEvent.MenuOpened, new UnityAction(EnterMenuMode));
        EventBus.AddListener(GameEvent.LevelCompleted, new UnityAction(EnterMenuMode));
        // CheatMenuOpened has two handlers: it enters menu mode and records the cheat state.
        // CheatMenuClosed only clears the state and does not leave menu mode.
        EventBus.AddListener(CheatEventId.CheatMenuOpened, new UnityAction(EnterMenuMode));
        EventBus.AddListener(CheatEventId.CheatMenuClosed, new UnityAction(OnCheatMenuClosed));
        EventBus.AddListener(CheatEventId.CheatMenuOpened, new UnityAction(OnCheatMenuOpened));

        playerSlot = PlayerManager.Get(playerId);
        skipUpdate = false;
        // Set last; Update runs Upkeep only after this.
        hasComponentStarted = true;
    }

    /// <summary>Deinitializes the input method.</summary>
    public void Deinitialize()
    {
        // Each removal repeats the event id and method of a registration in Initialize; keep both
        // lists in step.
        EventBus.RemoveListener(GameEvent.LevelStarted, new UnityAction(OnLevelStarted));
        EventBus.RemoveListener(GameEvent.GamePaused, new UnityAction(EnterMenuMode));
        EventBus.RemoveListener(GameEvent.MenuClosed, new UnityAction(EnterPlayMode));
        EventBus.RemoveListener(GameEvent.MenuOpened, new UnityAction(EnterMenuMode));
        EventBus.RemoveListener(GameEvent.LevelCompleted, new UnityAction(EnterMenuMode));
        EventBus.RemoveListener(CheatEventId.CheatMenuOpened, new UnityAction(EnterMenuMode));
        EventBus.RemoveListener(CheatEventId.CheatMenuClosed, new UnityAction(OnCheatMenuClosed));
        EventBus.RemoveListener(CheatEventId.CheatMenuOpened, new UnityAction(OnCheatMenuOpened));

        // hasComponentStarted stays true, so a later Initialize returns at once.
        OnDestroy();
    }

    public void SkipNextUpdate()
    {
        skipUpdate = true;
    }

    private void Update()
    {
        if (!IsInitialized)
        {
            return;
        }

        // SkipNextUpdate drops exactly one Upkeep call; Initialize clears a pending skip.
        if (skipUpdate)
        {
            skipUpdate = false;
        }
        else
        {
            Upkeep();
        }
    }

    private void EnterPlayMode()
    {
        // Repeated events in the same mode do nothing; OnMenuModeChanged fires only on a real
        // change.
        if (inMenuMode)
        {
            Log.Write(LogLevel.Debug, "InputMethod now in play mode. [Player: {0}]", playerSlot.ActiveSlot);
            inMenuMode = false;
            OnMenuModeChanged();
        }
    }

    private void EnterMenuMode()
    {
        if (!inMenuMode)
        {
            Log.Write(LogLevel.Debug, "InputMethod now in menu mode. [Player: {0}]", playerSlot.ActiveSlot);
            inMenuMode = true;
            OnMenuModeChanged();
        }
    }

    private void OnCheatMenuOpened()
    {
        cheatMenuOpen = true;
        OnCheatMenuStateChanged();
    }

    private void OnCheatMenuClosed()
    {
        cheatMenuOpen = false;
        OnCheatMenuStateChanged();
    }

    private void OnLevelStarted()
    {
        EnterPlayMode();
        StartCoroutine(WaitForMenuToPlayedInput());
    }

    private IEnumerator WaitForMenuToPlayedInput()
    {
        // WaitForSeconds uses scaled time, so the 0.25 s delay does not finish while
        // Time.timeScale is 0.
        yield return new WaitForSeconds(0.25f);
        // Then IsReady is polled once per frame; InputReady is published once per coroutine.
        while (!IsReady)
        {
            yield return null;
        }
        EventBus.Publish(GameEvent.InputReady);
    }
}
