using System;
using System.Collections;
using System.Collections.Generic;
using Pelnevia.Downhill.TerrainSystem.Data;
using Pelnevia.Downhill.TerrainSystem.Runtime;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class SceneLoader : MonoBehaviour
{
    private Scene                   m_scene;
    private SceneTerrainInstance    m_terrainInstance;
    private SceneAssetStreamer      m_assetStreamer;
    private List<ImpactTriggerBase> m_triggers;
    private SceneTerrainData        m_terrainData;
    private GroundSampler           m_ground;
    private Rect                    m_viewRect;
    private List<TerrainChunk>      m_chunksUnderRider = new List<TerrainChunk>();

    // The view the terrain is shown for: a margin around the play camera and its frustum this deep.
    private const float ViewMargin = 15f;
    private const float ViewDepth  = 100f;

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
        // Waits for the end of the frame, so the current frame finishes rendering before the
        // terrain is torn down.
        yield return new WaitForEndOfFrame();

        // Instances are disposed while m_terrainInstance still holds them, before the component is
        // destroyed.
        m_terrainInstance.DisposeInstances();
        Destroy( m_terrainInstance );
        Destroy( m_terrainData );
        AsyncOperation asyncOp = SceneManager.UnloadSceneAsync( m_scene );
        yield return asyncOp;

        // Cleared only after the unload has completed; onComplete runs last.
        m_triggers.Clear();
        onComplete();
    }

    // Loads the route scene beside the running ones, readies its triggers, lighting and ground, hands over its route,
    // and reports done once the scene's props are streamed in.
    private IEnumerator LoadSceneRoutine( string trackId, string sceneName, Sides timeOfDay, Action<TrackRoute> onRouteLoaded, Action onDone )
    {
        yield return SceneManager.LoadSceneAsync( sceneName, LoadSceneMode.Additive );

        // LoadSceneAsync yields only an AsyncOperation, so the Scene is fetched by name after
        // loading.
        m_scene = SceneManager.GetSceneByName( sceneName );
        // FindObjectOfType searches every loaded scene and returns the first match it finds.
        m_terrainInstance = FindObjectOfType<SceneTerrainInstance>();
        m_terrainData = FindObjectOfType<SceneTerrainData>();
        MeshRenderer terrain = null;
        m_triggers = new List<ImpactTriggerBase>();
        m_assetStreamer = null;
        TrackRoute route = null;

        // Triggers are gathered from every root. Route, streamer and terrain keep the first match
        // found.
        foreach ( GameObject root in m_scene.GetRootGameObjects() )
        {
            // true includes inactive objects, so triggers that are switched off are reset too.
            m_triggers.AddRange( root.GetComponentsInChildren<ImpactTriggerBase>( true ) );
            route = route ?? root.GetComponentInChildren<TrackRoute>( true );
            m_assetStreamer = m_assetStreamer ?? root.GetComponentInChildren<SceneAssetStreamer>( true );
            // The terrain renderer is the MeshRenderer on a root object named exactly "Terrain".
            terrain = terrain ?? ( root.name == "Terrain" ? root.GetComponent<MeshRenderer>() : null );
        }

        // Requires that root. Otherwise terrain is still null and this line throws.
        m_terrainInstance.Initialize( m_terrainData, terrain.transform, terrain.sharedMaterial );

        foreach ( ImpactTriggerBase trigger in m_triggers )
        {
            trigger.Reset();
        }

        // Lighting and ground are set before onRouteLoaded hands the route out.
        route.ApplyLighting( timeOfDay );
        AssignGround();
        onRouteLoaded( route );

        if ( m_assetStreamer != null )
        {
            bool streamed = false;
            // The streamer's callback sets the flag that the wait below polls, so onDone follows
            // streaming. Without a streamer, onDone runs at once.
            m_assetStreamer.Initialize( () => streamed = true );
            EventBus.Publish( GameEvent.LoadBegin );
            yield return new WaitUntil( () => streamed );
        }

        onDone();
    }

    // Gives the riders' wheels (the IOwned parts of each player) the ground sampler of this route: its ground types,
    // and the splat data of the chunk under the rider (LateUpdate).
    private void AssignGround()
    {
        // One sampler is shared by every player's IOwned parts and is kept in m_ground for
        // LateUpdate.
        GroundSampler ground = m_ground = new GroundSampler();
        ground.SetGrounds( m_terrainData.m_groundTypes );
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

    // Each frame: shows the terrain chunks in the play camera's view and hides those that left it, and samples the
    // ground at the first rider.
    private void LateUpdate()
    {
        if ( m_terrainInstance == null || ScreenManager.GamePanel == null )
        {
            return;
        }

        Bounds view = ScreenManager.GamePanel.GetFrustumBounds( ViewMargin, ViewDepth, Vector3.zero );
        // The previous frame's rect is hidden before the new one is shown, so chunks in both rects
        // end up visible. In the reverse order they would end hidden.
        m_terrainInstance.UpdateVisibility( m_viewRect, false );
        // Bounds x and z map to the rect's x and y, giving the view's footprint on the ground
        // plane.
        m_viewRect = new Rect( view.min.x, view.min.z, view.size.x, view.size.z );
        SetBounds( m_viewRect );

        Vector3 rider = PlayerManager.FirstPlayer.Controller.SeatTransform.position;
        m_chunksUnderRider.Clear();
        m_terrainInstance.GetChunkGrid().Query( rider.x, rider.z, ref m_chunksUnderRider );
        foreach ( TerrainChunk chunk in m_chunksUnderRider )
        {
            Vector3 local = rider - chunk.ChunkBounds.min;
            // Keeps only chunks whose ground footprint holds the rider. The max edge is excluded,
            // so a rider exactly on it falls in the next chunk.
            if ( local.x >= 0f && local.z >= 0f && local.x < chunk.ChunkBounds.size.x && local.z < chunk.ChunkBounds.size.z )
            {
                // If several chunks match, the last one checked wins.
                m_ground.BindMaterial( chunk.ChunkMaterial );
                // Rider position within the chunk, scaled to 0..1. E.g. chunk min x 100, size 50,
                // rider x 125 gives u 0.5.
                m_ground.SetUv( new Vector2( local.x / chunk.ChunkBounds.size.x, local.z / chunk.ChunkBounds.size.z ) );
            }
        }
    }

    public void SetBounds( Rect bounds )
    {
        m_terrainInstance.UpdateVisibility( bounds, true );
    }
}
