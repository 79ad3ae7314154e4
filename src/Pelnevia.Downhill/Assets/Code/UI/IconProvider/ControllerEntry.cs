/*
 * Serializable record that pairs a TextMeshPro sprite asset and a Rewired hardware joystick map
 * with a list of icon entries. GetIconText returns the sprite tag of the first non-null entry
 * whose element identifier matches. A null list gives null, and no match gives the placeholder
 * "[?]".
 */
namespace Pelnevia.Downhill.UI.IconProvider
{
    using System.Collections.Generic;
    using TMPro;
    using Rewired;
    using Rewired.Data.Mapping;

    [System.Serializable]
    public class ControllerEntry
    {
        public TMP_SpriteAsset spriteAsset;
        public HardwareJoystickMap joystick;
        public List<IconEntry> icons;

        public ControllerEntry()
        {
            icons = new List<IconEntry>();
        }

        public string GetIconText(int elementIdentifierId, AxisRange range)
        {
            if (icons == null)
            {
                return null;
            }

            for (int i = 0; i < icons.Count; i++)
            {
                if (icons[i] == null)
                {
                    continue;
                }

                if (icons[i].elementIdentifierId != elementIdentifierId)
                {
                    continue;
                }

                // The first match wins even when it yields null, which happens when that entry has
                // no non-negative index for the range.
                return icons[i].GetIconForAxis(range);
            }

            return "[?]";
        }
    }
}
