// Stand-in for UnityEngine.Mesh and BoneWeight (Unity is not on these machines): the vertex arrays and triangles kept and given back as copies, with RecalculateNormals (area-weighted) and RecalculateBounds; nothing is uploaded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct BoneWeight
	{
		public int boneIndex0 { get; set; }
		public int boneIndex1 { get; set; }
		public int boneIndex2 { get; set; }
		public int boneIndex3 { get; set; }
		public float weight0 { get; set; }
		public float weight1 { get; set; }
		public float weight2 { get; set; }
		public float weight3 { get; set; }
	}

	public sealed class Mesh : Object
	{
		internal Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		Vector2[] m_Uv2 = new Vector2[0];
		Color32[] m_Colors = new Color32[0];
		internal int[] m_Triangles = new int[0];
		BoneWeight[] m_BoneWeights = new BoneWeight[0];
		Matrix4x4[] m_Bindposes = new Matrix4x4[0];

		static T[] Copy<T>(T[] values) { return values == null ? new T[0] : (T[])values.Clone(); }

		static void Fill<T>(List<T> into, T[] values)
		{
			into.Clear();
			into.AddRange(values);
		}

		public Bounds bounds { get; set; }
		public int vertexCount { get { return m_Vertices.Length; } }
		public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); } }
		public Vector3[] normals { get { return Copy(m_Normals); } set { m_Normals = Copy(value); } }
		public Vector2[] uv { get { return Copy(m_Uv); } set { m_Uv = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(m_Uv2); } set { m_Uv2 = Copy(value); } }
		public Color32[] colors32 { get { return Copy(m_Colors); } set { m_Colors = Copy(value); } }
		public BoneWeight[] boneWeights { get { return Copy(m_BoneWeights); } set { m_BoneWeights = Copy(value); } }
		public Matrix4x4[] bindposes { get { return Copy(m_Bindposes); } set { m_Bindposes = Copy(value); } }

		// Assigning triangles recalculates the bounds, as in Unity.
		public int[] triangles
		{
			get { return Copy(m_Triangles); }
			set
			{
				m_Triangles = Copy(value);
				RecalculateBounds();
			}
		}

		public void Clear()
		{
			m_Vertices = m_Normals = new Vector3[0];
			m_Uv = m_Uv2 = new Vector2[0];
			m_Colors = new Color32[0];
			m_Triangles = new int[0];
			m_BoneWeights = new BoneWeight[0];
			bounds = default(Bounds);
		}

		public void SetVertices(List<Vector3> inVertices) { m_Vertices = inVertices.ToArray(); }
		public void SetNormals(List<Vector3> inNormals) { m_Normals = inNormals.ToArray(); }
		public void SetColors(List<Color32> inColors) { m_Colors = inColors.ToArray(); }

		public void SetUVs(int channel, List<Vector2> uvs)
		{
			if (channel == 0)
				m_Uv = uvs.ToArray();
			else
				m_Uv2 = uvs.ToArray();
		}

		/// <summary>
		/// The submesh argument is ignored here: the mesh keeps a single triangle list, unlike
		/// Unity, which keeps one list per submesh.
		/// </summary>
		public void SetTriangles(List<int> triangles, int submesh, bool calculateBounds = true)
		{
			m_Triangles = triangles.ToArray();
			if (calculateBounds)
				RecalculateBounds();
		}

		public void GetVertices(List<Vector3> vertices) { Fill(vertices, m_Vertices); }
		public void GetNormals(List<Vector3> normals) { Fill(normals, m_Normals); }
		public void GetColors(List<Color32> colors) { Fill(colors, m_Colors); }
		public void GetUVs(int channel, List<Vector2> uvs) { Fill(uvs, channel == 0 ? m_Uv : m_Uv2); }
		/// <summary>
		/// The submesh argument is ignored, so every call fills the list with the single triangle
		/// list.
		/// </summary>
		public void GetTriangles(List<int> triangles, int submesh) { Fill(triangles, m_Triangles); }

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				bounds = default(Bounds);
				return;
			}
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (Vector3 v in m_Vertices)
				b.Encapsulate(v);
			bounds = b;
		}

		// Each vertex gets the sum of its triangles' face normals (weighted by area), normalized.
		public void RecalculateNormals()
		{
			Vector3[] sums = new Vector3[m_Vertices.Length];
			for (int t = 0; t + 2 < m_Triangles.Length; t += 3)
			{
				int a = m_Triangles[t], b = m_Triangles[t + 1], c = m_Triangles[t + 2];
				Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				sums[a] += face;
				sums[b] += face;
				sums[c] += face;
			}
			for (int i = 0; i < sums.Length; i++)
				sums[i] = sums[i].normalized;
			m_Normals = sums;
		}

		/// <summary>
		/// This stub has an empty body, so the arrays stay readable even when markNoLongerReadable
		/// is true, unlike Unity, which sends the data to the GPU and can free the CPU copy.
		/// </summary>
		public void UploadMeshData(bool markNoLongerReadable)
		{
		}
	}
}
