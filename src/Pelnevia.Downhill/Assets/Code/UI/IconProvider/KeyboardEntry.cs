/*
 * Holds the sprite asset used for keyboard icons and the list of per-key entries. GetIconForKey
 * returns the sprite tag of the first non-null entry whose key code matches. It returns null both
 * when the list is null and when no key matches, so the caller can fall back to a text label.
 */
namespace Pelnevia.Downhill.UI.IconProvider
{
    using System.Collections.Generic;
    using Rewired;
    using TMPro;

    [System.Serializable]
    public class KeyboardEntry
    {
        public TMP_SpriteAsset spriteAsset;
        public List<KeyboardIconEntry> icons;

        public KeyboardEntry()
        {
            icons = new List<KeyboardIconEntry>();
        }

        public string GetIconForKey(KeyboardKeyCode keycode, AxisRange range)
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

                if (icons[i].keycode != keycode)
                {
                    continue;
                }

                // A matching entry with no usable index returns null here rather than letting the
                // search go on to later entries.
                return icons[i].GetIconForAxis(range);
            }

            return null;
        }
    }
}
