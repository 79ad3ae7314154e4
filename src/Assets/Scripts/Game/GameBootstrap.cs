/*
 * Sets up the persistent game object at startup. It initializes platform services and the app
 * version, attaches the game's managers, applies culling settings, adds debug and analytics
 * components according to the active config, and then publishes Ready. Launch state lives in
 * static fields. QueueLaunch records a scene and route, and Start either completes that pending
 * load or shows the splash screen. In single-mountain mode it first preselects a mountain and
 * route.
 */
using UnityEngine;
using Pelnevia.Framework.EventSystem;
using Pelnevia.Downhill.Config;

public class GameBootstrap : MonoBehaviour
{ 
    private static bool m_useLoadingData;
    private static string m_loadingSceneName;
    private static Sides m_loadingType;

    public static bool IsLaunchQueued
    {
        get { return m_useLoadingData; }
        private set { m_useLoadingData = value; }
    }

    public static string LaunchScene
    {
        get { return m_loadingSceneName; }
        private set { m_loadingSceneName = value; }
    }

    public static Sides LaunchRoute
    {
        get { return m_loadingType; }
        private set { m_loadingType = value; }
    }

    private void OnEnable()
    {
        // Clears any queued launch whenever this component is enabled. A QueueLaunch made after
        // this and before Start is still honored by HandleScenes.
        IsLaunchQueued = false;
    }

    private void Start ()
    {
		// Platform services are shared across all scenes.  Initialize
		// once here.
        Pelnevia.Platforms.Current.Initialize();

        var appVersion = gameObject.GetComponent<AppVersion>(true);
        appVersion.Initialize(GameConfig.ActiveConfig.socialGameID);

        ManagedBehaviour.Attach<ProgressionManager>(gameObject);
        ManagedBehaviour.Attach<AchievementManager>(gameObject);
        ManagedBehaviour.Attach<SceneFlow>(gameObject);
        ManagedBehaviour.Attach<OverlayManager>(gameObject);
		ManagedBehaviour.Attach<ScreenManager2>(gameObject);
		ManagedBehaviour.Attach<InputManager>(gameObject);
        ManagedBehaviour.Attach<TrackSelector>(gameObject);
        ManagedBehaviour.Attach<PlayerManager>(gameObject);
		ManagedBehaviour.Attach<Localizer>(gameObject);
        ManagedBehaviour.Attach<ScreenManager>(gameObject);
        ManagedBehaviour.Attach<RunController>(gameObject);
        ManagedBehaviour.Attach<SceneController>(gameObject);
        ManagedBehaviour.Attach<GraphicsSettingsApplier>(gameObject);
        ManagedBehaviour.Attach<AudioMixerManager>(gameObject);
        ManagedBehaviour.Attach<SocialManager>(gameObject);
        ManagedBehaviour.Attach<ScoreSubmitter>(gameObject);
        ManagedBehaviour.Attach<StatsTracker>(gameObject);

        GeoChunkManager.SetCullingSettings(GameConfig.ActiveConfig.cullingSettings);

        // The cheat controller and analytics tracker are always added; the frame rate overlay is
        // added only when cheats are enabled.
        gameObject.GetComponent<DebugCheatController>(true);
        if (GameConfig.ActiveConfig.cheatsEnabled)
            gameObject.GetComponent<FrameRateOverlay>(true);
        gameObject.GetComponent<AnalyticsTracker>(true);
        if (GameConfig.ActiveConfig.idleTimeout)
			gameObject.GetComponent<IdleTimeoutMonitor>(true);
        if (GameConfig.ActiveConfig.idleTimeout)
            gameObject.GetComponent<EventLog>(true);

        // Ready is published only after every manager above has been attached.
        EventBus.Publish(AppEvent.Ready);
        HandleScenes();
	}

    private void HandleScenes()
    {
        if (IsLaunchQueued)
        {
            SceneFlow.CompleteLoad();
        }
        else if (GameConfig.ActiveConfig.singleMountainMode)
        {
            TrackSelector.SelectMountain(GameConfig.ActiveConfig.singleMountain);
            TrackSelector.SelectRoute(GameConfig.ActiveConfig.singleTrackRoute);
        }

        // Both single-mountain mode and normal startup reach the splash screen; only a queued
        // launch skips it.
        if (!IsLaunchQueued)
            EventBus.Publish(EventType_ScreenState.SplashScreen);
    }

    public void QueueLaunch(string sceneName, Sides loadingType)
    {
        LaunchScene = sceneName;
        LaunchRoute = loadingType;
        // Scene and route are set first, so they are already in place when the flag becomes true.
        IsLaunchQueued = true;
    }
}
