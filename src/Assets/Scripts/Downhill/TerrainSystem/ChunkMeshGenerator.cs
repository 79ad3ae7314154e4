/*
 * Builds a chunk's terrain mesh from the heights of a ChunkData and up to eight neighbouring
 * chunks. BuildMesh sizes the grid at 32 points per side, plus one column or row when an east or
 * north neighbour exists. LoadVertices then fills jittered, height-sampled points and passes each
 * one through the path modifiers. GenerateMeshData emits two unshared triangles per grid cell, and
 * Smooth blends their flat normals. The builder keeps its arrays and lists between calls and
 * reseeds Unity's global Random, so one build must finish before the next starts on the same
 * instance.
 */
using Pelnevia.Downhill.TerrainSystem.Data;
using System.Collections.Generic;
using UnityEngine;

public class ChunkMeshBuilder
{
	#region Private Members
	/// <summary>
	/// Samples per chunk side; it also sets the 1/32 UV scale and the wrap of the noise table.
	/// </summary>
	const int GridWidth = 32;

	/// <summary>
	/// Grid points in chunk-local space, indexed x * rows + z, where rows is 32 or 33.
	/// </summary>
	Vector3[] vertices;
	/// <summary>
	/// The same points shifted by the ceiled first vertex; filled in BuildMesh.
	/// </summary>
	Vector3[] localVertices;
	/// <summary>
	/// For each grid point, the indices of the mesh vertices emitted from it, read by Smooth.
	/// </summary>
	VertexTriangles[] vertRefs;
	/// <summary>
	/// Per grid point scratch for the averaged face normal.
	/// </summary>
	Vector3[] normals;
	 /// <summary>
	 /// Per cell, which diagonal splits the quad; indexed (x - 1) * (rows - 1) + (y - 1).
	 /// </summary>
	 bool[] fourCutoffs;
	 /// <summary>
	 /// Output buffers hold six entries per cell, and no vertex is shared between triangles.
	 /// </summary>
	 List<Vector3> meshVertices;
	 List<Vector3> meshNormals;
	 List<int> meshTriangles;
	 List<Vector2> uvs;
	 /// <summary>
	 /// A 32 x 32 table of x and z jitter, each in [-0.25, 0.25], with y always zero.
	 /// </summary>
	 Vector3[,] noise;
	 List<TerrainPathModifier> relevantPaths;
	/// <summary>
	/// Translation from chunk-local space to world space by the bounds minimum at y 0, and its
	/// inverse; ApplyBiasX uses both.
	/// </summary>
	Matrix4x4 m_localToWorldSpace;
	Matrix4x4 m_worldToLocalSpace;
	/// <summary>
	/// 0 leaves flat face normals and 1 replaces them with the per-point average.
	/// </summary>
	float smoothingFactor; // amount of neightbour blending applied
	#endregion

	#region Constructors
	/// <summary>
	/// Starts with zero-length arrays so the first BuildMesh fails the size check and allocates.
	/// The fixed seed makes the noise table identical in every builder instance, which the seam
	/// between chunks relies on.
	/// </summary>
	public ChunkMeshBuilder(float _smoothingFactor)
	{
		smoothingFactor = _smoothingFactor;
		vertices = new Vector3[0];
		localVertices = new Vector3[0];
		fourCutoffs = new bool[0];
		vertRefs = new VertexTriangles[0];
		normals = new Vector3[0];
		meshVertices = new List<Vector3>();
		meshNormals = new List<Vector3>();
		meshTriangles = new List<int>();
		uvs = new List<Vector2>();

		// create our high res noise map
		Random.InitState(1781278);
		// InitState above replaces Unity's global Random state for all callers, not only this
		// builder.
		noise = new Vector3[GridWidth, GridWidth];
		for (int i = 0; i < GridWidth; i++)
		{
			for (int j = 0; j < GridWidth; j++)
			{
				noise[i, j] = new Vector3(Random.Range(-0.25f, 0.25f), 0, Random.Range(-0.25f, 0.25f));
			}
		}

	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Rebuilds mesh in place. It stores the path list for ApplyBiasX and derives the transforms
	/// from chunkBounds.min with y forced to 0, so vertex heights stay absolute. It then loads
	/// vertices and writes triangles, UVs and smoothed normals. The ref is never reassigned, so the
	/// caller's Mesh keeps its identity.
	/// </summary>
	public void BuildMesh(ChunkData chunkData, Bounds chunkBounds, List<TerrainPathModifier> _relevantPaths, ref Mesh mesh)
	{
		mesh.Clear();
		relevantPaths = _relevantPaths;

		// create localToWorldSpace matrix
		Vector3 min = chunkBounds.min;
		min.y = 0.0f;
		m_localToWorldSpace = Matrix4x4.Translate(min) * Matrix4x4.Scale(Vector3.one * 1f);
		m_worldToLocalSpace = m_localToWorldSpace.inverse;

		// Arguments map by position to centre, east, north, west, south, south-west, south-east,
		// north-west and north-east; null ones count as missing.
		NeighborChunks neighbors = new NeighborChunks(chunkData, chunkData.connectionX, chunkData.connectionZ, chunkData.connectionx, chunkData.connectionz, chunkData.connectionxz, chunkData.connectionXz, chunkData.connectionxZ, chunkData.connectionXZ);
		// Extra points are added only on the positive sides, so each seam is covered by one chunk.
		// With both east and north present the grid is 33 x 33 = 1089 points; otherwise that axis
		// has 32.
		int xwidth = GridWidth + (neighbors.hasEast ? 1 : 0);
		int ywidth = GridWidth + (neighbors.hasNorth ? 1 : 0);

		// How many vertices the chunk is going to be
		int size = xwidth * ywidth;
		// Reallocates only when the point count changes, for example when a neighbour appears;
		// otherwise the arrays and the vertRefs lists are reused.
		if (vertices == null || vertices.Length != size)
		{
			vertices = new Vector3[size];
			localVertices = new Vector3[size];
			vertRefs = new VertexTriangles[size];

			// init the memory on the vertRefs
			for (int i = 0; i < size; i++)
			{
				vertRefs[i].triangleIndices = new List<int>(8);
			}

			// averaged normals used for smoothing
			normals = new Vector3[size];
		}

		// ensure that our cached data is cleared each time we generate the mesh
		for (int i = 0; i < size; i++)
		{
			vertRefs[i].ClearTriangleIndices();
		}

		// seed the random function so that the triangle layout stays the same
		// each time the mesh is built
		Random.InitState(0);

		LoadVertices(neighbors);

		// round up to the next int
		Vector3 rounded = new Vector3(Mathf.Ceil(vertices[0].x), Mathf.Ceil(vertices[0].y), Mathf.Ceil(vertices[0].z));

		// Example: a first vertex of (0.2, 3.41, -0.1) rounds to (1, 4, 0), so every local vertex
		// is shifted by (-1, -4, 0).
		for (int i = 0; i < size; i++)
		{
			localVertices[i].x = vertices[i].x - rounded.x;
			localVertices[i].y = vertices[i].y - rounded.y;
			localVertices[i].z = vertices[i].z - rounded.z;
		}

		GenerateMeshData(xwidth, ywidth, mesh);
		mesh.RecalculateBounds();
	}
	/// <summary>
	/// Walks each cell whose upper corner is (x, y), for x and y from 1. Each cell becomes two
	/// triangles made of six separate vertices, and vertRefs records which grid point each vertex
	/// came from. A 33 x 33 grid gives 32 x 32 cells and 6144 indices.
	/// </summary>
	void GenerateMeshData(int gridWidth, int gridHeight, Mesh mesh)
	{
		int size = gridWidth * gridHeight;
		int tris = 6 * (gridWidth - 1) * (gridHeight - 1);
		if (size >= 65000)
		{
			Debug.LogError("Cannot create mesh. Grid width too low, too many triangles!");
			return;
		}

		// Must run before the loop because it sets fourCutoffs, which the loop reads for each
		// cell.
		PreallocateMemory(size, tris);

		int[] setOfVertIndices = { 0, 1, 2, 3, 4, 5 };
		int i = 0;
		int cacheIndex;

		// this value is used to convert the vertex positions to uv space
		float rescaler = 0.03125f;

		// The rescaler is 1/32, so x from 0 to 32 maps u from 0 to 1; jittered edge points can
		// fall slightly outside that range.
		Vector2[] uv = new Vector2[4];
		// loop through our chunk, forming triangles by selecting them from our vertices
		// triangles may overlap adjacent chunk by one vert on the positive side
		for (int x = 1; x < gridWidth; x++)
		{
			for (int y = 1; y < gridHeight; y++)
			{

				// Cell corners: cacheIndex is (x, y), -1 is (x, y-1), -gridHeight is (x-1, y) and
				// -gridHeight-1 is (x-1, y-1).
				cacheIndex = x * gridHeight + y;
				int fourIndex = (x - 1) * (gridHeight - 1) + (y - 1);
				bool fourCutoff = fourCutoffs[fourIndex];

				// True splits the cell along (x-1, y-1) to (x, y); false splits it along (x, y-1)
				// to (x-1, y). Both keep the same winding.
				if (fourCutoff)
				{
					setOfVertIndices[0] = cacheIndex - gridHeight - 1;
					setOfVertIndices[1] = cacheIndex - gridHeight;
					setOfVertIndices[2] = cacheIndex;
					setOfVertIndices[3] = cacheIndex - 1;
				}
				else
				{
					setOfVertIndices[0] = cacheIndex - 1;
					setOfVertIndices[1] = cacheIndex - gridHeight - 1;
					setOfVertIndices[2] = cacheIndex - gridHeight;
					setOfVertIndices[3] = cacheIndex;
				}

				// two triangles: vertices 0, 1, 2 and 2, 3, 0
				meshVertices.Add(vertices[setOfVertIndices[0]]);
				meshVertices.Add(vertices[setOfVertIndices[1]]);
				meshVertices.Add(vertices[setOfVertIndices[2]]);
				meshVertices.Add(vertices[setOfVertIndices[2]]);
				meshVertices.Add(vertices[setOfVertIndices[3]]);
				meshVertices.Add(vertices[setOfVertIndices[0]]);

				uv[0] = new Vector2((vertices[setOfVertIndices[0]].x) * rescaler, (vertices[setOfVertIndices[0]].z) * rescaler);
				uv[1] = new Vector2((vertices[setOfVertIndices[1]].x) * rescaler, (vertices[setOfVertIndices[1]].z) * rescaler);
				uv[2] = new Vector2((vertices[setOfVertIndices[2]].x) * rescaler, (vertices[setOfVertIndices[2]].z) * rescaler);
				uv[3] = new Vector2((vertices[setOfVertIndices[3]].x) * rescaler, (vertices[setOfVertIndices[3]].z) * rescaler);

				uvs.Add(uv[0]);
				uvs.Add(uv[1]);
				uvs.Add(uv[2]);
				uvs.Add(uv[2]);
				uvs.Add(uv[3]);
				uvs.Add(uv[0]);

				// CCW triangles
				meshTriangles.Add(i);
				meshTriangles.Add(i + 1);
				meshTriangles.Add(i + 2);
				meshTriangles.Add(i + 3);
				meshTriangles.Add(i + 4);
				meshTriangles.Add(i + 5);

				// store all the info about the vertex so we can smooth it out after
				vertRefs[setOfVertIndices[0]].triangleIndices.Add(i);
				vertRefs[setOfVertIndices[1]].triangleIndices.Add(i + 1);
				vertRefs[setOfVertIndices[2]].triangleIndices.Add(i + 2);
				vertRefs[setOfVertIndices[2]].triangleIndices.Add(i + 3);
				vertRefs[setOfVertIndices[3]].triangleIndices.Add(i + 4);
				vertRefs[setOfVertIndices[0]].triangleIndices.Add(i + 5);

				// Placeholders; RecalculateNormals and then Smooth overwrite them.
				meshNormals.Add(Vector3.up);
				meshNormals.Add(Vector3.up);
				meshNormals.Add(Vector3.up);
				meshNormals.Add(Vector3.up);
				meshNormals.Add(Vector3.up);
				meshNormals.Add(Vector3.up);

				i += 6;
			}
		}

		// set the new mesh data
		mesh.SetVertices(meshVertices);
		mesh.SetTriangles(meshTriangles, 0);
		mesh.SetUVs(0, uvs);
		// GetNormals replaces the contents of meshNormals with Unity's normals, and Smooth then
		// recomputes them from the triangle geometry.
		mesh.RecalculateNormals();
		mesh.GetNormals(meshNormals);

		Smooth();

		mesh.SetNormals(meshNormals);
	}

	/// <summary>
	/// Replaces the output buffers and redraws fourCutoffs only when a cached size differs from the
	/// requested counts; otherwise the existing lists and cutoffs are kept. Only even cell indices
	/// get a random diagonal, and odd ones stay false. The draws come after the InitState(0) calls
	/// earlier in the build.
	/// </summary>
	void PreallocateMemory(int vc, int tc)
	{
		if (meshVertices.Count != vc || meshNormals.Count != vc || meshTriangles.Count != tc || uvs.Count != vc || fourCutoffs.Length != vc)
		{
			meshVertices = new List<Vector3>(vc);
			meshNormals = new List<Vector3>(vc);
			uvs = new List<Vector2>(vc);
			meshTriangles = new List<int>(tc);

			fourCutoffs = new bool[vc];

			for (int i = 0; i < vc; i += 2)
			{
				bool rand = Random.Range(0, 2) == 0;
				fourCutoffs[i] = rand;
			}
		}
	}

	#endregion

	#region Vertex Loading
	/// <summary>
	/// Fills vertices column by column. Each grid point is offset by the noise table, given the
	/// height at its jittered position, quantised, and then run through the path modifiers.
	/// </summary>
	void LoadVertices(NeighborChunks neighbors)
	{
		int xCapend = GridWidth + (neighbors.hasEast ? 1 : 0);
		int yCapend = GridWidth + (neighbors.hasNorth ? 1 : 0);

		float xStep = 1;
		float zStep = 1;
		bool biased = true;

		Random.InitState(0);
		int index;

		for (int x = 0; x < xCapend; x++)
		{
			for (int z = 0; z < yCapend; z++)
			{
				index = x * yCapend + z;

				// x % GridWidth wraps column 32 to noise column 0, the same jitter the east chunk
				// gives its own column 0, so both chunks place the seam point alike.
				Vector3 highResNoise = noise[x % GridWidth, z % GridWidth];

				float y = GetInterpolatedHeight(x, z, highResNoise, neighbors);

				// Truncates towards zero to a 0.05 step: 1.237 becomes 1.2, and -1.237 becomes
				// -1.2 because C# % keeps the sign of the dividend.
				y -= (y % 0.05f);

				vertices[index].x = x * xStep + highResNoise.x;
				vertices[index].y = y;
				vertices[index].z = z * zStep + highResNoise.z;

				if (biased)
				{
					ApplyBiasX(index);
				}
			}
		}
	}

	/// <summary>
	/// First gives each mesh vertex the flat normal of its own triangle, cross(v1 - v2, v1 - v3).
	/// Then, for each grid point, it averages those face normals and lerps each vertex towards the
	/// average by smoothingFactor. Each average uses only untouched face normals. Example: factor
	/// 0.5, normal (0,1,0) and average (0.6,0.8,0) lerp to (0.3,0.9,0), normalised to about
	/// (0.32,0.95,0).
	/// </summary>
	void Smooth()
	{
		Vector3 v;

		// compute the flat face normals
		for (int i = 0; i < meshTriangles.Count - 2; i += 3)
		{
			int t1, t2, t3;
			t1 = meshTriangles[i];
			t2 = meshTriangles[i + 1];
			t3 = meshTriangles[i + 2];

			Vector3 edgeDir1, edgeDir2;
			edgeDir1 = meshVertices[t1] - meshVertices[t2];
			edgeDir2 = meshVertices[t1] - meshVertices[t3];
			v = Vector3.Cross(edgeDir1, edgeDir2).normalized;

			meshNormals[t1] = v;
			meshNormals[t2] = v;
			meshNormals[t3] = v;
		}
		// tracker keeps each index once, so no vertex is blended twice for the same point.
		List<int> tracker = new List<int>(8);
		for (int i = 0; i < normals.Length; i++)
		{
			tracker.Clear();
			//  cycle through all the normals
			normals[i] = Vector3.zero;
			foreach (int index in vertRefs[i].triangleIndices)
			{
				normals[i] += meshNormals[index];
				if (!tracker.Contains(index))
				{
					tracker.Add(index);
				}
			}
			normals[i] = (1.0f / vertRefs[i].triangleIndices.Count) * normals[i];
			foreach (int indexTwo in tracker)
			{
				meshNormals[indexTwo] = Vector3.Lerp(meshNormals[indexTwo], normals[i], smoothingFactor).normalized;
			}
		}
	}



	#endregion
	#region Vertex Height Calculation
	/// <summary>
	/// Get the height at a grid position, bilinearly blended towards the neighbouring samples by the noise offset
	/// </summary>
	float GetInterpolatedHeight(int x, int z, Vector3 offset, NeighborChunks neighbors)
	{
		// The signs pick which neighbours to sample. Offset (0.1, 0, -0.2) reads (x, z), (x+1, z),
		// (x, z-1) and (x+1, z-1), lerps along z by 0.2 and along x by 0.1. The weights never
		// exceed 0.25.
		int signX = offset.x >= 0f ? 1 : -1;
		int signZ = offset.z >= 0f ? 1 : -1;

		float height00 = GetCapedHeight(x, z, neighbors);
		float height10 = GetCapedHeight(x + signX, z, neighbors);
		float height01 = GetCapedHeight(x, z + signZ, neighbors);
		float height11 = GetCapedHeight(x + signX, z + signZ, neighbors);

		return Mathf.Lerp(Mathf.Lerp(height00, height01, offset.z * signZ), Mathf.Lerp(height10, height11, offset.z * signZ), offset.x * signX);
	}

	/// <summary>
	/// Reads the height at a coordinate from -1 to 33 and routes any point outside 0 to 31 to the
	/// neighbour on that side, shifted by 32. A missing neighbour falls back to the centre's
	/// nearest edge or corner. Example: x = 33 with an east neighbour reads east (1, y); without
	/// one it reads centre (31, y).
	/// </summary>
	float GetCapedHeight(int x, int y, NeighborChunks neighbors)
	{
		// a quadrant overlap condition has occured.

		int xNeg = x >= GridWidth ? 1 : x < 0 ? -1 : 0;
		int yNeg = y >= GridWidth ? 1 : y < 0 ? -1 : 0;

		if (xNeg != 0 || yNeg != 0)
		{
			if (yNeg == 0)
			{
				// x +/- W
				// y
				if (xNeg > 0)
				{
					if (neighbors.hasEast)
					{
						return neighbors.eastNeighbor.GetHeight(x - GridWidth, y);
					}
					else
					{
						return neighbors.center.GetHeight(GridWidth - 1, y);
					}
				}
				else
				{
					if (neighbors.hasWest)
					{
						return neighbors.westNeighbor.GetHeight(x + GridWidth, y);
					}
					else
					{
						return neighbors.center.GetHeight(0, y);
					}
				}
			}
			else if (xNeg == 0)
			{
				// y +/- W
				// x
				if (yNeg > 0)
				{
					if (neighbors.hasNorth)
					{
						return neighbors.northNeighbor.GetHeight(x, y - GridWidth);
					}
					else
					{
						return neighbors.center.GetHeight(x, GridWidth - 1);
					}
				}
				else
				{
					if (neighbors.hasSouth)
					{
						return neighbors.southNeighbor.GetHeight(x, y + GridWidth);
					}
					else
					{
						return neighbors.center.GetHeight(x, 0);
					}
				}
			}
			else
			{
				// x +/- w
				// y +/- w
				if (xNeg > 0)
				{
					// positive
					if (yNeg > 0)
					{
						if (neighbors.hasNorthEast)
						{
							return neighbors.northEastNeighbor.GetHeight(x - GridWidth, y - GridWidth);
						}
						else
						{
							// The corner fallback uses the centre's own corner even when the east
							// or north neighbour exists.
							return neighbors.center.GetHeight(GridWidth - 1, GridWidth - 1);
						}
					}
					else
					{
						// negative
						if (neighbors.hasSouthEast)
						{
							return neighbors.southEastNeighbor.GetHeight(x - GridWidth, y + GridWidth);
						}
						else
						{
							return neighbors.center.GetHeight(GridWidth - 1, 0);
						}
					}
				}
				else
				{
					// positive
					if (yNeg > 0)
					{
						if (neighbors.hasNorthWest)
						{
							return neighbors.northWestNeighbor.GetHeight(x + GridWidth, y - GridWidth);
						}
						else
						{
							return neighbors.center.GetHeight(0, GridWidth - 1);
						}
					}
					else
					{
						if (neighbors.hasSouthWest)
						{
							return neighbors.southWestNeighbor.GetHeight(x + GridWidth, y + GridWidth);
						}
						else
						{
							return neighbors.center.GetHeight(0, 0);
						}
					}
				}
			}
		}
		else
		{
			return neighbors.center.GetHeight(x, y);
		}
	}

	#endregion

	#region Vertex Translation

	/// <summary>
	/// Translate the Vertex given the index into the vertices matrix
	/// </summary>
	/// <param name="index"></param>
	void ApplyBiasX(int index)
	{
		// Paths work in world space, so the point is moved out by the chunk minimum and back
		// again. Each path sees the height left by the paths before it in list order.
		Vector3 v = vertices[index];
		// translate from local to world
		v = m_localToWorldSpace.MultiplyPoint3x4(v);

		// apply the path modifiers
		for (int i = 0; i < relevantPaths.Count; i++)
		{
			relevantPaths[i].ModifyHeight(ref v);
		}

		// translate back to local space
		vertices[index] = m_worldToLocalSpace.MultiplyPoint3x4(v);
	}
	#endregion

	#region Structs

	/// <summary>
	/// Despite the field name, the list holds indices into meshVertices and meshNormals. Calls made
	/// through the array element change the stored struct in place.
	/// </summary>
	struct VertexTriangles
	{
		public List<int> triangleIndices;
		public void ClearTriangleIndices()
		{
			triangleIndices.Clear();
		}
	}

	/// <summary>
	/// Holds the centre chunk and its eight neighbours. The has flags record which neighbours were
	/// non-null, and GetCapedHeight branches on those flags.
	/// </summary>
	struct NeighborChunks
	{
		public ChunkData center;
		public ChunkData eastNeighbor;
		public ChunkData northNeighbor;
		public ChunkData westNeighbor;
		public ChunkData southNeighbor;
		public ChunkData southWestNeighbor;
		public ChunkData southEastNeighbor;
		public ChunkData northWestNeighbor;
		public ChunkData northEastNeighbor;
		public bool hasEast;
		public bool hasNorth;
		public bool hasWest;
		public bool hasSouth;
		public bool hasSouthWest;
		public bool hasSouthEast;
		public bool hasNorthWest;
		public bool hasNorthEast;

		public NeighborChunks(ChunkData center, ChunkData east, ChunkData north, ChunkData west, ChunkData south, ChunkData southWest, ChunkData southEast, ChunkData northWest, ChunkData northEast)
		{
			this.center = center;
			eastNeighbor = east;
			northNeighbor = north;
			westNeighbor = west;
			southNeighbor = south;
			southWestNeighbor = southWest;
			southEastNeighbor = southEast;
			northWestNeighbor = northWest;
			northEastNeighbor = northEast;
			hasEast = east != null;
			hasNorth = north != null;
			hasWest = west != null;
			hasSouth = south != null;
			hasSouthWest = southWest != null;
			hasSouthEast = southEast != null;
			hasNorthWest = northWest != null;
			hasNorthEast = northEast != null;
		}
	}
	#endregion

}
