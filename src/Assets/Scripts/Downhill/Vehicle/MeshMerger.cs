/*
 * Combines fixed base parts and caller-chosen parts, each a skinned mesh, into one
 * SkinnedMeshRenderer under this object with a single material. MergeMeshes resolves each
 * requested mesh to a renderer by name among the source groups. BuildMergedMesh then joins
 * vertices, triangles and attributes and rebuilds bone weights against one shared bone list.
 * MapBones must run for every source before any weight is remapped, because RemapBoneWeight reads
 * the per-source maps it stores in boneIndexMaps. Each call rebuilds that field and adds a new
 * merged child.
 */
using System.Collections.Generic;
using Pelnevia.Framework.Graphics;
using UnityEngine;

public class MeshMerger : MonoBehaviour {

    /// <summary>
    /// Always-included parts. They are added before the requested meshes, so when any exist the
    /// first one supplies the root bone name of the merged renderer.
    /// </summary>
    [SerializeField]
    private SkinnedMeshRenderer[] m_basePartMeshes;
    /// <summary>
    /// Searched in order. The first group with a child whose name equals the trimmed mesh name
    /// supplies that mesh's renderer.
    /// </summary>
    [SerializeField]
    private Transform[] m_meshSourceGroups;
    [SerializeField]
    private Material m_material;

    public Material Material => this.m_material;
    /// <summary>
    /// Holds one map per source, in source order, from that source's bone index to its index in the
    /// merged bone list. BuildMergedMesh replaces it on every call.
    /// </summary>
    List<Dictionary<int, int>> boneIndexMaps;

    public void MergeMeshes(List<ColorizedMesh> meshes, float uvX, float uvY)
    {
        List<MeshSource> sources = new List<MeshSource>(m_basePartMeshes.Length + meshes.Count);

        // Base parts carry an empty color list, so their own vertex colors are copied unchanged.
        foreach(var basePart in m_basePartMeshes)
        {
            sources.Add(new MeshSource
            {
                Renderer = basePart,
                Colors = new List<Color32>()
            });
        }

        for(int index = 0; index < meshes.Count; index++)
        {
            try
            {
                // Entries without a mesh are skipped without a log message.
                if(meshes[index].m_mesh == null)
                {
                    continue;
                }

                Transform source = null;
                foreach(var group in m_meshSourceGroups)
                {
                    source = group.Find(meshes[index].m_mesh.name.Trim());
                    if(source != null)
                    {
                        break;
                    }
                }
                // If no group has a matching child, source is null and this line throws. The catch
                // then logs a warning and leaves that mesh out of the merge.
                sources.Add(new MeshSource
                {
                    Renderer = source.GetComponent<SkinnedMeshRenderer>(),
                    Colors = meshes[index].m_colors
                });
            }
            catch (System.Exception ex)
            {
                Log.Write(this, LogLevel.Warning, "Invalid mesh '{0}':\n" + ex.Message, meshes[index].m_mesh.name.Trim());
            }
        }

        var merged = BuildMergedMesh(sources, uvX, uvY);
        // Setting parent keeps the world pose, so the local values are reset afterwards to make
        // the merged object share this object's local space.
        merged.transform.parent = this.transform;
        merged.transform.localPosition = Vector3.zero;
        merged.transform.localRotation = Quaternion.identity;
        merged.transform.localScale = Vector3.one;
    }
    GameObject BuildMergedMesh(List<MeshSource> sources, float uvX, float uvY)
    {
        // With no sources, an empty named object is returned, and MergeMeshes still parents it.
        if(sources.Count < 1)
        {
            return new GameObject("empty_mergedMesh");
        }


        // These are only starting capacities; the lists grow past them.
        int vertexCapacity = 2800;
        int triangleCapacity = 1800;

        List<Vector3> vertices = new List<Vector3>(vertexCapacity);
        List<int> triangles = new List<int>(triangleCapacity);
        List<Vector2> uvs = new List<Vector2>(vertexCapacity);
        List<Vector2> uvs2 = new List<Vector2>(vertexCapacity);
        List<Vector3> normals = new List<Vector3>(vertexCapacity);
        List<Color32> colors = new List<Color32>(vertexCapacity);
        List<BoneWeight> boneWeights = new List<BoneWeight>(vertexCapacity);

        List<Matrix4x4> bindposes = new List<Matrix4x4>();
        List<Transform> bones = new List<Transform>();
        boneIndexMaps = new List<Dictionary<int, int>>();

        // All bone maps are built before the vertex loop, because RemapBoneWeight indexes
        // boneIndexMaps by source.
        for(int sourceIndex = 0; sourceIndex < sources.Count; sourceIndex++)
        {
            Dictionary<int, int> boneMap = MapBones(sources[sourceIndex].Renderer.bones, sources[sourceIndex].Renderer.sharedMesh.bindposes, ref bones, ref bindposes);
            boneIndexMaps.Add(boneMap);
        }

        bool hasUv = false;
        bool hasUv2 = false;
        bool hasColors = false;
        bool hasNormals = false;

        // An attribute goes into the merged mesh if any source has it. Sources lacking it are
        // padded with zeros below, so every attribute list stays as long as the vertex list.
        for(int index = 0; index < sources.Count; index++)
        {
            hasUv = hasUv || sources[index].Renderer.sharedMesh.uv.Length > 0;
            hasUv2 = hasUv2 || sources[index].Renderer.sharedMesh.uv2.Length > 0;
            hasColors = hasColors || sources[index].Renderer.sharedMesh.colors32.Length > 0;
            hasNormals = hasNormals || sources[index].Renderer.sharedMesh.normals.Length > 0;
        }

        int vertexOffset = 0;

        BoneWeight[] meshBoneWeights = null;
        int[] meshTriangles = null;
        int vertexCount = 0;
        int triangleCount = 0;

        for(int meshIndex = 0; meshIndex < sources.Count; meshIndex++)
        {
            Mesh mesh = sources[meshIndex].Renderer.sharedMesh;
            vertices.AddRange(mesh.vertices);

            meshBoneWeights = mesh.boneWeights;
            vertexCount = mesh.vertexCount;
            for(int v = 0; v < vertexCount; v++)
            {
                boneWeights.Add(RemapBoneWeight(meshBoneWeights[v], meshIndex));
            }

            meshTriangles = mesh.triangles;
            triangleCount = meshTriangles.Length;
            // Indices are shifted by the number of vertices already added: if the first source has
            // 100 vertices, index 5 of the second becomes 105. The triangles of all submeshes end
            // up in submesh 0.
            for(int t = 0; t < triangleCount; t++)
            {
                triangles.Add(meshTriangles[t] + vertexOffset);
            }

            vertexOffset = vertexOffset + vertexCount;

            if(hasUv)
            {
                // A source whose UV count differs from its vertex count gets vertexCount zero UVs
                // instead, which keeps the arrays aligned. uvX and uvY reach only this channel
                // through MergeUV; UV2 is copied unchanged.
                if(mesh.uv.Length == vertexCount)
                {
                    uvs.AddRange(ColorizedMesh.MergeUV(mesh.uv, uvX, uvY));
                } else
                {
                    uvs.AddRange(new Vector2[vertexCount]);
                }

            }
            if(hasUv2)
            {
                if(mesh.uv2.Length == vertexCount)
                {
                    uvs2.AddRange(mesh.uv2);
                } else
                {
                    uvs2.AddRange(new Vector2[vertexCount]);
                }

            }
            if(hasColors)
            {
                if(mesh.colors32.Length == vertexCount)
                {
                    // Only requested parts with a non-empty color list go through Colorize.
                    if(sources[meshIndex].Colors.Count > 0)
                    {
                        colors.AddRange(ColorizedMesh.Colorize(mesh.colors32, sources[meshIndex].Colors));
                    } else
                    {
                        colors.AddRange(mesh.colors32);
                    }
                } else
                {
                    colors.AddRange(new Color32[vertexCount]);
                }

            }
            if(hasNormals)
            {
                if(mesh.normals.Length == vertexCount)
                {
                    normals.AddRange(mesh.normals);
                } else
                {
                    normals.AddRange(new Vector3[vertexCount]);
                }

            }
        }
        Mesh mergedMesh = new Mesh();
        mergedMesh.name = "MergedMesh";
        mergedMesh.SetVertices(vertices);
        mergedMesh.SetTriangles(triangles, 0);
        mergedMesh.boneWeights = boneWeights.ToArray();
        mergedMesh.bindposes = bindposes.ToArray();


        if(hasColors)
            mergedMesh.SetColors(colors);
        if(hasNormals)
            mergedMesh.SetNormals(normals);
        if(hasUv)
            mergedMesh.SetUVs(0, uvs);
        if(hasUv2)
            mergedMesh.SetUVs(1, uvs2);
        // Bounds come from the combined vertices. Normals are computed only when no source
        // supplied any.
        mergedMesh.RecalculateBounds();
        if(!hasNormals)
            mergedMesh.RecalculateNormals();

        // Passing true discards the CPU-side copy, so scripts can no longer read the mesh data
        // afterwards.
        mergedMesh.UploadMeshData(true);


        GameObject mergedObject = new GameObject("mergedMesh");
        mergedObject.layer = base.gameObject.layer;
        SkinnedMeshRenderer skinnedRenderer = mergedObject.AddComponent<SkinnedMeshRenderer>();
        skinnedRenderer.bones = bones.ToArray();
        // The root bone is found by the name of the first source's root bone within this object's
        // hierarchy, rather than taken from that source directly.
        skinnedRenderer.rootBone = transform.FindInChildren(sources[0].Renderer.rootBone.name);
        skinnedRenderer.sharedMesh = mergedMesh;
        skinnedRenderer.sharedMaterial = m_material;
        skinnedRenderer.localBounds = mergedMesh.bounds;

        Animator animator = base.GetComponent<Animator>();
        if(animator != null)
        {
            // AlwaysAnimate keeps the animator updating bones even when no renderer is visible.
            animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        }

        return mergedObject;
    }

    /// <summary>
    /// Matches bones by name. A name already in the merged list reuses its index and the bindpose
    /// recorded first. A new name appends the transform that FindInChildren returns under this
    /// object, together with this source's bindpose. Example: sources with bones [Root, Hip] and
    /// [Hip, Wheel] give the list [Root, Hip, Wheel] and the maps {0→0, 1→1} and {0→1, 1→2}.
    /// </summary>
    Dictionary<int, int> MapBones(Transform[] sourceBones, Matrix4x4[] sourceBindposes, ref List<Transform> bones, ref List<Matrix4x4> bindposes)
    {
        Transform[] boneArray = sourceBones;

        var map = new Dictionary<int, int>();

        for(int boneIndex = 0; boneIndex < boneArray.Length; boneIndex++)
        {

            int mappedIndex = bones.FindIndex(bone => bone.name == boneArray[boneIndex].name);
            if(mappedIndex < 0)
            {
                bones.Add(base.transform.FindInChildren(boneArray[boneIndex].name));
                bindposes.Add(sourceBindposes[boneIndex]);
                mappedIndex = (bones.Count - 1);
            }
            map.Add(boneIndex, mappedIndex);
        }
        return map;
    }
    Transform FindChildRecursive(Transform parent, string name)
    {
        Transform found = parent.Find(name);
        if(found != null)
        {
            return found;
        }

        for(int childIndex = 0; childIndex < parent.childCount; childIndex++)
        {
            found = FindChildRecursive(parent.GetChild(childIndex), name);
            if(found != null)
            {
                return found;
            }
        }
        return null;
    }
    /// <summary>
    /// Keeps the four weights and replaces each bone index through the given source's map. An index
    /// missing from that map throws KeyNotFoundException.
    /// </summary>
    BoneWeight RemapBoneWeight(BoneWeight weight, int meshIndex)
    {
        return new BoneWeight
        {
            boneIndex0 = boneIndexMaps[meshIndex][weight.boneIndex0],
            boneIndex1 = boneIndexMaps[meshIndex][weight.boneIndex1],
            boneIndex2 = boneIndexMaps[meshIndex][weight.boneIndex2],
            boneIndex3 = boneIndexMaps[meshIndex][weight.boneIndex3],
            weight0 = weight.weight0,
            weight1 = weight.weight1,
            weight2 = weight.weight2,
            weight3 = weight.weight3
        };
    }

    /// <summary>
    /// Pairs a renderer with the color list handed to ColorizedMesh.Colorize for it. An empty list
    /// means its vertex colors are copied as they are.
    /// </summary>
    struct MeshSource
    {
        public SkinnedMeshRenderer Renderer;
        public List<Color32> Colors;
    }
}
