/*
 * Per-key record that maps a Rewired keyboard key code to sprite indices, with the same lookup
 * rules as the joystick icon entry. Positive and Negative ranges try their direction-specific
 * index and fall back to the general one. Full and unknown ranges use the general index alone.
 */
namespace Pelnevia.Downhill.UI.IconProvider
{
    using Rewired;

    [System.Serializable]
    public class KeyboardIconEntry
    {
        public KeyboardKeyCode keycode;
        /// <summary>
        /// A negative index marks the slot as empty.
        /// </summary>
        public int icon = -1;
        public int iconPos = -1;
        public int iconNeg = -1;

        public KeyboardIconEntry() { }

        public string GetIconForAxis(AxisRange range)
        {
            string pattern;
            switch (range)
            {
                case AxisRange.Positive:

                    pattern = GetPattern(iconPos);
                    // Example: with iconPos = -1 and icon = 7 the result is "<sprite=7>", while
                    // iconPos = 2 gives "<sprite=2>" whatever icon holds.
                    return pattern != null ? pattern : GetPattern(icon);

                case AxisRange.Negative:

                    pattern = GetPattern(iconNeg);
                    return pattern != null ? pattern : GetPattern(icon);

                case AxisRange.Full:
                default:

                    return GetPattern(icon);
            }
        }

        private string GetPattern(int index)
        {
            if (index < 0)
            {
                return null;
            }
            
            return "<sprite=" + index + ">";
        }
    }
}
