/*
 * Device bit flags; MouseAndKeyboard is 6, the combination Keyboard | Mouse.
 */
using System;

namespace Pelnevia.Downhill.Input
{
    [Flags]
    public enum InputDevice
    {
        Gamepad = 1,
        Keyboard = 2,
        Mouse = 4,
        MouseAndKeyboard = 6,
    }
}
