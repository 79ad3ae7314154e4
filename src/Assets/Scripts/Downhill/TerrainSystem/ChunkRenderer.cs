/*
 * Owns the scene objects for one terrain chunk: a hidden GameObject whose filter, renderer and
 * collider share one Mesh, plus a per-chunk material with two splat textures. Nothing is built
 * until the chunk is first made visible. At that point SetVisible creates the mesh through the
 * shared ChunkMeshBuilder, then the GameObject, then the splat data. RefreshMesh rebuilds the mesh
 * with whatever path modifiers the list holds at that time.
 */
using UnityEngine;
using System.Collections.Generic;
using Pelnevia.Downhill.TerrainSystem.Data;
public class TerrainChunk : Object
{
	const int GridWidth = 32;

	ChunkData chunkData;

	GameObject chunkSlideObject;
	Mesh meshWorldCollider;
	MeshRenderer meshRenderer;
	MeshFilter meshFilter;
	MeshCollider meshCollider;

	Transform visualRoot;

	ChunkMeshBuilder meshGenerator;
	List<TerrainPathModifier> relevantPaths;
	Texture2D[] textures;

	/// <summary>
	/// isCreated means the render objects exist; isVisible only becomes true after an enable that
	/// got past the edit-mode check.
	/// </summary>
	bool isVisible, isCreated;

	/// <summary>
	/// Static pixel buffers shared by all chunks, one per splat texture, reused on every
	/// generation.
	/// </summary>
	static List<Color32[]> splatAlphaMaps;

	/// <summary>
	/// Copies the material so each chunk's splat textures stay on its own instance;
	/// PreCalcHeightBounds then narrows terrainBounds vertically.
	/// </summary>
	public TerrainChunk(ChunkData chunkData, Bounds terrainBounds, Transform visualRoot, Material chunkRenderMaterial, ChunkMeshBuilder meshGenerator)
	{
		this.chunkData = chunkData;
		chunkData.UpdateHash();
		ChunkMaterial = new Material(chunkRenderMaterial);
		ChunkMaterial.name = "chunkMat_" + ChunkIndex;
		ChunkBounds = terrainBounds;
		this.visualRoot = visualRoot;
		this.meshGenerator = meshGenerator;
		relevantPaths = new List<TerrainPathModifier>();

		// get the min and max heights, and create a new bounds that represents that height
		PreCalcHeightBounds();
	}

	public Material ChunkMaterial { get; private set; }

	public Bounds ChunkBounds { get; private set; }

	public int ChunkIndex { get { return chunkData.index; } }

	/// <summary>
	/// Sets the y range of the bounds to the lowest and highest of the 32 x 32 height samples and
	/// keeps x and z. Heights changed later by path modifiers are not reflected here.
	/// </summary>
	void PreCalcHeightBounds()
	{
		float minHeight = float.MaxValue;
		float maxHeight = float.MinValue;

		// get the min and max heights manually for more accurate bounds than
		// what the terrain provides us with
		for (int x = 0; x < GridWidth; x++)
		{
			for (int z = 0; z < GridWidth; z++)
			{
				minHeight = Mathf.Min(minHeight, chunkData.GetHeight(x, z));
				maxHeight = Mathf.Max(maxHeight, chunkData.GetHeight(x, z));
			}
		}

		var newBounds = ChunkBounds;
		newBounds.min = new Vector3(newBounds.min.x, minHeight, newBounds.min.z);
		newBounds.max = new Vector3(newBounds.max.x, maxHeight, newBounds.max.z);
		ChunkBounds = newBounds;
	}

	public void SetVisible(bool setVisibleTo)
	{
		if (setVisibleTo)
		{
			if (!isVisible)
			{
				EnableVisibility();
			}
		}
		else
		{
			if (isVisible)
			{
				DisableVisibility();
			}
		}
	}

	void EnableVisibility()
	{
		// In edit mode only chunks flagged editorEnabled are shown; the early return leaves
		// isVisible false, so a later call tries again.
		if (!Application.isPlaying && !chunkData.editorEnabled)
		{
			return;
		}

		if (!isCreated)
		{
			CreateRenderObjects();
		}

		chunkSlideObject.SetActive(true);
		isVisible = true;
	}

	void DisableVisibility()
	{
		if (isCreated)
		{
			chunkSlideObject.SetActive(false);
		}

		isVisible = false;
	}

	public void ClearPathModifiers()
	{
		if (relevantPaths != null)
		{
			relevantPaths.Clear();
		}
		else
		{
			relevantPaths = new List<TerrainPathModifier>();
		}
	}

	public void AddPathModifier(TerrainPathModifier path)
	{
		relevantPaths.Add(path);
	}

	/// <summary>
	/// Order matters: the GameObject hands the mesh to its filter and collider, and texture
	/// generation uses meshRenderer, so each step needs the one before it.
	/// </summary>
	void CreateRenderObjects()
	{
		CreateMesh();
		CreateGameObject();
		ApplyTextureToMaterial();
		isCreated = true;
	}

	void CreateMesh()
	{
		// Unity's == treats a destroyed mesh as null, so after DestroyChunk a fresh mesh is made.
		if (meshWorldCollider == null)
		{
			meshWorldCollider = new Mesh();
			meshWorldCollider.name = "chunkMesh_" + ChunkIndex;
		}

		meshGenerator.BuildMesh(chunkData, ChunkBounds, relevantPaths, ref meshWorldCollider);
	}

	// only creates the renderer and filter once
	void CreateGameObject()
	{
		// This check also passes after DestroyChunk, so the object is rebuilt in that case.
		if (chunkSlideObject != null)
		{
			return;
		}

		chunkSlideObject = new GameObject("chunk_" + chunkData.index);
		chunkSlideObject.hideFlags = HideFlags.DontSave | HideFlags.HideInHierarchy;

		meshFilter = chunkSlideObject.AddComponent<MeshFilter>();
		meshFilter.sharedMesh = meshWorldCollider;

		meshRenderer = chunkSlideObject.AddComponent<MeshRenderer>();
		meshRenderer.sharedMaterial = ChunkMaterial;

		chunkSlideObject.transform.SetParent(visualRoot, false);

		// The object is placed at the bounds minimum with y 0, the same origin the builder uses
		// for local space, so world-space path sampling lines up with the rendered mesh.
		Vector3 boundsMin = ChunkBounds.min;
		boundsMin.y = 0;
		chunkSlideObject.transform.position = boundsMin;

		meshCollider = chunkSlideObject.AddComponent<MeshCollider>();
		meshCollider.convex = false;
		meshCollider.cookingOptions = MeshColliderCookingOptions.WeldColocatedVertices;
		meshCollider.sharedMesh = meshWorldCollider;

		chunkSlideObject.layer = LayerNames.GroundLayer;
	}

	void ApplyTextureToMaterial()
	{
		// number of splat textures we need, each one holds four ground weights
		int totalTexs = Mathf.CeilToInt(2f);

		if (textures == null || textures.Length == 0)
		{
			textures = new Texture2D[totalTexs];
		}

		for (int i = 0; i < totalTexs; i++)
		{
			if (textures[i] == null)
			{
				textures[i] = new Texture2D(256, 256, TextureFormat.RGBA32, true, true);
				textures[i].wrapMode = TextureWrapMode.Clamp;
				textures[i].filterMode = FilterMode.Bilinear;
			}
		}

		GenerateTextureData(totalTexs);
	}

	public void RefreshMesh(bool updateColliders)
	{
		CreateMesh();

		if (updateColliders)
		{
			// Reassigning sharedMesh is what makes the collider take up the rebuilt geometry.
			if (meshCollider != null)
			{
				meshCollider.sharedMesh = meshWorldCollider;
			}
		}
	}

	public void ReloadSplatTextures()
	{
		ApplyTextureToMaterial();
	}

	/// <summary>
	/// Fills the shared buffers pixel by pixel at index x + y * 256. It then uploads each buffer to
	/// its texture with mipmaps and binds it as _SplatTex0 or _SplatTex1.
	/// </summary>
	void GenerateTextureData(int totalTexs)
	{
		// create and store all our test result arrays
		if (splatAlphaMaps == null)
		{
			splatAlphaMaps = new List<Color32[]>();
		}
		while (splatAlphaMaps.Count < totalTexs)
		{
			splatAlphaMaps.Add(new Color32[256 * 256]);
		}

		// One colour per texture, reused for every pixel; a pixel without weights keeps the
		// previous pixel's colours.
		Color32[] clearColor = new Color32[totalTexs];

		for (int i = 0; i < totalTexs; i++)
		{
			clearColor[i] = new Color32(0, 0, 0, 0);
		}

		for (int x = 0; x < 256; x++)
		{
			for (int y = 0; y < 256; y++)
			{
				GenerateTextureData(x, y, ref clearColor);

				for (int i = 0; i < totalTexs; i++)
				{
					splatAlphaMaps[i][x + y * 256] = clearColor[i];
				}
			}
		}

		for (int i = 0; i < totalTexs; i++)
		{
			textures[i].SetPixels32(0, 0, 256, 256, splatAlphaMaps[i]);
			textures[i].Apply(true);
			ChunkMaterial.SetTexture("_SplatTex" + i, textures[i]);
			meshRenderer.material = ChunkMaterial;
		}
	}

	/// <summary>
	/// Texture i gets weights 4i to 4i + 3 in r, g, b and a, so groundWeights needs at least eight
	/// entries.
	/// </summary>
	void GenerateTextureData(int x, int y, ref Color32[] splatArray)
	{
		ChunkGroundData textures = chunkData.GetGroundData(x, y);
		
		if (textures.groundWeights == null || textures.groundWeights.Length == 0)
		{
			Debug.LogWarning("No groundWeights data!");
			return;
		}
		for (int i = 0; i < splatArray.Length; i++)
		{
			splatArray[i].r = textures.groundWeights[i * 4 + 0];
			splatArray[i].g = textures.groundWeights[i * 4 + 1];
			splatArray[i].b = textures.groundWeights[i * 4 + 2];
			splatArray[i].a = textures.groundWeights[i * 4 + 3];
		}
	}

	public void Reset()
	{
	}

	/// <summary>
	/// Clearing isCreated makes the next enable build everything again.
	/// </summary>
	public void DestroyChunk()
	{
		Object.Destroy(chunkSlideObject);
		Object.Destroy(meshWorldCollider);
		isCreated = false;
	}
}
