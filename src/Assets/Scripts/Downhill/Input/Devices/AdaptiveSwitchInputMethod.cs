/*
 * Chooses which input handler steers the player: gamepad, mouse, keyboard, or mouse and keyboard
 * together, depending on the controller Rewired last saw in use. The handler's readings become
 * clamped steering, throttle and a boost flag. OnInitialize runs once Rewired has loaded the
 * player; it builds the handlers, loads the user's control schemes and subscribes to controller
 * and EventBus changes. ApplyConfigurations must run again whenever the schemes, menu mode, text
 * input mode or device category change. Each Upkeep turns button presses into EventBus messages
 * and polls the active handler, except on the frame after a menu-mode change, which only logs the
 * active devices.
 */
using System;
using UnityEngine;
using Rewired;
using Pelnevia.Downhill.Config;
using Pelnevia.Downhill.Input;
using Pelnevia.Downhill.Input.Devices;
using Pelnevia.Downhill.UI.IconProvider;

public class AdaptiveSwitchInputMethod : PlayerInputBehaviour
{
    // input configs in effect
    private GamepadConfigurations m_gamepadControls;
    private KeyboardConfigurations m_keyboardControls;
    private MouseConfigurations m_mouseControls;

    // the inputs
    private GamepadInputMethod m_gamepadMethod;
    private MouseInputMethod m_mouseMethod;
    private KeyboardInputMethod m_keyboardMethod;

    // player object
    private Player m_player;

    [SerializeField] private float m_accelerationSmoothing = 0.95f;
    [SerializeField] private float m_steerSmoothing = 0.95f;

    // current input result
    private float m_input_steer;
    private float m_input_acceleration;
    /// <summary>
    /// Set only while boost is held and acceleration is not negative; read through IsAvailable.
    /// </summary>
    private bool m_input_bounce = false;

    // current input
    private InputDevice m_activeMethod = InputDevice.Gamepad;

    // current rumble setting
    private bool m_canRumble = true;

    // is text input mode active
    private bool m_textInputMode = false;

    // is input device changed this frame
    private bool m_changedDevice = false;

    public override InputDevice InputDevice
    {
        get { return m_activeMethod; }
    }
    public override string DeviceName
    {
        get
        {
            switch (m_activeMethod)
            {
                // Each branch appends the active scheme's enum name to the device label.
                case InputDevice.Gamepad: return "Gamepad " + m_gamepadControls;
                case InputDevice.Mouse: return "Mouse " + m_mouseControls;
                case InputDevice.Keyboard: return "Keyboard " + m_keyboardControls;
                case InputDevice.MouseAndKeyboard: return "MouseAndKeyboard " + m_mouseControls + " " + m_keyboardControls;
                default: return "unknown";
            }
        }
    }

    public bool HasJoystick
    {
        get
        {
            // False until OnInitialize has fetched the Rewired player; the same holds for HasMouse
            // and HasKeyboard.
            if (m_player != null)
                return m_player.controllers.joystickCount > 0;

            return false;
        }
    }

    public bool HasMouse
    {
        get
        {
            if (m_player != null)
                return m_player.controllers.hasMouse;

            return false;
        }
    }

    public bool HasKeyboard
    {
        get
        {
            if (m_player != null)
                return m_player.controllers.hasKeyboard;

            return false;
        }
    }

    public override bool IsAvailable
    {
        get
        {
            // Availability is the boost flag computed by the last UpdateInputValues.
            return m_input_bounce;
        }
    }

    public override bool IsReady
    {
        get
        {
            // always ready in text input mode
            if (m_textInputMode) 
                return true;

            // IsNoInputMuted returns true only when input is live, so this exits in menu mode or
            // when the camera or player transform is missing.
            if (!IsNoInputMuted()) 
                return false;

            switch (m_activeMethod)
            {
                case InputDevice.Gamepad: return m_gamepadMethod.IsActive;
                case InputDevice.Keyboard: return m_keyboardMethod.IsActive;
                case InputDevice.Mouse: return m_mouseMethod.IsActive;
                // In combined mode, activity on either device counts.
                case InputDevice.MouseAndKeyboard: return m_mouseMethod.IsActive || m_keyboardMethod.IsActive;
                default: return false;
            }
        }
    }

    /// <summary>
    /// Rewired
    /// This method will be called when the Player has finished loading everything. At that point you can start using all of the methods on the Player.
    /// </summary>
    protected override void OnInitialize(int id)
    {
        // The player must be fetched first, since InitHandlers binds it into each handler.
        m_player = ReInput.players.GetPlayer(id);

        InitHandlers();
        // Runs after InitHandlers because ApplyConfigurations writes into the handler objects, and
        // so that any reset InitHandlers makes to the stored schemes is what gets cached.
        CacheInputSettingsFromConfig();

        // From here Rewired reports every change of active controller to ControllerChangedHandler,
        // which picks the input mode.
        ReInput.controllers.AddLastActiveControllerChangedDelegate(ControllerChangedHandler);

        EventBus.AddListener(GameEvent.TextInputMode_Enabled, EnableTextInputMode);
        EventBus.AddListener(GameEvent.TextInputMode_Disabled, DisableTextInputMode);

        // this event gets fired when ever any control configurations are changed
        EventBus.AddListener(GameEvent.InputControlsChanged, CacheInputSettingsFromConfig);
    }

    private void CacheInputSettingsFromConfig()
    {
        UserSettings settings = SettingsManager.UserSettingsStore.Data;

        m_gamepadControls = settings.Input.AdaptiveGamepad;
        m_mouseControls = settings.Input.AdaptiveMouse;
        m_keyboardControls = settings.Input.AdaptiveKeyboard;

        // Restores the stored haptic setting into m_canRumble; OnFocusChanged writes the same
        // value back to settings.
        OnFocusChanged(settings.Input.Haptic);

        ApplyConfigurations();
    }

    private void OnDisable()
    {
        // Only the text input listeners are removed here; the controller delegate is removed in
        // OnDestroy.
        EventBus.RemoveListener(GameEvent.TextInputMode_Enabled, EnableTextInputMode);
        EventBus.RemoveListener(GameEvent.TextInputMode_Disabled, DisableTextInputMode);
    }

    protected override void Upkeep()
    {
        // Rewired
        // Don't even attempt to interact with Rewired until ReInput.isReady returns true. 
        // If you access Rewired without a check on isReady, Rewired will initialize itself 
        // automatically, but this will happen at an uncontrolled point and your assigned 
        // script execution order will entirely ineffective. 
        // You should never initialize Rewired through any means but this property or you 
        // will have issues.
        // * So always wait until ReInput is ready before you access any core methods or properties. 
        if (!ReInput.isReady)
            return;

        // Outside menus, input is processed only while a race is running.
        if (!IsMenuMode && !RaceState.IsRunning)
            return;

        if (!m_changedDevice)
        {
            UpdateTimedEvents();

            if (IsNoInputMuted())
            {
                UpdateInputValues();
            }
        }
        else
        {
            // The frame after a menu-mode change skips button and steering processing once, and
            // the last steering and throttle values stay as they were.
            m_changedDevice = false;

            // Debug summary of each handler's IsActive, with * marking the device or devices the
            // active mode uses.
            DebuggingOutput.AddOutput("input_active",
                string.Format("Input Active:\n\tGamepad: {0}{1}\n\tKeyboard: {2}{3}\n\tMouse: {4}{5}",
                                m_gamepadMethod.IsActive,
                                m_activeMethod == InputDevice.Gamepad ? "*" : string.Empty,
                                m_keyboardMethod.IsActive,
                                (m_activeMethod == InputDevice.MouseAndKeyboard || m_activeMethod == InputDevice.Keyboard) ? "*" : string.Empty,
                                m_mouseMethod.IsActive,
                                (m_activeMethod == InputDevice.MouseAndKeyboard || m_activeMethod == InputDevice.Mouse) ? "*" : string.Empty));
        }
    }

    /// <summary>
    /// Returns true when steering input should be read: not in menu or text input mode, and both
    /// the camera and player transforms exist. IsReady and Upkeep both gate on it.
    /// </summary>
    bool IsNoInputMuted()
    {
        // muted in menu mode or in text input mode
        if (IsMenuMode || m_textInputMode)
            return false;

        // muted without a camera
        if (GetCameraTransform() == null)
            return false;

        // muted without a player
        if (GetPlayerTransform() == null)
            return false;

        return true;
    }

    public override void GetSteeringAndThrottle(out float steer, out float acc)
    {
        // Values are clamped to [-1, 1], so a raw steer of 1.3 reads as 1.
        steer = Mathf.Clamp(m_input_steer, -1f, 1f);
        acc = Mathf.Clamp(m_input_acceleration, -1f, 1f);
    }

    public override void OnDestroy()
    {
        // Unregistering only when Rewired is ready avoids touching it before it has initialised.
        // The whole GameObject is then destroyed along with this component.
        if (ReInput.isReady)
            ReInput.controllers.RemoveLastActiveControllerChangedDelegate(ControllerChangedHandler);

        Destroy(this.gameObject);
    }

    public override void SetButtonAction(Action action)
    {
    }

    protected override void OnMenuModeChanged()
    {
        // Any menu-mode change ends text input mode. Configurations are reapplied because each
        // handler's inversion depends on menu and text mode.
        m_textInputMode = false;

        ApplyConfigurations();

        m_input_bounce = false;
        // Makes the next Upkeep skip polling once and log the active devices instead; boost is
        // cleared, so IsAvailable reads false until input is polled again.
        m_changedDevice = true;
    }

    private void ApplyConfigurations()
    {
        // Each handler gets its scheme, then both mode flags through SetInvert.
        m_gamepadMethod.GamepadConfiguration = m_gamepadControls;
        m_mouseMethod.MouseConfiguration = m_mouseControls;
        m_keyboardMethod.KeyboardConfiguration = m_keyboardControls;

        m_gamepadMethod.SetInvert(IsMenuMode, m_textInputMode);
        m_mouseMethod.SetInvert(IsMenuMode, m_textInputMode);
        m_keyboardMethod.SetInvert(IsMenuMode, m_textInputMode);
    }

    protected override void OnCheatMenuStateChanged()
    {
        // Cursor visibility is applied now and again 2 seconds later through the scheduler.
        UpdateMouseAndCursor();

        Scheduler.DelayedCall(UpdateMouseAndCursor, 2f);
    }

    private void UpdateMouseAndCursor()
    {
        // The cursor shows in menus or whenever the mouse is part of the active mode.
        Cursor.visible = IsMenuMode || m_activeMethod == InputDevice.Mouse || m_activeMethod == InputDevice.MouseAndKeyboard;
    }

    private void ControllerChangedHandler(Controller aController)
    {
        Log.Write(LogLevel.Debug, "Active controller changed to {0} for unknown player.", aController.type.ToString());

        // -------------------
        // controller icons

        RewiredIconProvider.SetActiveController(aController);

        // -------------------
        // set proper input method

        SetInputMode(aController);

        // As with the cheat menu, cursor visibility is set now and again 2 seconds later.
        UpdateMouseAndCursor();
        Scheduler.DelayedCall(UpdateMouseAndCursor, 2f);
    }

    private void InitHandlers()
    {
        m_gamepadMethod = new GamepadInputMethod();
        m_mouseMethod = new MouseInputMethod();
        m_keyboardMethod = new KeyboardInputMethod();

        // The transform getters are passed as method references, so each handler can look up the
        // current player and camera transforms later instead of receiving them now.
        m_gamepadMethod.BindPlayer(m_player, GetPlayerTransform, GetCameraTransform);
        m_mouseMethod.BindPlayer(m_player, GetPlayerTransform, GetCameraTransform);
        m_keyboardMethod.BindPlayer(m_player, GetPlayerTransform, GetCameraTransform);

        // if configured reset to default at the start of a new run
        if (GameConfig.ActiveConfig.resetControlsAfterEachRun)
        {
            // Overwrites the stored schemes with defaults; because CacheInputSettingsFromConfig
            // runs right after InitHandlers, these become the active schemes.
            SettingsManager.UserSettingsStore.Data.Input.AdaptiveGamepad = GamepadConfigurations.Absolute;
            SettingsManager.UserSettingsStore.Data.Input.AdaptiveKeyboard = KeyboardConfigurations.Default;
            SettingsManager.UserSettingsStore.Data.Input.AdaptiveMouse = MouseConfigurations.DistanceBased;
        }
    }

    private void SetInputMode(Controller aController)
    {
        // Set to true only when the new controller belongs to a different device category from the
        // active mode.
        bool m_isNewController = false;

        // set active input
        switch (aController.type)
        {
            case ControllerType.Joystick:

                if (m_activeMethod != InputDevice.Gamepad)
                    m_isNewController = true;

                m_activeMethod = InputDevice.Gamepad;

                break;

            case ControllerType.Mouse:

                // Moving from MouseAndKeyboard to the mouse is not a new device, so no
                // configuration change or event follows.
                if (m_activeMethod != InputDevice.Mouse && m_activeMethod != InputDevice.MouseAndKeyboard)
                    m_isNewController = true;

                // With the WithKeyboard mouse scheme, a mouse selects the combined mode; so does a
                // keyboard with the MouseSteering scheme below.
                if (m_mouseControls == MouseConfigurations.WithKeyboard)
                {
                    m_activeMethod = InputDevice.MouseAndKeyboard;
                }
                else
                {
                    m_activeMethod = InputDevice.Mouse;
                }

                break;

            case ControllerType.Keyboard:

                if (m_activeMethod != InputDevice.Keyboard && m_activeMethod != InputDevice.MouseAndKeyboard)
                    m_isNewController = true;

                if (m_keyboardControls == KeyboardConfigurations.MouseSteering)
                {
                    m_activeMethod = InputDevice.MouseAndKeyboard;
                }
                else
                {
                    m_activeMethod = InputDevice.Keyboard;
                }

                break;
            // Custom controllers leave the active mode unchanged and count as no change.
            case ControllerType.Custom:
            default:
                Log.Error(LogLevel.Debug, "Custom Rewired controller not implemented!");
                break;
        }

        // this bool is only true / if Controller is not the same as last frame
        if (m_isNewController)
        {
            // control type has changed, reapply the configurations
            ApplyConfigurations();

            // Listeners are told only after the handlers carry the new configuration.
            EventBus.Publish(GameEvent.InputDeviceChanged);
        }
    }

    /// <summary>
    /// Processes all Rewired follow-up events which need to be called every frame.
    /// </summary>
    private void UpdateTimedEvents()
    {
        // In menus each UI action maps to one ButtonMessage, and several can publish in one frame
        // if several buttons go down together.
        if (IsMenuMode)
        {
            if (m_player.GetButtonDown(RewiredConsts.Action.UI_CANCEL))
            {
                EventBus.Publish(ButtonMessage.Cancel);
            }

            if (m_player.GetButtonDown(RewiredConsts.Action.UI_SUBMIT))
            {
                // Submit also passes the current race state to RunController's pause handling.
                EventBus.Publish(ButtonMessage.Submit);
                RunController.OnPauseButton(RaceState.Current);
            }

            if (m_player.GetButtonDown(RewiredConsts.Action.UI_ACTION_1))
            {
                EventBus.Publish(ButtonMessage.PreviousTab);
            }

            if (m_player.GetButtonDown(RewiredConsts.Action.UI_ACTION_2))
            {
                EventBus.Publish(ButtonMessage.NextTab);
            }

            if (m_player.GetButtonDown(RewiredConsts.Action.UI_SECONDARY_ACTION_1))
            {
                EventBus.Publish(ButtonMessage.Option5);
            }

            if (m_player.GetButtonDown(RewiredConsts.Action.UI_SECONDARY_ACTION_2))
            {
                EventBus.Publish(ButtonMessage.Option6);
            }

            if (m_player.GetButtonDown(RewiredConsts.Action.UI_NAVI_PRIMARY_LEFT))
            {
                EventBus.Publish(ButtonMessage.Option1);
            }

            if (m_player.GetButtonDown(RewiredConsts.Action.UI_NAVI_PRIMARY_RIGHT))
            {
                EventBus.Publish(ButtonMessage.Option2);
            }

            if (m_player.GetButtonDown(RewiredConsts.Action.UI_NAVI_SECONDARY_LEFT))
            {
                EventBus.Publish(ButtonMessage.Option3);
            }

            if (m_player.GetButtonDown(RewiredConsts.Action.UI_NAVI_SECONDARY_RIGHT))
            {
                EventBus.Publish(ButtonMessage.Option4);
            }

            if (m_player.GetButtonDown(RewiredConsts.Action.UI_LEFT))
            {
                EventBus.Publish(ButtonMessage.NavigateLeft);
            }

            if (m_player.GetButtonDown(RewiredConsts.Action.UI_RIGHT))
            {
                EventBus.Publish(ButtonMessage.NavigateRight);
            }

            if (m_player.GetButtonDown(RewiredConsts.Action.UI_UP))
            {
                EventBus.Publish(ButtonMessage.NavigateUp);
            }

            if (m_player.GetButtonDown(RewiredConsts.Action.UI_DOWN))
            {
                EventBus.Publish(ButtonMessage.NavigateDown);
            }

            if (m_player.GetButtonDown(RewiredConsts.Action.UI_SECONDARY_LEFT))
            {
                EventBus.Publish(ButtonMessage.Special1);
            }

            if (m_player.GetButtonDown(RewiredConsts.Action.UI_SECONDARY_RIGHT))
            {
                EventBus.Publish(ButtonMessage.Special2);
            }

            if (m_player.GetButtonDown(RewiredConsts.Action.UI_SECONDARY_UP))
            {
                EventBus.Publish(ButtonMessage.Special3);
            }

            if (m_player.GetButtonDown(RewiredConsts.Action.UI_SECONDARY_DOWN))
            {
                EventBus.Publish(ButtonMessage.Special4);
            }
        }
        else
        {
            // During a run, cancel and submit both open the pause menu.
            if (m_player.GetButtonDown(RewiredConsts.Action.UI_CANCEL))
            {
                EventBus.Publish(PauseMenuEvent.Open);
            }

            if (m_player.GetButtonDown(RewiredConsts.Action.UI_SUBMIT))
            {
                EventBus.Publish(PauseMenuEvent.Open);
            }

            if (m_player.GetButtonDown(RewiredConsts.Action.UI_ACTION_1))
            {
                EventBus.Publish(ButtonMessage.PreviousTab);
            }

            if (m_player.GetButtonDown(RewiredConsts.Action.UI_ACTION_2))
            {
                EventBus.Publish(ButtonMessage.NextTab);
            }

            if (m_player.GetButtonDown(RewiredConsts.Action.RESET_PLAYER))
            {
                // The reset action publishes RunStarted after a scheduled delay of 1 rather than
                // immediately.
                Scheduler.DelayedCall(() => EventBus.Publish(GameEvent.RunStarted), 1);
            }

            if (m_player.GetButtonDown(RewiredConsts.Action.SCREENSHOT))
            {
                // The screenshot action is mapped to moving the pause menu to its next section.
                EventBus.Publish(PauseMenuEvent.NextSection);
            }
        }

        // Tab is checked in either mode, read straight from Unity input rather than Rewired.
        if (m_textInputMode && UnityEngine.Input.GetKeyDown(KeyCode.Tab))
        {
            EventBus.Publish(GameEvent.TextInputMode_TabKey);
        }
    }

    private void UpdateInputValues()
    {
        float steer = 0.0f;
        float acceleration = 0.0f;
        bool bounce = false;

        // Each branch polls one handler. Combined mode takes throttle and boost from the keyboard
        // and steering from the mouse, which is polled separately here. An unknown mode leaves all
        // three at zero and false.
        switch (m_activeMethod)
        {
            case InputDevice.Gamepad:
                QueryInputValues(m_gamepadMethod, out acceleration, out bounce);
                steer = m_gamepadMethod.Steering;
                break;
            case InputDevice.Keyboard:
                QueryInputValues(m_keyboardMethod, out acceleration, out bounce);
                steer = m_keyboardMethod.Steering;
                break;
            case InputDevice.Mouse:
                QueryInputValues(m_mouseMethod, out acceleration, out bounce);
                steer = m_mouseMethod.Steering;
                break;
            case InputDevice.MouseAndKeyboard:
                QueryInputValues(m_keyboardMethod, out acceleration, out bounce);
                m_mouseMethod.PollInput();
                steer = m_mouseMethod.Steering;
                break;
            default:
                break;
        }

        // Boost only counts while not braking: boost held with acceleration -0.5 gives false.
        m_input_bounce = (bounce && acceleration >= 0f);
        m_input_acceleration = acceleration;
        m_input_steer = steer;
    }

    private void QueryInputValues(IPlayerInput method, out float acceleration, out bool bounce)
    {
        // Polling comes first so Throttle and the boost button read this frame's state.
        method.PollInput();
        acceleration = method.Throttle;
        bounce = method.GetButton(RewiredConsts.Action.BOOST);
    }

    public override void OnFocusChanged(bool useRumble)
    {
        // Stores whether rumble is allowed for SetVibration and writes the same value into the
        // user settings data.
        m_canRumble = useRumble;

        DebuggingOutput.AddOutput("rumble", useRumble? "Input [R]: Haptic feedback enabled" : "Input [R]: Haptic feedback disabled");

        SettingsManager.UserSettingsStore.Data.Input.Haptic = useRumble;
    }

    public override void SetVibration(int joystickId, float leftMotor, float rightMotor)
    {
        // Vibration reaches the gamepad handler only when rumble is enabled, the gamepad is the
        // active device and the id matches this player's Rewired id.
        if (!m_canRumble)
            return;

        // only gamepads can rumble
        if (m_activeMethod != InputDevice.Gamepad)
            return;

        if (m_player.id != joystickId)
        {
            Log.Warning(LogLevel.Debug, "Rumble for wrong player!?");
            return;
        }

        m_gamepadMethod.Vibrate(leftMotor, rightMotor);
    }

    private void EnableTextInputMode()
    {
        // Both text-mode toggles ignore repeated calls and reapply configurations only on a real
        // change, since each handler's inversion depends on text input mode.
        if (!m_textInputMode)
        {
            Log.Write(LogLevel.Debug, "Text input mode ENABLED");
            m_textInputMode = true;

            ApplyConfigurations();
        }
    }

    private void DisableTextInputMode()
    {
        if (m_textInputMode)
        {
            Log.Write(LogLevel.Debug, "Text input mode DISABLED");
            m_textInputMode = false;

            ApplyConfigurations();
        }
    }
}
