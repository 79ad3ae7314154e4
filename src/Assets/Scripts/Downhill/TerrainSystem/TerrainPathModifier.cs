/*
 * Holds one path's spline and per-point parameters and uses them to bend terrain heights.
 * AttachPath must run first to fill the data and bind the spline to this transform.
 * RebuildInfluenceMap then builds the influence map for an area, skipping the work while the path
 * hash and enabled state stay the same. ModifyHeight reads that map without a null check, so it
 * needs a built map.
 */
using System.Collections.Generic;
using Pelnevia.Downhill.TerrainSystem.Data;
using Pelnevia.Framework.Graphics;
using UnityEngine;

[ExecuteInEditMode]
public class TerrainPathModifier : MonoBehaviour
{
	[SerializeField]
	PathData m_pathData;

	[SerializeField]
	bool m_lastEnabledState;

	int m_lastPathHash;

	List<PathInfluence> m_influences;

	public PathData Path
	{
		get { return m_pathData; }
	}

	public PathRenderer CachedRenderer { get; private set; }

	public PathInfluenceMap InfluenceMap { get; private set; }

	// ensure the gameobject is destroyed and not the component
	public void DestroySelf()
	{
		Object.Destroy(gameObject);
	}

	// initialise the component
	public void AttachPath(PathData serialised)
	{
		m_pathData = serialised;

		if (m_pathData.m_spline == null)
		{
			m_pathData.m_spline = new Spline(transform);
		}

		if (m_pathData.m_parameter == null)
		{
			m_pathData.m_parameter = new List<PathPointParameter>();
		}

		// A path with no points gets two defaults, one at the local origin and one 10 units
		// forward, each with the vector (0, 1, 5). Each point also gets a parameter entry so the
		// two lists stay the same length.
		if (m_pathData.m_spline.PointCount < 1)
		{
			Vector3 forwards = Vector3.forward * 10.0f;
			m_pathData.m_spline.SetPoint(0, Vector3.zero, forwards * 0.5f + Vector3.up, Space.Self);
			m_pathData.m_parameter.Add(new PathPointParameter());

			m_pathData.m_spline.SetPoint(1, forwards, forwards * 0.5f + Vector3.up, Space.Self);
			m_pathData.m_parameter.Add(new PathPointParameter());
		}

		m_pathData.m_spline.SetTransform(transform);

		// for ease of access
		CachedRenderer = gameObject.GetComponent<PathRenderer>(true);
	}

	public bool RebuildInfluenceMap(Rect area)
	{
		bool enabledChanged = m_lastEnabledState != enabled;
		// This also runs on the first call after the component is disabled, so the map is rebuilt
		// for the change; later calls while disabled return false.
		if (enabled || enabledChanged)
		{
			m_lastEnabledState = enabled;

			int pathHash = Path.ComputeHash();
			if (InfluenceMap == null || m_lastPathHash != pathHash || enabledChanged)
			{
				if (InfluenceMap == null)
				{
					InfluenceMap = new PathInfluenceMap();
				}

				InfluenceMap.Build(area, this);
				m_lastPathHash = pathHash;
				return true;
			}

			return false;
		}

		return false;
	}

	public void ModifyHeight(ref Vector3 position)
	{
		if (!enabled)
		{
			return;
		}

		if (m_influences == null)
		{
			m_influences = new List<PathInfluence>();
		}

		if (InfluenceMap.Sample(position, ref m_influences))
		{
			if (m_influences.Count == 0)
			{
				return;
			}

			float totalWeight = 0f;
			float weightedHeight = 0f;

			// Sums height times blend, and the blends. One path of height 10 with blend 0.4 over y
			// = 0 gives 4 + 0 × 0.6 = 4; two paths of heights 10 and 20 at blend 1 give 30 / 2 =
			// 15.
			for (int i = 0; i < m_influences.Count; i++)
			{
				weightedHeight += m_influences[i].height * m_influences[i].blend;
				totalWeight += m_influences[i].blend;
			}

			// if several paths overlap we take the weighted average of them,
			// otherwise blend towards the original height
			if (totalWeight > 1f)
			{
				weightedHeight /= totalWeight;
			}
			else
			{
				weightedHeight += position.y * (1f - totalWeight);
			}

			position.y = weightedHeight;
		}
	}
}
