/*
 * Builds Resources-relative asset path strings from per-category prefixes, such as the config path
 * that GameConfig hands to Resources.Load. Most entries are read-only properties joining a
 * constant prefix with a fixed asset name. A few take input and derive the path from a type name,
 * a game name, or a hair and helmet pairing.
 */
using System;
using UnityEngine;

namespace Pelnevia.Downhill.ResourceCollection.UI {

public class Screens {
    private const String m_prefix = "GUI/Screens/";

    /// <summary>
    /// Uses the class's simple type name, so a screen type named X resolves to "GUI/Screens/X";
    /// renaming the class changes the path, and the asset must be renamed to match.
    /// </summary>
    public static String GenericScreen<T>() where T : BaseScreen
    {
        return m_prefix + typeof( T ).Name;
    }
}

} // Pelnevia.Downhill.ResourceCollection.UI namespace

/// <summary>
/// Declared outside the namespace, unlike Screens and Overlays, so it is referenced without a
/// namespace qualifier.
/// </summary>
public class SubscreenPaths {
    private const String m_prefix = "GUI/Subscreens/";

    public static String ControlsSelectionPath { get { return m_prefix + "ControlsSelection"; } }
}

namespace Pelnevia.Downhill.ResourceCollection.UI {
    public class Overlays {
        private const String m_prefix = "GUI/Overlays/";

        public static String UpdateNotifier { get { return m_prefix + "UpdateNotifier"; } }
        public static String FeedbackUI     { get { return m_prefix + "FeedbackUI"; } }
        /// <summary>
        /// Property name and asset name differ here, so it is the string, not the property name,
        /// that must match the asset.
        /// </summary>
        public static String OneMinuteDemo  { get { return m_prefix + "KS_1-Min-Demo"; } }
        public static String StomtUI        { get { return m_prefix + "Stomt_FeedbackUI"; } }
        public static String LoadingScreenOverlay { get { return m_prefix + "LoadingScreenOverlay"; } }

        /// <summary>
        /// Lists the same five overlays as the properties above, in the same order; nothing in this
        /// class maps a member to its path.
        /// </summary>
        public enum Types {
            UpdateNotifier,
            FeedbackUI,
            OneMinuteDemo,
            StomtUI,
            LoadingScreenOverlay,
        }
    }
}

public static class GuiPaths {

    private const String m_uiPath = "GUI/";

    public static String UiPath            { get { return m_uiPath + "UI"; } }

}

public static class SpritePaths {

    private const String m_spritesPath = "GUI/Sprites/";

    /// <summary>
    /// Ends with a slash, so it names a folder prefix to which a file name can be appended, not a
    /// single asset.
    /// </summary>
    public static String LeaderboardIconsPath { get { return m_spritesPath + "LeaderboardIcons/"; } }

}

public class RewiredIconPaths {
    private const String m_uiPath = "GUI/";

    public static String RewiredIconProviderPath { get { return m_uiPath + "RewiredIconProvider"; } }
}

public static class StateMachinePaths
{
    private const String m_prefix = "StateMachine/";
    public static String GameStatesPath { get { return m_prefix + "GameStates"; } }
}

public static class RoutePaths
{
    public static String RouteRoot { get { return "Routes"; } }
    /// <summary>
    /// A gameName of "X" gives "Routes/X"; a null name concatenates as empty and gives "Routes/".
    /// </summary>
    public static String RoutePath(String gameName) { return (RouteRoot + "/" + gameName); }
}

public static class MenuScenePaths
{
    public static String MenuScenePath { get { return "MenuScene"; } }
}


public static class InputPaths
{
    private const String m_prefix = "Input/";
	public static String RewiredInputManagerPath{ get{ return m_prefix + "RewiredInputManager"; } }
	public static String InputTouchPath{ get{ return m_prefix + "InputTouch"; } }
	public static String InputPeripheralPath{ get{ return m_prefix + "InputPeripheral"; } }
	public static String InputDebugPath{ get{ return m_prefix + "InputDebug"; } }
	public static String InputAdaptivePath{ get{ return m_prefix + "InputAdaptive"; } }
}

public static class CameraPaths
{
    private const String m_prefix = "Cameras/";
	public static String MenuCameraPath{ get{ return m_prefix + "MenuCamera"; } }
	public static String PlayCameraPath{ get{ return m_prefix + "PlayCamera"; } }
}

public static class PrefabPaths
{
    private const String m_prefix = "Prefabs/";
	public static String BikePrefabPath{ get{ return m_prefix + "Bike"; } }
    public static String RagDollPrefabPath{ get{ return m_prefix + "RagDoll"; } }

    public static class AttachmentPaths {
        /// <summary>
        /// This constant hides PrefabPaths' own prefix, so attachment paths start with
        /// "Prefabs/Attachments/".
        /// </summary>
        private const String m_prefix = "Prefabs/Attachments/";

        /// <summary>
        /// Picks one of eight hair prefabs: the helmet chooses the half or full variant set and the
        /// hair type picks the file, so Short with Fullface gives
        /// "Prefabs/Attachments/rider_hair_full_short". HairType.None returns null without logging,
        /// while unknown enum values log an error and also return null, so callers must handle a
        /// null path.
        /// </summary>
        public static String HairAttachmentPath(Pelnevia.Downhill.Rider.HairType hairType, Pelnevia.Downhill.Rider.HelmetType helmetType) {
            switch( helmetType ) {
                case Pelnevia.Downhill.Rider.HelmetType.Half:
                    switch( hairType ) {
                        case Pelnevia.Downhill.Rider.HairType.Ponytail: return m_prefix + "rider_hair_half_ponytail";
                        case Pelnevia.Downhill.Rider.HairType.PigtailSide: return m_prefix + "rider_hair_half_pigtail_side";
                        case Pelnevia.Downhill.Rider.HairType.DoublePigtail: return m_prefix + "rider_hair_half_double_pigtail";
                        case Pelnevia.Downhill.Rider.HairType.Short: return m_prefix + "rider_hair_half_short";
                        case Pelnevia.Downhill.Rider.HairType.None: return null;
                        default:
                            UnityEngine.Debug.LogError( "Undefined HairType!" );
                            return null;
                    }
                // Bowl and Fullface fall through to share the full-helmet hair variants.
                case Pelnevia.Downhill.Rider.HelmetType.Bowl:
                case Pelnevia.Downhill.Rider.HelmetType.Fullface:
                    switch( hairType ) {
                        case Pelnevia.Downhill.Rider.HairType.Ponytail: return m_prefix + "rider_hair_full_ponytail";
                        case Pelnevia.Downhill.Rider.HairType.PigtailSide: return m_prefix + "rider_hair_full_pigtail_side";
                        case Pelnevia.Downhill.Rider.HairType.DoublePigtail: return m_prefix + "rider_hair_full_double_pigtail";
                        case Pelnevia.Downhill.Rider.HairType.Short: return m_prefix + "rider_hair_full_short";
                        case Pelnevia.Downhill.Rider.HairType.None: return null;
                        default:
                            UnityEngine.Debug.LogError( "Undefined HairType!" );
                            return null;
                    }
                default:
                    UnityEngine.Debug.LogError( "Undefined HelmetType!" );
                    return null;
            }
        }
    }
}

public static class FxPaths
{
    private const String m_prefix = "FX/";
    public static String GroundParticlesPath{ get{ return m_prefix + "GroundParticles"; } }
}

public static class ConfigPaths {
    /// <summary>
    /// These paths have no shared prefix and are spelled out in full; GameConfigPath is the one
    /// GameConfig.Instance loads.
    /// </summary>
    public static String AudioMixerGroupsPath { get { return "Audio/AudioMixerGroups"; } }
    public static String GameConfigPath { get { return "Config/GameConfig"; } }
    public static String GraphicsConfigPath { get { return "Config/GraphicsConfig"; } }
}
