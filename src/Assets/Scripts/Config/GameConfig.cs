/*
 * Holds the game's global configuration as ScriptableObject assets. GameConfig is a selector
 * asset, loaded lazily from Resources, that points at one GameConfigSettings asset. The fields of
 * that asset switch menus, demo behaviour, analytics, social backends and content databases, and
 * code reads them through the static ActiveConfig. GraphicsConfig separately stores four quality
 * presets of rendering settings and returns one per requested tier.
 */
using Pelnevia.Downhill.Scoring;
using System;
using UnityEngine;

namespace Pelnevia.Downhill.Config {
    [CreateAssetMenu( fileName = "newGameConfiguration", menuName = "Pelnevia Industries/Config/Game Configuration Selector", order = 72 )]
    public class GameConfig : ScriptableObject {

        /// <summary>
        /// Assigned by Awake whenever a GameConfig asset is created or loaded, or by Instance on
        /// first access; the most recent assignment wins.
        /// </summary>
        static GameConfig s_instance = null;
        /// <summary>
        /// Assigned in the inspector and returned as is by ActiveConfig, so an empty reference
        /// yields null there.
        /// </summary>
        [SerializeField] GameConfigSettings m_config;

        public static GameConfig Instance { get {
                // Unity's overloaded equality also treats a destroyed asset as null, so access
                // after it is unloaded triggers a fresh load.
                if( s_instance == null ) {
                    s_instance = Resources.Load<GameConfig>( ConfigPaths.GameConfigPath );
                }
                return s_instance;
            } }
        /// <summary>
        /// Dereferences Instance without a check, so if no asset exists at
        /// ConfigPaths.GameConfigPath this throws a NullReferenceException.
        /// </summary>
        public static GameConfigSettings ActiveConfig { get { return Instance.m_config; } }

        /// <summary>
        /// ScriptableObject Awake runs when the asset is loaded, so the Resources.Load in Instance
        /// also passes through here and sets s_instance to that same object.
        /// </summary>
        void Awake() {
            s_instance = this;
        }

    }

    /// <summary>
    /// Shares its file name and menu order with the selector above; only the menu path tells the
    /// two apart.
    /// </summary>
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
        public Achievements.AchievementDB    achievementDB;
        public Vehicle.Configuration.VehicleConfigurationDatabase vehicleDB;
        public Rider.RiderSkinConfigurationDatabase     riderDB;
        
        public GameMode[] enabledGameModes;
        public UserFilter[] enabledUserFilter;
        public TimeFilter[] enabledTimeFilter;

        [Header( "Graphics Settings" )]
        public Pelnevia.Framework.Culling.CullingGroupSettings cullingSettings;

        [Header( "Debug / Capture Settings" )]
        public bool cinematicCaptureCameras = false;

        [Header( "Build Options" )]
        public string productName = "Lonely Mountains: Downhill";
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

        public int maxPlayer = 1;

        public bool useGeometryInstancing = true;
        /// <summary>
        /// Hidden from the inspector but still serialized, so its value changes only through code
        /// or the asset file.
        /// </summary>
        [HideInInspector] public bool usePostProcessingStackV2 = true;

        /// <summary>
        /// Appends a fixed " v0.00", so a niceBuildName of "Demo" yields "Demo v0.00".
        /// </summary>
        public string NiceBuildNameWithVersion { get { return niceBuildName + " v0.00"; } }

        /// <summary>
        /// Choices for socialAPI; a new settings asset starts at Disabled.
        /// </summary>
        public enum SocialApiProvider {
            Disabled,
            Sandbox,
            Production,
            Custom,
        }

    }

	[CreateAssetMenu( fileName="newGraphicsConfig", menuName="Pelnevia Industries/Config/Graphics Configuration", order=73 )]
	public class GraphicsConfig : ScriptableObject {

        /// <summary>
        /// Groups every per-feature setting for one quality level; GraphicsConfig serializes four
        /// of these.
        /// </summary>
        [Serializable]
        public struct QualityLevelCollection {
            public ShadowSettings shadows;
            public AntiAliasingSettings antialiasing;
            public DOFSettings dof;
            public AOSettings ao;
            public ParticleSettings particles;
            public VolumetricLightSettings volumetricLight;
            public WaterSettings water;
        }

        [Serializable]
        public struct AntiAliasingSettings {
            public UnityEngine.Rendering.PostProcessing.PostProcessLayer.Antialiasing mode;
        }


        [Serializable]
		public struct ShadowSettings {
			public ShadowQuality quality;
			public float distance;
			public int cascades;
			public ShadowResolution resolution;
		}

        [Serializable]
        public struct VolumetricLightSettings {
            public bool enabled;
            public int sampleCount;
            public VolumetricLightRenderer.VolumtericResolution resolution;
        }

        [Serializable]
        public struct WaterSettings {
            public bool blurred;
            public bool volumetricShadows;
            public int shadowSamples;
        }

        [Serializable]
        public struct ParticleSettings {
            public int rayCastBudget;
            public bool softParticles;
        }

        [Serializable]
        public struct AOSettings {
            public UnityEngine.Rendering.PostProcessing.AmbientOcclusionMode mode;
            public float intensity;
            public float radius;
            public UnityEngine.Rendering.PostProcessing.AmbientOcclusionQuality quality;
        }

        [Serializable]
        public struct DOFSettings {
            public float aperture;
            public float focalLength;
            public UnityEngine.Rendering.PostProcessing.KernelSize maxBlurSize;
        }

        /// <summary>
        /// Named after the tiers GetQualityLevel accepts, and each is edited in the inspector as
        /// its own block.
        /// </summary>
        [SerializeField] QualityLevelCollection Off;
        [SerializeField] QualityLevelCollection Low;
        [SerializeField] QualityLevelCollection Medium;
        [SerializeField] QualityLevelCollection High;

        /// <summary>
        /// Maps a tier to its stored preset, so SlotKind.Medium returns the Medium block, and any
        /// other value throws NotImplementedException. The preset is a struct, so the caller gets a
        /// copy, and changing it leaves the asset untouched.
        /// </summary>
        public QualityLevelCollection GetQualityLevel(SlotKind qualityTier) {
            switch( qualityTier ) {
            case SlotKind.Off:  return Off;
            case SlotKind.Low: return Low;
            case SlotKind.Medium:   return Medium;
            case SlotKind.High:    return High;
            default: throw new NotImplementedException( "Unknown quality tier!" );
            }
        }
    }
}
