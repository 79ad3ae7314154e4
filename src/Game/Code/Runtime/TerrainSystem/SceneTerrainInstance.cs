/*
 * Builds and owns a scene's runtime terrain. Initialize drops null chunk entries, spawns a hidden
 * path-modifier object for each path, creates one chunk per chunk entry in a spatial grid, links
 * each chunk's data to its neighbours, and then attaches each enabled path to the chunks its
 * influence grid overlaps. Chunks sit on a 128 by 128 grid with index = x + y * 128, laid over a
 * fixed 4096-unit square centred on the origin. UpdateVisibility and DisposeInstances read the
 * shared chunk grid and path list, and both return early until Initialize has finished.
 */
using System;
using System.Collections.Generic;
using Pelnevia.Downhill.TerrainSystem.Data;
using UnityEngine;

namespace Pelnevia.Downhill.TerrainSystem.Runtime
{
	/// <summary>
	/// Scene terrain instance.
	/// Spawns chunk and path instances, links neighbouring chunks
	/// and maps world positions to the chunk grid
	/// </summary>
	public partial class SceneTerrainInstance : ScriptableObject
	{
		private SceneTerrainData        m_data;
		private Rect                    m_sceneBounds2D;
		private Transform               m_terrainParentGroup;
		private Material                m_material;
		private TerrainConstants        m_constants;

		private bool m_initialized;

		private List<TerrainChunk> m_chunkInstancesList = new List<TerrainChunk>(128);

		/// <summary>
		/// Reused query buffer shared by DisposeInstances and UpdateVisibility; each one clears it
		/// before querying.
		/// </summary>
		private List<TerrainChunk> m_chunkListQueryResult = new List<TerrainChunk>(128);

		private List<TerrainPathModifier> m_pathInstances = new List<TerrainPathModifier>(32);

		private SpatialGrid<TerrainChunk> m_chunkInstances;
		
		public TerrainHeightField GetChunkDataAccessor()
		{
			// Each call returns a new accessor built over the same data and this instance.
			return new TerrainHeightField(m_data, this);
		}

		public TerrainGroundSampler GetPathDataAccessor()
		{
			return new TerrainGroundSampler(m_data, this);
		}

		public List<TerrainPathModifier> GetPathInstances()
		{
			// Returns the live internal list, so changes made by a caller also change the paths
			// this instance disposes and assigns.
			return m_pathInstances;
		}

		public SpatialGrid<TerrainChunk> GetChunkGrid()
		{
			return m_chunkInstances;
		}

		public void Initialize(SceneTerrainData data, Transform terrainParentGroup, Material material)
		{
			m_constants = new TerrainConstants();
			m_data              = data;
			m_terrainParentGroup= terrainParentGroup;
			m_material          = material;
			// The count is taken before removal, so the difference tells one removed null entry
			// apart from several.
			int count = m_data.m_chunks.Count;
			m_data.m_chunks.RemoveAll(delegate(ChunkData chunk) { return chunk == null; });
			if (count == m_data.m_chunks.Count + 1)
			{
				Log.Write(LogLevel.Error,
					"### A Chunk in TerrainData was NULL and is removed! Check scene if something is broken / chunks missing! ###");
			}
			else if (count > m_data.m_chunks.Count)
			{
				Log.Write(LogLevel.Error,
					"### Multiple Chunks in TerrainData were NULL and are removed! Check scene if something is broken / chunks missing! ###");
			}

			// The steps must run in this order: chunk spawning needs the bounds, and path
			// assignment needs both the path instances and the chunk list.
			m_sceneBounds2D         = SceneBounds();
			SpawnPathInstances();                               //  spawn path instances
			SpawnChunkInstances();                              //  spawn chunk instances, fill spatial grid, link neighbours
			AssignPathsToChunks();                              //  attach path instances to the chunks they overlap
			m_initialized           = true;
		}

		public void DisposeInstances()
		{
			if (!m_initialized)
				return;

			// release all instances!
			m_chunkListQueryResult.Clear();
			// Querying with the full scene bounds returns every chunk inserted into the grid, so
			// each one is destroyed.
			m_chunkInstances.Query(m_sceneBounds2D, ref m_chunkListQueryResult);
			foreach (var result in m_chunkListQueryResult)
			{
				result.DestroyChunk();
			}

			foreach (var path in m_pathInstances)
			{
				if (path != null)
					path.DestroySelf();
			}

			m_pathInstances.Clear();

			m_chunkInstances.Clear();
			m_chunkInstancesList.Clear();
		}

		public void UpdateVisibility(Rect viewRect, bool enforce)
		{
			if (!m_initialized)
				return;

			// update chunks inside the view
			m_chunkListQueryResult.Clear();
			m_chunkInstances.Query(viewRect, ref m_chunkListQueryResult);
			foreach (var result in m_chunkListQueryResult)
			{
				// Only chunks whose grid entries overlap viewRect are touched; chunks outside the
				// view keep their current state.
				result.SetVisible(enforce);
			}
		}

		private void SpawnPathInstances()
		{
			foreach (var path in m_data.m_paths)
			{
				GameObject pathObject = new GameObject("pathInstance_" + path.name);
				pathObject.transform.parent = m_terrainParentGroup;
				// HideAndDontSave keeps these objects out of the hierarchy and out of saved
				// scenes, so DisposeInstances has to destroy them.
				pathObject.hideFlags = HideFlags.HideAndDontSave;
				TerrainPathModifier pathInstance = pathObject.AddComponent<TerrainPathModifier>();
				pathInstance.AttachPath(path);
				m_pathInstances.Add(pathInstance);
			}
		}

		private void AssignPathsToChunks()
		{
			foreach (var pathInstance in m_pathInstances)
			{
				// Every path's influence map is rebuilt, including disabled ones, before the
				// per-chunk test uses their grids.
				pathInstance.RebuildInfluenceMap(m_sceneBounds2D);
			}

			List<int> result = new List<int>();
			foreach (var chunkInstance in m_chunkInstancesList)
			{
				// Clearing first means a repeated call, such as from RefreshChunks, replaces the
				// assignments rather than adding duplicates.
				chunkInstance.ClearPathModifiers();

				foreach (var pathInstance in m_pathInstances)
				{
					if (!pathInstance.Path.enabled)
						continue;
					result.Clear();
					// The test is coarse: a path counts as overlapping when its triangle grid
					// returns any entry for the chunk's XZ rectangle, with world z used as the
					// rect's y.
					pathInstance.InfluenceMap.Grid.Query(new Rect(chunkInstance.ChunkBounds.min.x,
						chunkInstance.ChunkBounds.min.z,
						chunkInstance.ChunkBounds.size.x,
						chunkInstance.ChunkBounds.size.z)
						, ref result);
					if (result.Count > 0)
					{
						chunkInstance.AddPathModifier(pathInstance);
					}
				}
			}
		}
        
		public void RefreshChunks()
		{
			AssignPathsToChunks();

			foreach (var chunkInstance in m_chunkInstancesList)
			{
				chunkInstance.RefreshMesh(false);
			}
		}
		
		private void SpawnChunkInstances()
		{
			m_chunkInstances = new SpatialGrid<TerrainChunk>(m_sceneBounds2D, 6, 4, false);

			ChunkData data;
			TerrainChunk inf;
			Bounds   chunkBounds = new Bounds();
			Rect     chunkRect = new Rect();
			// A single mesh builder is shared by all chunks created in this pass.
			ChunkMeshBuilder storage   = new ChunkMeshBuilder(m_data.SmoothMeshNormals);

			for (int i = 0; i < m_data.m_chunks.Count; i++)
			{
				data = m_data.m_chunks[i];
				GetChunkBounds(data.index, ref chunkBounds);

				inf = new TerrainChunk(data, chunkBounds, m_terrainParentGroup, m_material, storage);
				chunkRect.xMin = chunkBounds.min.x;
				chunkRect.yMin = chunkBounds.min.z;
				chunkRect.xMax = chunkBounds.max.x;
				chunkRect.yMax = chunkBounds.max.z;
				m_chunkInstances.Insert(chunkRect, inf);
				m_chunkInstancesList.Add(inf);
			}

			for (int i = 0; i < m_data.m_chunks.Count; i++)
			{
				int chunkIndex = m_data.m_chunks[i].index;
				bool addRightCorrection = true;
				bool addBottomCorrection = true;
				bool addLeftCorrection = true;
				bool addTopCorrection = true;
				// With 128 chunks per row, index % 128 == 127 is the right edge, 0 is the left
				// edge, and 16256 (127 * 128) starts the top row.
				if (chunkIndex % 128 != 127) addRightCorrection = true;
				else addRightCorrection = false;
				if (chunkIndex % 128 != 0) addLeftCorrection = true;
				else addLeftCorrection = false;
				if (chunkIndex < 16256) addTopCorrection = true;
				else addTopCorrection = false;
				if (chunkIndex >= 128) addBottomCorrection = true;
				else addBottomCorrection = false;

				// List.Find returns null when no chunk has the neighbour index, so a neighbour
				// that is absent from the data stays null. Each Find scans the whole list.
				if (addRightCorrection) m_data.m_chunks[i].connectionX = m_data.m_chunks.Find(delegate(ChunkData data1) { return data1.index == chunkIndex + 1; });
				if (addLeftCorrection) m_data.m_chunks[i].connectionx = m_data.m_chunks.Find(delegate(ChunkData data1) { return data1.index == chunkIndex - 1; });
				if (addTopCorrection) m_data.m_chunks[i].connectionZ = m_data.m_chunks.Find(delegate(ChunkData data1) { return data1.index == chunkIndex + 128; });
				if (addBottomCorrection) m_data.m_chunks[i].connectionz = m_data.m_chunks.Find(delegate(ChunkData data1) { return data1.index == chunkIndex - 128; });
				// Example: index 129 (x 1, y 1) links to 130, 128, 257 and 1 for its sides, and to
				// 258, 256, 2 and 0 for its corners.
				if (addRightCorrection && addTopCorrection) m_data.m_chunks[i].connectionXZ = m_data.m_chunks.Find(delegate(ChunkData data1) { return data1.index == chunkIndex + 1 + 128; });
				if (addLeftCorrection && addTopCorrection) m_data.m_chunks[i].connectionxZ = m_data.m_chunks.Find(delegate(ChunkData data1) { return data1.index == chunkIndex - 1 + 128; });
				if (addRightCorrection && addBottomCorrection) m_data.m_chunks[i].connectionXz = m_data.m_chunks.Find(delegate(ChunkData data1) { return data1.index == chunkIndex + 1 - 128; });
				if (addLeftCorrection && addBottomCorrection) m_data.m_chunks[i].connectionxz = m_data.m_chunks.Find(delegate(ChunkData data1) { return data1.index == chunkIndex - 1 - 128; });
			}
		}
			
		/// <summary>
		/// return world space pos and size of chunk in terrain
		/// </summary>
		public void GetChunkBounds(int ci, ref Bounds b)
		{
			int x, y;
			ChunkCoordsFromIndex(ci, out x, out y);                          // local chunk terrain addressing
			// The bounds are flat (y = 0) and are offset from the scene's minimum corner; chunk x
			// maps to world x and chunk y maps to world z.
			b.SetMinMax(new Vector3(m_sceneBounds2D.min.x + (x * m_constants.ChunkWorldSize),       0, m_sceneBounds2D.min.y + (y * m_constants.ChunkWorldSize)),
			            new Vector3(m_sceneBounds2D.min.x + (x + 1) * m_constants.ChunkWorldSize, 0, m_sceneBounds2D.min.y + (y + 1) * m_constants.ChunkWorldSize));
		}

		/// <summary>
		/// chunk index from grid coords
		/// </summary>
		public int ChunkIndexFromCoords(int tx, int ty)
		{
			return tx + ty * 128;
		}

		/// <summary>
		/// grid coords from chunk index
		/// </summary>
		public void ChunkCoordsFromIndex(int ci, out int tx, out int ty)
		{
			tx = ci % 128;
			// Example: ci 300 gives tx 44 and ty (300 - 44) / 128 = 2. The division is already an
			// integer division before FloorToInt.
			ty = Mathf.FloorToInt((ci - tx) / 128);
		}

		/// <summary>
		/// get local grid coords from world pos
		/// </summary>
		/// <param name="xz">world space position</param>
		/// <param name="tx">grid coord x</param>
		/// <param name="ty">grid coord y</param>
		/// <returns></returns>
		public bool TryGetCoords(Vector3 xz, out int tx, out int ty)
		{
			Rect b = SceneBounds();
			// Shifting by half the size moves the origin to the corner. This assumes the scene is
			// centred on the origin, as SceneBounds defines it.
			xz.x += b.width * 0.5f;
			xz.z += b.height * 0.5f;    // origo at corner

			xz.x /= b.width;
			xz.z /= b.height;           // pos range to 0-1

			tx = ty = -1;
			if (xz.x >= 0 && xz.x <= 1 && xz.z >= 0 && xz.z <= 1)
			{
				// Example: world x 0 becomes 0.5 and gives tx 64; world x -2048 becomes 0 and
				// gives tx 0.
				tx = Mathf.FloorToInt(xz.x * 128);
				ty = Mathf.FloorToInt(xz.z * 128);
				return true;
			}

			return false;
		}

		/// <summary>
		/// get chunk index from world pos
		/// </summary>
		/// <param name="xz">world space position</param>
		/// <param name="chunkIndex"></param>
		/// <returns></returns>
		public bool TryGetChunkIndex(Vector3 xz, out int chunkIndex)
		{
			// Stays -1 when the position lies outside the scene square.
			chunkIndex = -1;
			int tx, ty;
			if (TryGetCoords(xz, out tx, out ty))
			{
				chunkIndex = ChunkIndexFromCoords(tx, ty);
				return true;
			}

			return false;
		}

		/// <summary>
		/// :: get world units bounds of terrain
		/// </summary>
		public static Rect SceneBounds()
		{
			// Fixed 4096-unit square, so the min corner is (-2048, -2048).
			float side = 4096f;
			return new Rect(side * -0.5f, side * -0.5f, side, side);
		}

	}

} // of namespace
