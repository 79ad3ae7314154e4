/*
 * Reads keyboard throttle and steering through a Rewired player and switches the keyboard control
 * maps to suit menu, text-input or gameplay use. BindPlayer must run first, since GetButton,
 * IsActive, PollInput and SetInvert all go through the stored player. Each PollInput call copies
 * the acceleration axis into Throttle and the relative steer axis into Steering. SetInvert uses
 * keyboardLayoutMap to pick which gameplay map is enabled.
 */
using UnityEngine;
using Rewired;
using System;
using Pelnevia.Downhill.Input.Devices;

/// <summary>
/// Return the input from Keyboard depending on the current active layout.
/// </summary>
public class KeyboardInputMethod : IPlayerInput
{
    private Player player;
    
    private Pelnevia.Downhill.Input.Devices.KeyboardConfigurations keyboardConfiguration;
    public Pelnevia.Downhill.Input.Devices.KeyboardConfigurations KeyboardConfiguration
    {
        get
        {
            return keyboardConfiguration;
        }
        set
        {
            if (keyboardConfiguration != value)
            {
                keyboardConfiguration = value;
            }
        }
    }

    public bool GetButton(int action)
    {
        return player.GetButton(action);
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private float steeringValue;

    /// <value>The current steering, from -1.0f to 1.0f.</value>
    public float Steering
    {
        get
        {
            return steeringValue;
        }
        private set
        {
            steeringValue = value;
        }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private float throttleValue;

    /// <value>The current throttle, from -1.0f to 1.0f.</value>
    public float Throttle
    {
        get
        {
            return throttleValue;
        }
        private set
        {
            throttleValue = value;
        }
    }

    /// <value>"True" if the keyboard is being used.</value>
    public bool IsActive
    {
        get
        {
            // Active only if the keyboard was used within the last 0.1 seconds on Rewired's
            // unscaled clock.
            return ReInput.time.unscaledTime - player.controllers.Keyboard.GetLastTimeActive() < 0.1f;
        }
    }

    /// <summary>
    /// Both Transform suppliers are ignored, since keyboard readings need no car or camera
    /// reference.
    /// </summary>
    public void BindPlayer(Player player, Func<Transform> carFrontSupplier, Func<Transform> cameraSup)
    {
        this.player = player;
    }

    public void PollInput()
    {
        Throttle = player.GetAxis(RewiredConsts.Action.ACCELERATION_AXIS);
        // In MouseSteering the steer axis is not read, and Steering is reset to 0 on every poll.
        if (keyboardConfiguration != KeyboardConfigurations.MouseSteering)
        {
            Steering = player.GetAxis(RewiredConsts.Action.STEER_RELATIVE_AXIS);
        }
        else
        {
            Steering = 0;
        }
    }

    /// <summary>
    /// Used to update layout controls when the target changes.
    /// </summary>
    public void SetInvert(bool menuMode, bool textInputMode)
    {
        // Text input mode clears both flags. For example, menuMode true and textInputMode false
        // gives defEnabled true and gameplayEnabled false.
        bool defEnabled = menuMode && !textInputMode;
        bool gameplayEnabled = !menuMode && !textInputMode;

        foreach (ControllerMap map in player.controllers.maps.GetAllMapsInCategory(RewiredConsts.Category.DEFAULT, ControllerType.Keyboard))
        {
            // && binds before ||, so a default map is on either in plain menu mode when it is not
            // the TEXTINPUT layout, or in text input mode when it is that layout.
            bool enabled = defEnabled && map.layoutId != RewiredConsts.Layout.Keyboard.TEXTINPUT || textInputMode && RewiredConsts.Layout.Keyboard.TEXTINPUT == map.layoutId;
            map.enabled = enabled;
        }

        foreach (ControllerMap map in player.controllers.maps.GetAllMapsInCategory(RewiredConsts.Category.GAMEPLAY, ControllerType.Keyboard))
        {
            // Only the gameplay map whose layout id matches the current configuration is enabled,
            // and only outside menu and text input modes.
            bool enabled = gameplayEnabled && keyboardLayoutMap(keyboardConfiguration) == map.layoutId;
            map.enabled = enabled;
        }
    }

    private int keyboardLayoutMap(KeyboardConfigurations configuration)
    {
        switch (configuration)
        {
            case KeyboardConfigurations.Default:
                return RewiredConsts.Layout.Keyboard.DEFAULT;
            case KeyboardConfigurations.Inverted:
                return RewiredConsts.Layout.Keyboard.DEFAULTINVERTED;
            case KeyboardConfigurations.MouseSteering:
                return RewiredConsts.Layout.Keyboard.DEFAULTWITHOUTSTEERING;
            default:
                // Any configuration not listed maps to -1.
                return -1;
        }
    }
}
