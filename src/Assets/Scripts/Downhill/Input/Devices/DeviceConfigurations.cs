/*
 * Control scheme enums for gamepad, keyboard and mouse. Each is paired with a _LOCA twin that
 * holds the same values 0, 1 and 2 in the same order, so casting a scheme value to its twin gives
 * its localization-style name.
 */
namespace Pelnevia.Downhill.Input.Devices
{
    public enum GamepadConfigurations
    {
        Absolute = 0,
        Relative = 1,
        RelativeInverted = 2,
    }

    public enum GamepadConfigurations_LOCA
    {
        OPTIONS_CONTROLS_GAMEPAD_SCREENBASED = 0,
        OPTIONS_CONTROLS_GAMEPAD_LEFTRIGHT = 1,
        OPTIONS_CONTROLS_GAMEPAD_LEFTRIGHT_INVERTED = 2,
    }

    public enum KeyboardConfigurations
    {
        Default = 0,
        Inverted = 1,
        MouseSteering = 2,
    }

    public enum KeyboardConfigurations_LOCA
    {
        OPTIONS_CONTROLS_KEYBOARD_DEFAULT = 0,
        OPTIONS_CONTROLS_KEYBOARD_INVERTED = 1,
        /// <summary>
        /// Value 2 pairs with KeyboardConfigurations.MouseSteering.
        /// </summary>
        OPTIONS_CONTROLS_KEYBOARD_SPEED_ONLY = 2,
    }

    public enum MouseConfigurations
    {
        DistanceBased = 0,
        ButtonBased = 1,
        WithKeyboard = 2,
    }

    public enum MouseConfigurations_LOCA
    {
        OPTIONS_CONTROLS_MOUSE_DISTANCE = 0,
        OPTIONS_CONTROLS_MOUSE_BUTTONBASED = 1,
        OPTIONS_CONTROLS_MOUSE_DIRECTION_ONLY = 2,
    }
}
