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

    // Loads the route scene beside the running ones, readies its triggers, lighting and ground, hands over its route,
    // and reports done once the scene's props are streamed in.
    private IEnumerator LoadSceneRoutine( string trackId, string sceneName, Sides timeOfDay, Action<TrackRoute> onRouteLoaded, Action onDone )
    {
        yield return SceneManager.LoadSceneAsync( sceneName, LoadSceneMode.Additive );

        m_scene = SceneManager.GetSceneByName( sceneName );
        m_terrainInstance = FindObjectOfType<SceneTerrainInstance>();
        m_triggers = new List<ImpactTriggerBase>();
        m_assetStreamer = null;
        TrackRoute route = null;

        foreach ( GameObject root in m_scene.GetRootGameObjects() )
        {
            m_triggers.AddRange( root.GetComponentsInChildren<ImpactTriggerBase>( true ) );
            route = route ?? root.GetComponentInChildren<TrackRoute>( true );
            m_assetStreamer = m_assetStreamer ?? root.GetComponentInChildren<SceneAssetStreamer>( true );
        }

        foreach ( ImpactTriggerBase trigger in m_triggers )
        {
            trigger.Reset();
        }

        route.ApplyLighting( timeOfDay );
        AssignGround();
        onRouteLoaded( route );

        if ( m_assetStreamer != null )
        {
            bool streamed = false;
            m_assetStreamer.Initialize( () => streamed = true );
            EventBus.Publish( GameEvent.LoadBegin );
            yield return new WaitUntil( () => streamed );
        }

        onDone();
    }

    // Gives the riders' wheels (the IOwned parts of each player) the ground sampler of this route.
    private void AssignGround()
    {
        GroundSampler ground = new GroundSampler();
        foreach ( Transform player in PlayerManager.PlayerTransforms )
        {
            foreach ( IOwned owned in player.GetComponentsInChildren<IOwned>( true ) )
            {
                owned.GroundInfo = ground;
            }
        }
    }

    // The route scene was loaded and activated whole by LoadSceneRoutine; the active scene stays the running one,
    // so what is built while a route runs (a bike rebuilt on cleanup, its unparented ray collider) outlives the route's unload.
    public void ActivateScene()
    {
    }

    public void SetBounds( Rect bounds )
    {
        m_terrainInstance.UpdateVisibility( bounds, true );
    }
}
