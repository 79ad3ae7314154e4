/*
 * Lets the player choose between two gamepad control schemes and two mouse/keyboard schemes. The
 * choice is written into the player's input settings, and the labels, explanations and
 * missing-device notices are swapped to match. Initialize must run first: it caches the settings
 * and, through SetupAdaptiveInput, the first player's adaptive input method, which RefreshSettings
 * asks about attached devices. Show subscribes the UI left and right events to the gamepad toggles
 * and Hide removes them, so those events change the setting only while the panel is open. Each
 * toggle flips one setting and then calls RefreshSettings to redraw.
 */
using UnityEngine;
using TMPro;
using Google2u;
using Pelnevia.Downhill;
using Pelnevia.Downhill.Config;
using Pelnevia.Downhill.Input.Devices;

public class ControlsSelectionPanel : MonoBehaviour, IPanelTransition
{
    /// <summary>
    /// Set only when the first player's input is exactly an AdaptiveSwitchInputMethod, together
    /// with m_adaptiveControlsActive. RefreshSettings reads its HasJoystick, HasMouse and
    /// HasKeyboard only while that flag is true.
    /// </summary>
    AdaptiveSwitchInputMethod m_controlSwitcher;
    bool m_adaptiveControlsActive;
    /// <summary>
    /// The settings the toggle handlers edit and RefreshSettings reads; taken from the settings
    /// store in Initialize.
    /// </summary>
    UserSettings.InputSettings m_activeSettings;


    [SerializeField]
    private TextMeshProUGUI m_gamepadModeSelectionDisplay;
    [SerializeField]
    private TextMeshProUGUI m_mouseKeyboardModeSelectionDisplay;

    [SerializeField]
    private GameObject m_gamepadControlSelectionPanel;
    [SerializeField]
    private GameObject m_keyboardMouseControlSelectionPanel;

    [SerializeField]
    private GameObject m_invertRelativeControlsDisplay;
    [SerializeField]
    private GameObject m_invertKeyboardControlsDisplay;

    [SerializeField]
    private GameObject m_absoluteGamepadExplanation;
    [SerializeField]
    private GameObject m_relativeGamepadExplanation;
    [SerializeField]
    private GameObject m_keyboardOnlyExplanation;
    [SerializeField]
    private GameObject m_mouseOnlyExplanation;
    [SerializeField]
    private GameObject m_mouseAndKeyboardExplanation;

    [SerializeField]
    private GameObject m_noControllerInfoDisplay;
    [SerializeField]
    private GameObject m_noMouseInfoDisplay;
    [SerializeField]
    private GameObject m_noKeyboardInfoDisplay;

    public void Initialize()
    {
        m_activeSettings = SettingsManager.UserSettingsStore.Data.Input;
        // SetupAdaptiveInput, called next, replaces this value with the result of its input-method
        // type check.
        m_adaptiveControlsActive = GameConfig.ActiveConfig.showGamepadConfig || GameConfig.ActiveConfig.showKeyboardMouseConfig;

        SetupAdaptiveInput();
    }

    /// <summary>
    /// Unsubscribes the left/right handlers before deactivating, so gamepad presses elsewhere no
    /// longer flip the scheme; returns 0.5 just as Show does.
    /// </summary>
    public float Hide()
    {
        EventBus.RemoveListener(ButtonMessage.UIController_RightPressed, OnNextGamepadControls);
        EventBus.RemoveListener(ButtonMessage.UIController_LeftPressed, OnPreviousGamepadControls);

        gameObject.SetActive(false);
        return 0.5f;
    }

    public float Show()
    {
        EventBus.AddListener(ButtonMessage.UIController_RightPressed, OnNextGamepadControls);
        EventBus.AddListener(ButtonMessage.UIController_LeftPressed, OnPreviousGamepadControls);

        gameObject.SetActive(true);
        // Redrawn on every show so the panel reflects the settings and devices as they are at that
        // moment.
        RefreshSettings();
        return 0.5f;
    }

    /// <summary>
    /// With only two schemes, next and previous make the same flip: Absolute becomes Relative, and
    /// any other value, RelativeInverted included, becomes Absolute.
    /// </summary>
    public void OnNextGamepadControls()
    {
        if (m_activeSettings.AdaptiveGamepad == GamepadConfigurations.Absolute)
            m_activeSettings.AdaptiveGamepad = GamepadConfigurations.Relative;
        else
            m_activeSettings.AdaptiveGamepad = GamepadConfigurations.Absolute;
        RefreshSettings();
    }

    public void OnPreviousGamepadControls()
    {
        if (m_activeSettings.AdaptiveGamepad == GamepadConfigurations.Absolute)
            m_activeSettings.AdaptiveGamepad = GamepadConfigurations.Relative;
        else
            m_activeSettings.AdaptiveGamepad = GamepadConfigurations.Absolute;
        RefreshSettings();
    }

    /// <summary>
    /// Same two-way flip for the mouse: WithKeyboard becomes DistanceBased, and anything else
    /// becomes WithKeyboard.
    /// </summary>
    public void OnNextKeyboardMouseControls()
    {
        if (m_activeSettings.AdaptiveMouse == MouseConfigurations.WithKeyboard)
            m_activeSettings.AdaptiveMouse = MouseConfigurations.DistanceBased;
        else
            m_activeSettings.AdaptiveMouse = MouseConfigurations.WithKeyboard;
        RefreshSettings();
    }

    public void OnPreviousKeyboardMouseControls()
    {
        if (m_activeSettings.AdaptiveMouse == MouseConfigurations.WithKeyboard)
            m_activeSettings.AdaptiveMouse = MouseConfigurations.DistanceBased;
        else
            m_activeSettings.AdaptiveMouse = MouseConfigurations.WithKeyboard;
        RefreshSettings();
    }


    /// <summary>
    /// Rebuilds the panel's visible state from m_activeSettings, the game config and the devices
    /// the switcher reports.
    /// </summary>
    void RefreshSettings()
    {
        // The missing-device notices are cleared before the early return, so they stay hidden when
        // no adaptive input method is available.
        m_noKeyboardInfoDisplay.SetActive(false);
        m_noMouseInfoDisplay.SetActive(false);
        m_noControllerInfoDisplay.SetActive(false);
        if (!m_adaptiveControlsActive)
            return;

        m_gamepadControlSelectionPanel.SetActive(GameConfig.ActiveConfig.showGamepadConfig);
        m_keyboardMouseControlSelectionPanel.SetActive(GameConfig.ActiveConfig.showKeyboardMouseConfig);

        // A notice appears only for a section the config displays. With both sections enabled and
        // no joystick, mouse or keyboard attached, all three notices show.
        if(GameConfig.ActiveConfig.showGamepadConfig && !m_controlSwitcher.HasJoystick)
        {
            m_noControllerInfoDisplay.SetActive(true);
        }

        if (GameConfig.ActiveConfig.showKeyboardMouseConfig && !m_controlSwitcher.HasMouse)
        {
            m_noMouseInfoDisplay.SetActive(true);
        }

        if (GameConfig.ActiveConfig.showKeyboardMouseConfig && !m_controlSwitcher.HasKeyboard)
        {
            m_noKeyboardInfoDisplay.SetActive(true);
        }

        GamepadConfigurations gamepadMode = m_activeSettings.AdaptiveGamepad;
        // Any mouse setting other than WithKeyboard, such as DistanceBased, counts as Individual.
        MouseKeyboardMode keyboardMouseMode = (m_activeSettings.AdaptiveMouse == MouseConfigurations.WithKeyboard) ? MouseKeyboardMode.Combined : MouseKeyboardMode.Individual;

        // All explanations are hidden first, so only the ones for the current modes end up active.
        // The two invert displays are hidden and this method never re-enables them.
        m_absoluteGamepadExplanation.SetActive(false);
        m_relativeGamepadExplanation.SetActive(false);
        m_keyboardOnlyExplanation.SetActive(false);
        m_mouseOnlyExplanation.SetActive(false);
        m_mouseAndKeyboardExplanation.SetActive(false);
        m_invertKeyboardControlsDisplay.SetActive(false);
        m_invertRelativeControlsDisplay.SetActive(false);

        if (gamepadMode == GamepadConfigurations.Absolute)
        {
            m_gamepadModeSelectionDisplay.text = Localizer.Translate(LocalizationTable.rowIds.PAUSEMENU_SCREENBASEDCONTROLS.ToString());
            m_absoluteGamepadExplanation.SetActive(true);
        }
        else if(gamepadMode == GamepadConfigurations.Relative || gamepadMode == GamepadConfigurations.RelativeInverted)
        {
            // Relative and RelativeInverted share the left/right label and explanation. A mode
            // that matches neither branch leaves the previous label text in place.
            m_gamepadModeSelectionDisplay.text = Localizer.Translate(LocalizationTable.rowIds.PAUSEMENU_LEFTRIGHTCONTROLS.ToString());
            m_relativeGamepadExplanation.SetActive(true);
        }

        // Individual mode shows the mouse-only and keyboard-only explanations together.
        if (keyboardMouseMode == MouseKeyboardMode.Individual)
        {
            m_mouseKeyboardModeSelectionDisplay.text = Localizer.Translate(LocalizationTable.rowIds.PAUSEMENU_MOUSEORKEYBOARD.ToString());
            m_mouseOnlyExplanation.SetActive(true);
            m_keyboardOnlyExplanation.SetActive(true);
        }

        if (keyboardMouseMode == MouseKeyboardMode.Combined)
        {
            m_mouseKeyboardModeSelectionDisplay.text = Localizer.Translate(LocalizationTable.rowIds.PAUSEMENU_MOUSEANDKEYBOARD.ToString());
            m_mouseAndKeyboardExplanation.SetActive(true);
        }
    }

    /// <summary>
    /// Groups the mouse setting for display; used only inside RefreshSettings.
    /// </summary>
    enum MouseKeyboardMode
    {
        Individual,
        Combined
    }


    void SetupAdaptiveInput()
    {
        var adaptive = InputManager.GetInput(PlayerManager.FirstPlayer.ActiveSlot);

        // Exact type comparison, so a subclass of AdaptiveSwitchInputMethod also takes the error
        // branch.
        if (adaptive.GetType().Equals(typeof(AdaptiveSwitchInputMethod)))
        {
            m_controlSwitcher = (AdaptiveSwitchInputMethod)adaptive;
            m_adaptiveControlsActive = true;
        }
        else
        {
            // Without the switcher no device checks can run, so the panel is left inactive and
            // RefreshSettings returns early.
            Log.Write(LogLevel.Error, "ControlsSelection currently only works with new InputMethod_AdaptiveSwitch");
            m_controlSwitcher = null;
            m_adaptiveControlsActive = false;
        }

        RefreshSettings();
    }
}
