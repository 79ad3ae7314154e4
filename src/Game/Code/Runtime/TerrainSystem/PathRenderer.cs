using System.Collections.Generic;
using Pelnevia.Downhill.TerrainSystem.Data;
using UnityEngine;

[ExecuteInEditMode]
public class PathRenderer : MonoBehaviour
{
	/// <summary>
	/// This list is shared by all renderers. Init adds to it and SplitUpdate drops null entries, at
	/// most one per call.
	/// </summary>
	public static List<MeshRenderer> ActiveRenderers;
	private const int        UpdateInterval = 3;                                  // frames between path hash checks
	private                  TerrainPathModifier modifier;                        // owning path modifier
	private                  MeshRenderer meshRenderer;                           // volume mesh
	private                  MeshFilter   meshFilter;                             // mesh source
	private                  Mesh         volumeMesh;                             // buffer for volume
	private                  Material     volumeMaterial;                         // with trail spline shader
	private                  int          lastHash;                               // path hash, saved for check
	private                  int          updateCounter;                          // control updating works
	private                  bool         initialized;                            // init done?

	/// <summary>
	/// Reading VolumeMesh runs Init if OnEnable has not run yet.
	/// </summary>
	public Mesh       VolumeMesh     { get { if (!initialized) { Init(); } return volumeMesh; } }
	protected         void OnEnable()                                         { Init(); }
	protected         void OnDisable()                                        { }

	/// <summary>
	/// forces a hash check of the path and rebuilds the volume mesh when it changed
	/// </summary>
	public            void FullUpdate()                                       { updateCounter = UpdateInterval + 1; lastHash = 0; SplitUpdate(); }
	private           void SplitUpdate()                                      {
		// After a check the counter ends the call at 0, so the path hash is only recomputed on
		// every fifth call. FullUpdate sets the counter past the interval and zeroes lastHash,
		// which forces a rebuild unless the hash itself is 0.
		if (updateCounter > UpdateInterval) {
			int newID = modifier.Path.ComputeHash();
			if (lastHash != newID) {
				VolumeUpdate();
				lastHash = newID;
			}

			// Set to -1 so that the increment below leaves the counter at 0.
			updateCounter = -1;
		}

		ActiveRenderers.Remove(null);
		updateCounter++;
	}
	/// <summary>
	/// set up components, material and volume mesh
	/// </summary>
	private           void Init()
	{
		// get components
		modifier         = GetComponent<TerrainPathModifier>();
		meshRenderer     = this.gameObject.GetComponent<MeshRenderer>(true);
		meshFilter       = this.gameObject.GetComponent<MeshFilter>(true);
		// Each renderer gets its own material instance, so shader vectors set in VolumeUpdate stay
		// per path.
		volumeMaterial   = new Material(Shader.Find("Hidden/TrailSplineShader"));
		meshRenderer.hideFlags = HideFlags.HideInInspector;
		meshFilter.hideFlags = HideFlags.HideInInspector;
		this.hideFlags          = HideFlags.HideInInspector;
		// new mesh
		volumeMesh  = new Mesh();
		volumeMesh.hideFlags = HideFlags.DontSaveInBuild;
		volumeMaterial.hideFlags    = HideFlags.DontSaveInBuild;
		meshRenderer.sharedMaterial   = volumeMaterial;
		meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		meshFilter.sharedMesh    = volumeMesh;
		if (ActiveRenderers == null) {
			ActiveRenderers = new List<MeshRenderer>();
		}

		ActiveRenderers.Add(meshRenderer);
		VolumeUpdate();
		// The mesh is built first and the renderer is then switched off. The volume stays
		// available as lookup data without being drawn.
		meshRenderer.enabled     = false;
		initialized = true;
	}
	/// <summary>
	/// generate volume mesh from the path spline segments
	/// </summary>
	private           void VolumeUpdate()                                     {
		// constants
		int              blendMargin        = 10;        // points per segment, first estimate
		const int        pointsPerSegment   = 2;         // resolution for adaptive point count
		float        angleStep;
		int              segmentsMin        = modifier.Path.m_spline.PointCount;
		// These counts are capacity hints only; the adaptive step count below decides the real
		// size. For example, 5 control points give 45 points, 180 vertices and 264 indices.
		int              pointsTotal        = segmentsMin + (segmentsMin - 1) * blendMargin;
		int              verticesTotal      = pointsTotal * 4;                   // four vertices on each trail line point
		int              trianglesTotal     = (pointsTotal - 1) * 6;     // six triangle indicies between each

		// init volume mesh
		List<Vector3>    verts              = new List<Vector3>(verticesTotal);
		List<Vector2>    uvs2               = new List<Vector2>(verticesTotal);
		List<Color32>    colors32           = new List<Color32>(verticesTotal);
		List<int>        triangles          = new List<int>(trianglesTotal);
		Vector3          pointpos, pointtangent, pointbinorm, pv1, pv2, pv3, pv4;
		PathPointParameter paramlerp = new PathPointParameter();
		Vector2          heightRange        = new Vector2();

		// walk spline pieces, add blendMargin times points
		int              vertexindex        = 0;
		for (int tp1 = 0; tp1 < segmentsMin - 1; tp1++) {
			int              tp2        = tp1 + 1;

			// check ratio against distance to next segment, if too distant, then add points
			blendMargin = Mathf.Max(modifier.Path.m_spline.CalcAdaptivePointCount(pointsPerSegment, tp1, tp2),
				Mathf.RoundToInt(Vector3.Distance(modifier.Path.m_spline.GetControlPoint(tp1).position, modifier.Path.m_spline.GetControlPoint(tp2).position) * 0.333f));

			// There is at least one step per roughly 3 world units between control points. Points
			// 30 units apart give 10 steps, so the step is 0.1.
			angleStep = 1.0f / blendMargin; // step along segment
			// On every segment but the last, a step of 0.1001 stops at 0.9009, so t = 1 is not
			// emitted twice when the next segment starts at 0. On the last segment, a step of
			// 0.0999 still reaches 0.999.
			angleStep += (tp1 >= segmentsMin - 2 ? -1.0f : 1.0f) * 0.0001f;


			for (float t = 0.0f; t <= 1.0f; t += angleStep) {
				// obtain volume linear vertex points
				pointpos           = modifier.Path.m_spline.GetPoint(tp1, tp2, t, Space.Self);
				pointtangent       = modifier.Path.m_spline.GetTangent(tp1, tp2, t, Space.Self);
				// The binormal is horizontal and perpendicular to the tangent. A vertical tangent
				// gives a zero binormal, which collapses the cross-section to one point.
				pointbinorm        = Vector3.Cross(pointtangent, Vector3.up); pointbinorm.Normalize();

				// lerp values for volume width, projected on point
				PathPointParameter.Interpolate(modifier.Path.m_parameter[tp1], modifier.Path.m_parameter[tp2], ref paramlerp, t);

				// volume edge points
				pv1                 = pointpos + paramlerp.GetLeftFadePoint(pointbinorm);
				// The cross-section order is left fade, left, right, right fade. The right side is
				// subtracted so it lies opposite the left. Triangle indices below rely on this
				// order.
				pv2                 = pointpos + paramlerp.GetLeftPoint(pointbinorm);
				pv3                 = pointpos - paramlerp.GetRightPoint(pointbinorm);
				pv4                 = pointpos - paramlerp.GetRightFadePoint(pointbinorm);

				verts.Add(pv1);
				verts.Add(pv2);
				verts.Add(pv3);
				verts.Add(pv4);

				// track height range of the volume
				heightRange.x = Mathf.Min(pv1.y, heightRange.x);
				heightRange.x = Mathf.Min(pv2.y, heightRange.x);
				heightRange.x = Mathf.Min(pv3.y, heightRange.x);
				heightRange.x = Mathf.Min(pv4.y, heightRange.x);
				heightRange.y = Mathf.Max(pv1.y, heightRange.y);
				heightRange.y = Mathf.Max(pv2.y, heightRange.y);
				heightRange.y = Mathf.Max(pv3.y, heightRange.y);
				heightRange.y = Mathf.Max(pv4.y, heightRange.y);
				
				// The fade vertices carry zero blend and the inner vertices carry the blend
				// values. PathInfluenceMap interpolates uv.x, so blend falls to 0 at the outer
				// edges.
				uvs2.Add(new Vector2(0.0f, 0.0f));
				uvs2.Add(new Vector2(paramlerp.blendTerrain, paramlerp.blendGround));
				uvs2.Add(new Vector2(paramlerp.blendTerrain, paramlerp.blendGround));
				uvs2.Add(new Vector2(0.0f, 0.0f));

				Color32 privateA = new Color32((byte)modifier.Path.m_parameter[tp1].groundID, (byte)modifier.Path.m_parameter[tp2].groundID, (byte)(t * 255.0f), (byte)0);
				colors32.Add(privateA);
				colors32.Add(privateA);
				colors32.Add(privateA);
				colors32.Add(privateA);

				// add volume triangles
				if (vertexindex > 0) {
					// Each new cross-section is joined to the previous four vertices with three
					// quads: left fade, centre and right fade, two triangles each. vertexindex
					// keeps counting across segments, so consecutive segments are joined too.
					triangles.Add(vertexindex - 3);  // top
					triangles.Add(vertexindex - 4);
					triangles.Add(vertexindex + 1);

					triangles.Add(vertexindex);     // top2
					triangles.Add(vertexindex + 1);
					triangles.Add(vertexindex - 4);

					triangles.Add(vertexindex - 2); // side
					triangles.Add(vertexindex - 3);
					triangles.Add(vertexindex + 2);

					triangles.Add(vertexindex + 1);
					triangles.Add(vertexindex + 2);
					triangles.Add(vertexindex - 3);

					triangles.Add(vertexindex - 1); // side2
					triangles.Add(vertexindex - 2);
					triangles.Add(vertexindex + 3);

					triangles.Add(vertexindex + 2);
					triangles.Add(vertexindex + 3);
					triangles.Add(vertexindex - 2);
				}

				vertexindex += 4;
			}
		}

		// finish new mesh

		volumeMesh.Clear();
		volumeMesh.SetVertices(verts);
		volumeMesh.SetUVs(0, uvs2);
		// Bounds are recalculated so they follow the new vertices.
		volumeMesh.SetTriangles(triangles, 0, true);
		volumeMesh.RecalculateNormals();
		volumeMaterial.SetVector("_HeightRange",            heightRange);
		volumeMaterial.SetVector("_TerrainRange",           new Vector4(0.0f, 0.0f,0.0005f, 0.0005f));
		meshFilter.sharedMesh      = volumeMesh;
	}
}
