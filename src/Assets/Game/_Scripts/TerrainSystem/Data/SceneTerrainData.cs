/*
 * Scene-level terrain asset listing ground types, chunk assets and path assets, plus a
 * normal-smoothing factor.
 */
using System;
using System.Collections.Generic;
using Pelnevia.Downhill.Tracks.Grounds;
using UnityEngine;

namespace Pelnevia.Downhill.TerrainSystem.Data
{
    [Serializable]
    public class SceneTerrainData : ScriptableObject
    {
        public List<Ground> m_groundTypes;

        public List<ChunkData> m_chunks;

        public List<PathData> m_paths;

        public float SmoothMeshNormals = 0.33f;

        public void InitializeLists()
        {
            m_groundTypes = new List<Ground>();
            // Slot 0 holds null, so the first real ground type lands at index 1.
            m_groundTypes.Add(null);
            //Create new chunk list
            m_chunks = new List<ChunkData>();

            //Create new path list
            m_paths = new List<PathData>();
        }
    }
}
