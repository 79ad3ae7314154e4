/*
 * Asset, created from the asset menu, that gathers the game's build-wide settings: menu and route
 * limits, demo options, UI toggles, analytics and social choices, content databases, enabled modes
 * and filters, culling settings and build naming. It holds data only, apart from one read-only
 * property that builds a display name.
 */
using Pelnevia.Downhill.Scoring;
using UnityEngine;

namespace Pelnevia.Downhill.Config {
    [CreateAssetMenu( fileName = "newGameConfiguration", menuName = "Pelnevia Industries/Config/Game Configuration", order = 72 )]
    public class GameConfigSettings : ScriptableObject {
        public Sprite splashScreen;

        [Header( "Full Menu / Single Route" )]
        public bool    singleMountainMode = false;
        public Mountain  singleMountain = null;
        public int     singleTrackRoute = 0;
        public Mountain[] includedMountains = null;

        [Header( "Demo / Showcase Options " )]
        public bool                idleTimeout = false;
        public IdleTimeoutMonitor.IdleResetMode idleTimeoutResetMode;
        [Tooltip( "Demo Mode - Limit Run to specified Time" )]
        public bool                oneMinuteDemo = false;
        public bool                highscoreScreenShowcaseMode = false;

        [Header( "UI Options" )]
        [Tooltip( "Logo overlay during gameplay" )]
        public bool gameLogoOverlay = false;
        [Tooltip( "Text overlay during gameplay: e.g. \"Gamescom Demo Version\"" )]
        public bool permanentDescriptionOverlay = false;
        public bool resetControlsAfterEachRun  = false;
        public bool cheatsEnabled              = false;
        /// <summary>
        /// Like the other toggles in this group, cheats and full unlock default to false.
        /// </summary>
        public bool unlockEverything           = false;
        [Tooltip( "Show FPS, Arrow, Hide UI etc" )]
        public bool uiConfigShortkeysEnabled = false;

        [Header( "Analytics" )]
        public bool unityAnalyticsEnabled;
        public bool googleAnalyticsEnabled;
        public bool gameAnalyticsEnabled;

        [Header( "Social" )]
        public SocialApiProvider     socialAPI = SocialApiProvider.Disabled;
        public bool          socialAPIProductionEnv;


        [Header( "Content Configuration" )]
        public Progression.ProgressionDB     progressionDB;
        /// <summary>
        /// The AchievementDB asset for this configuration, holding the achievement list and its
        /// profile sync.
        /// </summary>
        public Achievements.AchievementDB    achievementDB;
        public Vehicle.Configuration.VehicleConfigurationDatabase vehicleDB;
        public Rider.RiderSkinConfigurationDatabase     riderDB;
        
        /// <summary>
        /// Game modes, plus the user and time filters, marked as enabled for this configuration.
        /// </summary>
        public GameMode[] enabledGameModes;
        public UserFilter[] enabledUserFilter;
        public TimeFilter[] enabledTimeFilter;

        [Header( "Graphics Settings" )]
        public Pelnevia.Framework.Culling.CullingGroupSettings cullingSettings;

        [Header( "Debug / Capture Settings" )]
        public bool cinematicCaptureCameras = false;

        [Header( "Build Options" )]
        public string productName = "Lonely Mountains: Downhill";
        /// <summary>
        /// buildName defaults to UnnamedBuild, and niceBuildName is the display form used by
        /// NiceBuildNameWithVersion.
        /// </summary>
        public string buildName = "UnnamedBuild";
        public string niceBuildName = "Unnamend Build";
        public bool useObfuscation = true;
        [Tooltip( "Enable FeedbackUI feature" )]
        public bool feedbackUI = true;
        [Tooltip( "Query and Show information about possible updates." )]
        public bool updateNotification = true;
        public bool showSettingsMenu = true;
        public bool showQuitToMenuInMenu = true;
        public bool showQuitGameInMenu = true;
        public bool displayGoalsInPlayScreen = true;

        [Header( "Control Configuration Options" )]
        public bool showGamepadConfig = true;
        public bool showKeyboardMouseConfig = true;

        public bool socialAPICreateNewPlayerOnReset = true;
        public string socialGameID = "lmd_alpha";
        public bool allowBlood = true;

        /// <summary>
        /// Player count limit, 1 by default.
        /// </summary>
        public int maxPlayer = 1;

        public bool useGeometryInstancing = true;
        /// <summary>
        /// Hidden in the inspector but still serialized, so a value already stored in the asset
        /// applies rather than this default.
        /// </summary>
        [HideInInspector] public bool usePostProcessingStackV2 = true;

        /// <summary>
        /// Appends a fixed suffix to niceBuildName; e.g. "Demo" becomes "Demo v0.00".
        /// </summary>
        public string NiceBuildNameWithVersion { get { return niceBuildName + " v0.00"; } }

        public enum SocialApiProvider {
            Disabled,
            Sandbox,
            Production,
            Custom,
        }

    }
}
