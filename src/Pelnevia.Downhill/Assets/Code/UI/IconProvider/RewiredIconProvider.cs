/*
 * Resolves a Rewired action for a player into a TextMeshPro rich-text icon, plus the sprite asset
 * that text must be rendered with. Static methods reach one ScriptableObject that is loaded lazily
 * from Resources. ResolveIcon picks a controller, finds the first element map bound to the action
 * and dispatches either to the joystick database, keyed by hardware GUID, or to the keyboard
 * database. Failures come back as the placeholder "[?]", as null for an unknown joystick, or as an
 * empty string for an unmapped mouse action.
 */
namespace Pelnevia.Downhill.UI.IconProvider
{
    using System.Collections.Generic;
    using UnityEngine;
    using Rewired;
    using TMPro;

    [CreateAssetMenu(fileName = "RewiredIconProvider", menuName = "Pelnevia Industries/Rewired TMP Icon DB", order = 12)]
    public class RewiredIconProvider : ScriptableObject
    {
        /// <summary>
        /// Cached once the Resources load has returned an asset.
        /// </summary>
        private static RewiredIconProvider s_instance;

        /// <summary>
        /// Every failure constant renders the same placeholder; the separate names only tell the
        /// failing cases apart in code.
        /// </summary>
        private const string PLAYER_NOT_FOUND = "[?]";
        private const string UNKNOWN_ACTION = "[?]";
        private const string UNSUPPORTED_CONTROLLER_TYPE = "[?]";
        private const string UNMAPPED_ACTION = "[?]";
        private const string ICON_NOT_FOUND = "[?]";
        private const string DB_ERROR = "[?]";

        [SerializeField]
        private List<ControllerEntry> m_controllerDB;

        [SerializeField]
        private KeyboardEntry m_keyboardDB;

        /// <summary>
        /// Set through SetActiveController; while non-null it overrides the player's last active
        /// controller in every lookup.
        /// </summary>
        private Controller m_activeController;
        private int m_lastQueriedController;

        private static RewiredIconProvider Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = Resources.Load<RewiredIconProvider>(RewiredIconPaths.RewiredIconProviderPath);
                }

                return s_instance;
            }
        }

        /// <summary>
        /// The asset stays null unless a joystick entry matched the hardware GUID or a keyboard
        /// database exists. The keyboard asset is handed back even when the text is the plain-text
        /// key-name fallback.
        /// </summary>
        public static void ResolveIcon(int actionID, int playerID, out string icon, out TMP_SpriteAsset icon_spriteAsset)
        {
            icon = Instance.GetIconPattern(actionID, playerID, out icon_spriteAsset);
        }

        /// <summary>
        /// Passing null restores the automatic choice based on the player's last active controller.
        /// </summary>
        public static void SetActiveController(Rewired.Controller controller)
        {
            Instance.m_activeController = controller;
        }

        public static bool IsJoystickActive
        {
            get
            {
                if (!Application.isPlaying) // for debugging reasons.
                    return true;

                // Only player 0 is consulted here, whichever player a prompt belongs to.
                Player player = ReInput.players.GetPlayer(0);
                if (player == null)
                    return false;

                Controller lastActiveController = player.controllers.GetLastActiveController();
                if (lastActiveController == null)
                {
                    // don't have a last-active controller; check if any joysticks are available
                    if (player.controllers.joystickCount > 0)
                    {
                        return true;
                    }

                    return false;
                }

                // A keyboard or mouse as the last active controller reports false.
                return lastActiveController.type == ControllerType.Joystick;
            }
        }

        private string GetIconPattern(int actionID, int playerID, out TMP_SpriteAsset iconAsset)
        {
            iconAsset = null;

            Player player = ReInput.players.GetPlayer(playerID);
            if(player == null)
            {
                return PLAYER_NOT_FOUND;
            }

            // Controller choice runs in this order: the explicitly set one, then the player's last
            // active one, then the first joystick, then the keyboard.
            Controller controller = m_activeController == null ? player.controllers.GetLastActiveController() : m_activeController;
            if (controller == null)
            {
                if (player.controllers.joystickCount > 0)
                {
                    // need a controller: default to first joystick
                    controller = player.controllers.Joysticks[0];
                }
                else
                {
                    // default to keyboard
                    controller = player.controllers.Keyboard;
                }
            }

            // Negative action IDs, such as the -1 default of an unconfigured prompt, go straight
            // to the unknown-action placeholder.
            if (actionID >= 0)
            {
                var action = ReInput.mapping.GetAction(actionID);
                if (action != null)
                {
                    // Only the first map bound to the action is used, so an action bound to
                    // several elements shows a single icon.
                    var map = player.controllers.maps.GetFirstElementMapWithAction(controller, action.id, false);
                    if (map == null)
                    {
                        // An unmapped action on a mouse yields an empty string rather than the
                        // placeholder; LocalizedActionPrompt treats an empty result as a cue to
                        // use its fallback icon.
                        if(controller.type == ControllerType.Mouse)
                        {
                            return string.Empty;
                        }
                        
                        return UNMAPPED_ACTION;
                    }
                    
                    if (controller.type == ControllerType.Joystick)
                    {
                        // The hardware GUID selects the database entry and the element identifier
                        // selects the icon within it. The axis range lets one axis show a
                        // different icon for each direction.
                        return GetJoystickIcon((controller as Joystick).hardwareTypeGuid, map.elementIdentifierId, map.axisRange, out iconAsset);
                    }
                    else if(controller.type == ControllerType.Keyboard)
                    {
                        return GetKeyboardIcon(map.keyboardKeyCode, map.axisRange, out iconAsset);
                    }
                    
                    return UNSUPPORTED_CONTROLLER_TYPE;
                }
            }

            return UNKNOWN_ACTION;
        }

        /// <summary>
        /// Entries that are null or have no joystick map are skipped. The first GUID match wins
        /// even if it has no icon for the element, in which case that entry's result comes back. If
        /// no GUID matches, the result is null.
        /// </summary>
        private string GetJoystickIcon(System.Guid guid, int elementIndex, AxisRange range, out TMP_SpriteAsset iconAsset)
        {
            iconAsset = null;
            if(m_controllerDB == null)
            {
                return ICON_NOT_FOUND;
            }

            for (int i = 0; i < m_controllerDB.Count; i++)
            {
                if (m_controllerDB[i] == null)
                {
                    continue;
                }

                if (m_controllerDB[i].joystick == null)
                {
                    continue;
                }

                if (m_controllerDB[i].joystick.Guid != guid)
                {
                    continue;
                }

                iconAsset = m_controllerDB[i].spriteAsset;

                return m_controllerDB[i].GetIconText(elementIndex, range);
            }

            return null;
        }

        /// <summary>
        /// When the database has no icon for the key, the localized key name is used instead, still
        /// paired with the keyboard sprite asset.
        /// </summary>
        private string GetKeyboardIcon(KeyboardKeyCode keycode, AxisRange range, out TMP_SpriteAsset iconAsset)
        {
            iconAsset = null;
            if (m_keyboardDB == null)
            {
                return DB_ERROR;
            }

            iconAsset = m_keyboardDB.spriteAsset;

            var pattern = m_keyboardDB.GetIconForKey(keycode, range);
            if (pattern != null)
            {
                return pattern;
            }

            return GetKeyboardFallback(keycode);
        }
        
        /// <summary>
        /// The loca key is built from the upper-cased enum name; for example, KeyboardKeyCode.Space
        /// gives "KEY_SPACE". The result is wrapped in colored brackets.
        /// </summary>
        private string GetKeyboardFallback(KeyboardKeyCode keycode)
        {
            var locaString = Localizer.Translate("KEY_" + keycode.ToString().ToUpper());

            if (locaString.StartsWith("#"))
            {
                // loca key not resolved. Keys with symbol get named like their symbol and do not have a loca entry.

                return "<color=#e9ac50>[" + keycode.ToString() + "]</color>";
            }

            return "<color=#e9ac50>[" + locaString + "]</color>";
        }
    }
}
