/*
 * ScriptableObject asset holding per-mode settings, created through the editor's Create Asset
 * menu.
 */
using UnityEngine;

namespace Pelnevia.Downhill.Scoring
{
    [CreateAssetMenu(menuName = "Pelnevia Industries/Config/Game Mode", fileName = "newGameMode", order = 74)]
    public class GameMode : ScriptableObject
    {
        public int ID = 0;

        [LocaEnum("Mode LocaKey", "GENERIC_MODE")]
        public string locaKey;
        
        /// <summary>
        /// When false, section time tracking collapses to a single section.
        /// </summary>
        public bool hasSections = false;

        public bool resetTimeEachTry = false;
    }
}
