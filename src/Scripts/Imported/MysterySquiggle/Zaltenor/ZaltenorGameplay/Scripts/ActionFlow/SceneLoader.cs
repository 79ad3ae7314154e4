using System;
using System.Collections;
using System.Collections.Generic;
using Pelnevia.Downhill.TerrainSystem.Runtime;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class SceneLoader : MonoBehaviour
{
    private Scene                   m_scene;
    private SceneTerrainInstance    m_terrainInstance;
    private SceneAssetStreamer      m_assetStreamer;
    private List<ImpactTriggerBase> m_triggers;

    public void LoadRoute( string trackId, string sceneName, Sides timeOfDay, Action<TrackRoute> onRouteLoaded, Action onDone )
    {
        StartCoroutine( LoadSceneRoutine( trackId, sceneName, timeOfDay, onRouteLoaded, onDone ) );
    }

    public void UnloadScene( Action onComplete )
    {
        StartCoroutine( UnloadSceneRoutine( onComplete ) );
    }

    private IEnumerator UnloadSceneRoutine( Action onComplete )
    {
        yield return new WaitForEndOfFrame();

        AsyncOperation asyncOp = SceneManager.UnloadSceneAsync( m_scene );
        yield return asyncOp;

        m_triggers.Clear();
        onComplete();
    }

    public void SetBounds( Rect bounds )
    {
        m_terrainInstance.UpdateVisibility( bounds, true );
    }
}
