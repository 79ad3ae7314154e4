/*
 * Shows cheat help and resets or reloads the game in response to event-bus messages, and toggles a
 * frame-rate overlay from a controller button. Listeners are added in OnEnable and removed in
 * OnDisable with the same handlers, so events reach this component only while it is enabled.
 * Showing the loading-screen overlay raises a flag and posts key help, and hiding it clears the
 * flag. A scene-reload request goes through the scheduler to a static routine that destroys the
 * input manager and then loads the first scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Pelnevia.Downhill.Config;

public class DebugCheatController : MonoBehaviour {
    bool m_cheatsEnabled;
    bool m_advanceKeyDown;
    float m_nextReloadAttempt = 0;

    /// <summary>
    /// Static and created on the first ScheduleRestart, so every later call, on any instance,
    /// passes this same delegate instead of a new one.
    /// </summary>
    static System.Action m_sceneReloadAction; 
    public static bool RestartRequested { get; private set; }

    void OnEnable() {
        EventBus.AddListener( CheatEventId.LoadingScreenOverlayShow, _onLoadingScreeOverlayShow );
        EventBus.AddListener( CheatEventId.LoadingScreenOverlayHide, _onLoadingScreeOverlayHide );
        EventBus.AddListener( GameEvent.RequestSceneReload, ScheduleRestart );
        EventBus.AddListener( GameEvent.CheatAdvance, _onCheatAdvanceTriggered );
        EventBus.AddListener( GameEvent.CheatAdvanceUp, _onCheatAdvanceUpTiggered );

        RestartRequested = false;
    }

    void OnDisable() {
        EventBus.RemoveListener( CheatEventId.LoadingScreenOverlayShow, _onLoadingScreeOverlayShow );
        EventBus.RemoveListener( CheatEventId.LoadingScreenOverlayHide, _onLoadingScreeOverlayHide );
        EventBus.RemoveListener( GameEvent.RequestSceneReload, ScheduleRestart );
        EventBus.RemoveListener( GameEvent.CheatAdvance, _onCheatAdvanceTriggered );
        EventBus.RemoveListener( GameEvent.CheatAdvanceUp, _onCheatAdvanceUpTiggered );
    }

    // The debug overlay action shows or hides the frame-rate overlay, where the build has one.
    void Update() {
        // Looked up every frame, so adding or removing a FrameRateOverlay at runtime takes effect
        // on the next Update; only player 0's button is read.
        FrameRateOverlay overlay = GetComponent<FrameRateOverlay>();
        if( overlay != null && Rewired.ReInput.players.GetPlayer( 0 ).GetButtonDown( RewiredConsts.Action.DEBUG_OVERLAY_TOGGLE ) )
            overlay.enabled = !overlay.enabled;
    }

    public void ScheduleRestart() {
        if( m_sceneReloadAction == null )
            m_sceneReloadAction = _sceneReloadCheatsInternal;
        // The reload does not run inside the event that asked for it; the scheduler runs it after
        // a delay of 1.
        Scheduler.DelayedCall( m_sceneReloadAction, 1 );
    }

    void _onLoadingScreeOverlayShow() {
        m_nextReloadAttempt = UnityEngine.Time.time + 1f;
        // Set before the config check, so the flag follows the overlay even when the build has
        // cheats off and no help text is posted.
        m_cheatsEnabled = true;

        if( GameConfig.ActiveConfig.cheatsEnabled == false ) {
            return;
        }

        // Debugging key help
        DebuggingOutput.AddOutput( "cheats_scene", "Cheats:\n" +
                                                      "\t[0-9]: Load section X of current track\n" +
                                                      "\t[Backspace]: Restart section\n" +
                                                      "\t[F5]: Reload game");
    }

    void _onLoadingScreeOverlayHide() {
        m_cheatsEnabled = false;
    }

    void _onCheatAdvanceTriggered() {
        m_advanceKeyDown = true;
    }

    void _onCheatAdvanceUpTiggered() {
        m_advanceKeyDown = false;
    }

    static void _sceneReloadCheatsInternal() {
        // The input manager is torn down before the load; scene index 0 is the first scene in the
        // build settings.
        InputManager.DestroySelf();
        SceneManager.LoadScene( 0 );
    }
}
