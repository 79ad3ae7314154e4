// Sits on a surface collider (water) and gives the surface's flow at a raycast hit: the mesh normal blended across the hit triangle, in world space.
using UnityEngine;

public class MeshSurfaceSampler : MonoBehaviour
{
	private Vector3[] normals;

	private int[] triangles;

	private void Awake()
	{
		// Normals and triangles are read once here, so a mesh edited or swapped after Awake is not
		// seen by GetNormal.
		Mesh mesh = base.GetComponent<MeshCollider>().sharedMesh;
		this.normals = mesh.normals;
		this.triangles = mesh.triangles;
	}

	public Vector3 GetNormal(int triangleIndex, Vector3 barycentric)
	{
		// Triangle n owns entries 3n, 3n+1 and 3n+2 of triangles: triangle 5 reads entries 15 to
		// 17.
		int i = triangleIndex * 3;
		Vector3 normal = this.normals[this.triangles[i]] * barycentric.x + this.normals[this.triangles[i + 1]] * barycentric.y + this.normals[this.triangles[i + 2]] * barycentric.z;
		// TransformDirection only rotates, so the blend is normalized first, in mesh space.
		return base.transform.TransformDirection(normal.normalized);
	}
}
