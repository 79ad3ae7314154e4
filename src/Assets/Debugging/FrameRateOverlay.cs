/*
 * Debug panel that lets a tester switch the render frame cap and the physics timestep at runtime,
 * and shows the values currently in effect.
 */
using UnityEngine;

public class FrameRateOverlay : MonoBehaviour
{

    void OnGUI()
    {
        if( GUILayout.Button( "30 fps" ) ) {
            // vSyncCount is cleared first, because Unity ignores targetFrameRate while vSync is
            // on.
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = 30;
        }

        if( GUILayout.Button( "60 fps" ) ) {
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = 60;
        }

        if( GUILayout.Button( "unlimited" ) ) {
            QualitySettings.vSyncCount = 0;
            // A value of -1 removes the fixed cap and leaves the rate to the platform default.
            Application.targetFrameRate = -1;
        }
        GUILayout.Label( "Current FPS Limit: " + Application.targetFrameRate );
        

        if( GUILayout.Button( "20 fps fixedDeltaTime" ) ) {
            Time.fixedDeltaTime = 0.05f;
        }
        if( GUILayout.Button( "25 fps fixedDeltaTime" ) ) {
            Time.fixedDeltaTime = 0.04f;
        }
        if( GUILayout.Button( "30 fps fixedDeltaTime" ) ) {
            Time.fixedDeltaTime = (1.0f / 30.0f);
        }
        if( GUILayout.Button( "50 fps fixedDeltaTime" ) ) {
            Time.fixedDeltaTime = 0.02f;
        }
        // Shows the timestep as physics steps per second, so 0.02 displays as 50.
        GUILayout.Label( "Current fixed timestep: " + (1/Time.fixedDeltaTime));
        
    }
}
