using Pelnevia.Downhill.TerrainSystem.Data;

namespace Pelnevia.Downhill.TerrainSystem.Runtime
{
	/// <summary>
	/// Sizes of the terrain grid: 128 x 128 chunks of 32 x 32 height samples one metre apart
	/// </summary>
	public class TerrainConstants
	{
		public float ChunkWorldSize = 32f;
	}

	/// <summary>
	/// Accessor to the height samples of a scene terrain
	/// </summary>
	public class TerrainHeightField
	{
		private SceneTerrainData m_data;
		private SceneTerrainInstance m_instance;

		public TerrainHeightField(SceneTerrainData data, SceneTerrainInstance instance)
		{
			m_data = data;
			m_instance = instance;
		}
	}

	/// <summary>
	/// Accessor to the ground types of a scene terrain
	/// </summary>
	public class TerrainGroundSampler
	{
		private SceneTerrainData m_data;
		private SceneTerrainInstance m_instance;

		public TerrainGroundSampler(SceneTerrainData data, SceneTerrainInstance instance)
		{
			m_data = data;
			m_instance = instance;
		}
	}
}
