/*
 * Streams pooled prefab instances in and out around the game camera from a grid of placement
 * records, so only nearby objects and their shadow casters exist. Initialize builds one pool per
 * prefab ID, fills the grid by x and z, stores a callback and subscribes to events. LoadBegin
 * starts a coroutine that alternates frames: one frame disables instances outside a slightly
 * enlarged zone, the next gathers records inside the normal zone and queues them, nearest first.
 * Each frame activates a limited number of queued records. A hard reset, set by load or reload
 * events, does both in one frame and activates the whole queue.
 */
#region Using Statements

using Pelnevia.Downhill.TrackElements.SceneManagement;
using Pelnevia.Downhill.TerrainSystem.Runtime;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;

#endregion

[ExecuteInEditMode]
public partial class SceneAssetStreamer : MonoBehaviour
{
    #region Constants

        private const int k_DefaultPoolSize = 64;

    #endregion

    #region Serialized Fields

        [SerializeField]
        private PrefabMetaDataCollection m_prefabMetaDataCollection = null;

        /// <summary>
        /// Radial distance around the camera. Should be at least max speed/s, increase for long shadows!
        /// </summary>
        [Tooltip("Radial distance around the camera. Should be at least max speed/s, increase for long shadows!")]
        [SerializeField]
        private float m_includeMarginAroundCamera = 15f;

        /// <summary>
        /// Vertical include distance above and below the camera.
        /// </summary>
        [Tooltip("Vertical include distance above and below the camera.")]
        [SerializeField]
        private float m_verticalIncludeMarginAroundCamera = 10f;

        [SerializeField]
        [Tooltip("Extended distance to disable objects (to avoid flickering).")]
        private float m_disableFactor = 1.1f;

        [SerializeField]
        [Tooltip("Maximum distance to display prefabs! Adjust for scenes with large vistas.")]
        private float m_maxAssetDistance = 150f;

        [SerializeField]
        [Tooltip("Maximum height of shadow casting objects to be included!")]
        private float m_maxShadowcasterHight = 8f;

        [SerializeField]
        [Tooltip("Maximum distance to include shadow casting objects.")]
        private float m_maxShadowcasterIncludeDistance = 50;

        [SerializeField]
        [Tooltip("Maximum prefabs to create/move per frame (for hard resets this is infinit).")]
        private int m_maxEnablePerFrame = 25; 
        
        [Tooltip("Maximum prefabs to check for removal per frame (for hard resets this is infinit).")]
        [SerializeField]
        private int m_maxCheckedForDisablePerFrame = 128;

        [Tooltip("Keep out-of-bounds prefabs visible instead of disabling them.")]
        [SerializeField]
        private bool m_keepInactiveVisible = false;

    #endregion

    #region Private Fields

        /// <summary>
        /// Run once, on the loop's first iteration or when the loop exits because there are no
        /// pools, and then cleared.
        /// </summary>
        private System.Action m_DoOnce;

        private bool m_HardReset;
        private int m_AllAssetCount;

        /// <summary>
        /// Candidates from the last grid query; the filter step queues only those that are neither
        /// active nor already queued.
        /// </summary>
        private List<PrefabMetaData> m_VisibleSet;
        /// <summary>
        /// Records waiting to be activated, sorted nearest to the player's seat first.
        /// </summary>
        private List<PrefabMetaData> m_ToBeVisibleSet;
        private Vector3 m_PlayerPosition;
        private Bounds m_Bounds;

        private Transform m_SunTransform;
        private Vector3 m_SunRayOffset;
        /// <summary>
        /// Picks which half of GatherPotentialVisible runs on a non-forced call; it flips after
        /// every call.
        /// </summary>
        private bool m_UseOffset = true;

        private Dictionary<int, BoidPool> m_PrefabPool;
        /// <summary>
        /// Kept between frames so SweepThroughTree continues from the pool where the previous sweep
        /// stopped.
        /// </summary>
        private Dictionary<int, BoidPool>.Enumerator m_CurrentPrefabPool;
        private SpatialGrid<PrefabMetaData> m_ZonedTree;
        private FrustumBounds m_CheckZone;
        private FrustumBounds m_CheckZoneScaledDown;
        private HeightRange m_RangeUnscaled;
        private HeightRange m_RangeDownScaled;

    #endregion

    #region Custom Methods

        public void Initialize(System.Action theCB)
        {
            m_prefabMetaDataCollection.EnableLevel();

            m_PrefabPool = new Dictionary<int, BoidPool>(16);
            m_VisibleSet = new List<PrefabMetaData>(256);
            m_ToBeVisibleSet = new List<PrefabMetaData>(256);

            // log2(128) rounds to a depth of 7.
            int depth = Mathf.RoundToInt(Mathf.Log(128f, 2));
            m_ZonedTree = new SpatialGrid<PrefabMetaData>(SceneTerrainInstance.SceneBounds(), depth, 16, false);

            m_CheckZone = null;
            m_CheckZoneScaledDown = null;

            int datCount = m_prefabMetaDataCollection.m_prefabMetaData.Count;

            Vector3 p;
            int id;

            var sundir = GameObject.FindWithTag("Sun");
            m_SunTransform = sundir.transform;
            m_SunRayOffset = GetOffset();

            for (int i = 0; i < datCount; i++)
            {
                p = m_prefabMetaDataCollection.m_prefabMetaData[i].position;
                id = m_prefabMetaDataCollection.m_prefabMetaData[i].prefabID;

                if (!(m_PrefabPool.ContainsKey(id)))
                {
                    int n = m_prefabMetaDataCollection.m_prefabsID.IndexOf(id);
                    // Records whose prefab ID has no prefab get an error and are never inserted,
                    // so they are never streamed.
                    if (n >= 0)
                    {
                        m_PrefabPool.Add(id, new BoidPool(m_prefabMetaDataCollection.m_prefabsGO[n], k_DefaultPoolSize, gameObject.scene, false, !m_keepInactiveVisible, true));
                    }
                    else
                    {
                        Log.Error("Missing prefab in PrefabMetaDataCollection!");
                    }
                }

                if (m_PrefabPool.ContainsKey(id))
                    m_ZonedTree.Insert(p.x, p.z, m_prefabMetaDataCollection.m_prefabMetaData[i]);
            }

            // Taken after every pool has been added; the pools are not added to again after this
            // point.
            m_CurrentPrefabPool = m_PrefabPool.GetEnumerator();

            m_DoOnce = theCB;
            EventBus.AddListener(GameEvent.LoadBegin, OnLoadBegin);
            EventBus.AddListener(VisualizationEvent.UnloadVisualizationPool, OnReloadVisualizationPool);
            EventBus.AddListener(GameEvent.ReloadLevelInstance, OnReloadVisualizationPool);
        }

        void OnDestroy()
        {
            EventBus.RemoveListener(GameEvent.LoadBegin, OnLoadBegin);
            EventBus.RemoveListener(VisualizationEvent.UnloadVisualizationPool, OnReloadVisualizationPool);
            EventBus.RemoveListener(GameEvent.ReloadLevelInstance, OnReloadVisualizationPool);

            // release 
            StopCoroutine(SceneAssetManagerLoop());
            if (m_PrefabPool != null)
            {
                // A fresh enumerator walks every pool from the start, because the stored one may
                // be partway through.
                m_CurrentPrefabPool = m_PrefabPool.GetEnumerator();
                while (m_CurrentPrefabPool.MoveNext())
                {
                    m_CurrentPrefabPool.Current.Value.Release();
                }
            }
        }

        private void OnLoadBegin()
        {
            m_HardReset = true;
            // Unsubscribed before starting, so a later LoadBegin cannot start a second loop.
            EventBus.RemoveListener(GameEvent.LoadBegin, OnLoadBegin);

            // m_HardReset is already set, so the first iteration builds the check zones before
            // GatherPotentialVisible reads m_CheckZone.
            StartCoroutine(SceneAssetManagerLoop());
        }

        void OnReloadVisualizationPool()
        {
            // coroutines will not see this so we ened to poll
            m_HardReset = true;
        }

        private void UpdateVisibilityZone()
        {
            m_RangeUnscaled = ScreenManager.GamePanel.GetHeightRange(m_verticalIncludeMarginAroundCamera);
            m_RangeDownScaled = m_RangeUnscaled;

            // Disabling uses a wider height range than enabling, so an object near the edge does
            // not switch on and off: a factor of 1.1 with a margin of 10 adds 1 unit at each end.
            float verticalMargin = (m_disableFactor - 1f) * m_verticalIncludeMarginAroundCamera;
            m_RangeDownScaled.SetMin(m_RangeDownScaled.Min() - verticalMargin);
            m_RangeDownScaled.SetMax(m_RangeDownScaled.Max() + verticalMargin);
        }

        private void SweepThroughTree()
        {
            int count = 0;
            // Each pool is visited at most once per sweep. This depends on the loop exiting early
            // when there are no pools.
            int total = m_PrefabPool.Count;

            while (count < m_maxCheckedForDisablePerFrame)
            {
                if (!m_CurrentPrefabPool.MoveNext())
                {
                    m_CurrentPrefabPool = m_PrefabPool.GetEnumerator();
                    m_CurrentPrefabPool.MoveNext();
                }

                // Adds the count each pool call returns, so the budget of
                // m_maxCheckedForDisablePerFrame can stop the sweep partway through the pools.
                count += m_PrefabPool[m_CurrentPrefabPool.Current.Key].DisableOutOfRangeInstance(CheckPred);

                total--;
                if (total <= 0)
                    break;
            }
        }

        private void GatherPotentialVisible(bool forceGather)
        {
            // The query half: grid records inside the camera's bounds, shifted toward the sun to
            // take in shadow casters.
            if ((m_UseOffset) || forceGather)
            {
                Bounds fr = ScreenManager.GamePanel.GetFrustumBounds(m_includeMarginAroundCamera, m_maxAssetDistance, m_SunRayOffset);
                m_Bounds = fr;

                m_VisibleSet.Clear();
                m_ZonedTree.Query(new Rect(fr.min.x, fr.min.z, fr.size.x, fr.size.z), ref m_VisibleSet);
            }

            // The filter half: a record is queued only if its height is in the unscaled range and
            // its planar position is in m_CheckZone. A forced call runs both halves back to back.
            if ((!m_UseOffset) || forceGather)
            {
                int cTrees = 0;
                int cInZone = 0;
                bool bSomethignNew = false;
                for (int i = 0; (i < m_VisibleSet.Count); i++)
                {
                    if (m_VisibleSet[i].active || m_VisibleSet[i].queued)
                        continue;

                    float h = m_VisibleSet[i].position.y;

                    if (IsInRange(h, false))
                    {
                        m_CheckZone.Set(PlanarVector.From(m_VisibleSet[i].position));
                        if (m_CheckZone.Contains())
                        {
                            // The queued flag stops the same record from being added again before
                            // it is activated.
                            m_VisibleSet[i].queued = true;
                            m_ToBeVisibleSet.Add(m_VisibleSet[i]);

                            bSomethignNew = true;
                            ++cInZone;
                        }
                    }

                    ++cTrees;
                }

                if (bSomethignNew)
                {
                    // The sort is skipped when nothing new was queued, so the existing order is
                    // kept.
                    m_PlayerPosition = PlayerManager.FirstPlayer.Controller.SeatTransform.position;
                    m_ToBeVisibleSet.Sort(SortByDistanceFromCamera);
                }
            }

            m_UseOffset = !m_UseOffset;
        }

        /// <summary>
        /// Closest to the player first.
        /// </summary>
        private int SortByDistanceFromCamera(PrefabMetaData a, PrefabMetaData b)
        {
            Vector3 da = a.position - m_PlayerPosition;
            float sqDaMagnitude = da.sqrMagnitude;
            return sqDaMagnitude.CompareTo((b.position - m_PlayerPosition).sqrMagnitude);
        }

        private void QueuedToActive()
        {
            // per default put limit on activations per frame
            int count = m_HardReset ? m_ToBeVisibleSet.Count : Mathf.Min(m_ToBeVisibleSet.Count, m_maxEnablePerFrame);

            int i = 0;
            for (; count > i; ++i)
            {
                ActivatePrefab(m_ToBeVisibleSet[i]);
            }
            m_ToBeVisibleSet.RemoveRange(0, i);
        }

        private void ActivatePrefab(PrefabMetaData pMD)
        {
            // The callback clears the record's active flag when the pool invokes it, which lets a
            // later gather queue the record again.
            GameObject go = m_PrefabPool[pMD.prefabID].GetObject(() => { pMD.active = false; });

            var t = go.transform;
            t.SetPositionAndRotation(pMD.position, pMD.rotation);
            t.localScale = pMD.scale;

            pMD.active = true;
            pMD.queued = false;
        }

        private bool IsInRange(float a, bool useDisableRange)
        {
            if (useDisableRange)
            {
                return m_RangeDownScaled.Contains(a);
            }

            return m_RangeUnscaled.Contains(a);
        }

        /// <summary>
        /// Returns true only when the instance is inside both the wider height range and the wider
        /// planar zone.
        /// </summary>
        private bool CheckPred(GameObject go)
        {
            var p = go.transform.position;
            if (IsInRange(p.y, true))
            {
                m_CheckZoneScaledDown.Set(PlanarVector.From(p));
                return m_CheckZoneScaledDown.Contains();
            }
            return false;
        }

        private Vector3 GetOffset()
        {
            // Example: H = 8 and D = 50 give 0.16. With the sun at 45°, fw.y ≈ 0.707, so the
            // offset is about 11.3 units toward the sun. Low or below-horizon suns clamp to 0.16,
            // which caps the offset at 50 units.
            float compensateHight = m_maxShadowcasterHight / m_maxShadowcasterIncludeDistance;
            Vector3 fw = -m_SunTransform.forward;
            float h = m_maxShadowcasterHight / Mathf.Max(compensateHight, fw.y);   // offset balloons for vertical shadow sources
            fw *= h;
            return fw;
        }

    #endregion

    #region Streaming Loop

        [System.Diagnostics.DebuggerHidden]
        private IEnumerator SceneAssetManagerLoop()
        {
            // With no pools, the callback still runs once and the loop ends.
            if (m_PrefabPool.Count < 1)
            {
                Log.Write(LogLevel.STREAMING, "Disabling SceneAssetManager loop as there are no objects to pool!");
                if (m_DoOnce != null)
                {
                    m_DoOnce();
                    m_DoOnce = null;
                }

                yield break;
            }

            bool useOffset = true;

            while (true)
            {
                // Recomputed every iteration, so the zones follow the sun as it turns.
                m_SunRayOffset = GetOffset();

                if (m_DoOnce != null)
                {
                    m_DoOnce();
                    m_DoOnce = null;
                }

                if (m_HardReset)
                {
                    // The hard-reset rebuild runs at the end of the current frame, after
                    // rendering.
                    yield return new WaitForEndOfFrame();

                    ScreenManager.GamePanel.FitFrustumPlanes(m_includeMarginAroundCamera, m_maxAssetDistance, m_SunRayOffset, ref m_CheckZone);
                    // For this frame the sweep tests against the same zone the forced gather uses.
                    m_CheckZoneScaledDown = m_CheckZone;
                    UpdateVisibilityZone();
                    SweepThroughTree();
                    GatherPotentialVisible(true);
                }

                if (useOffset)
                {
                    // Sweep frames scale every zone input by m_disableFactor, the outer edge of
                    // the hysteresis.
                    ScreenManager.GamePanel.FitFrustumPlanes(m_includeMarginAroundCamera * m_disableFactor, m_maxAssetDistance * m_disableFactor, m_SunRayOffset * m_disableFactor, ref m_CheckZoneScaledDown);
                    UpdateVisibilityZone();
                    SweepThroughTree();
                }
                else
                {
                    ScreenManager.GamePanel.FitFrustumPlanes(m_includeMarginAroundCamera, m_maxAssetDistance, m_SunRayOffset, ref m_CheckZone);
                    UpdateVisibilityZone();
                    GatherPotentialVisible(false);
                }

                useOffset = !useOffset;
                QueuedToActive();

                // Cleared after QueuedToActive, so the hard-reset frame activates the whole queue;
                // a reload event during a yield sets it again for the next iteration.
                m_HardReset = false;

                yield return null;
            }
        }

    #endregion
}
