/*
 * Moves a skinned mesh onto this object's own skeleton. AttachSkinnedMesh creates a child whose
 * SkinnedMeshRenderer shares the source mesh and material, but its bones are the transforms in
 * this hierarchy that have the same names as the source's bones.
 */
using UnityEngine;

public class RagdollBoneMerger : MonoBehaviour
{
    public void AttachSkinnedMesh(SkinnedMeshRenderer source)
    {
        GameObject merged = CreateMergedMesh(source);
        merged.transform.parent = transform;
        merged.transform.localPosition = Vector3.zero;
        merged.transform.localRotation = Quaternion.identity;
        merged.transform.localScale = Vector3.one;
    }

    // Creates a skinned mesh that uses the bones of this hierarchy
    private GameObject CreateMergedMesh(SkinnedMeshRenderer source)
    {
        GameObject merged = new GameObject("mergedMesh");
        merged.layer = gameObject.layer;
        SkinnedMeshRenderer mergedRenderer = merged.AddComponent<SkinnedMeshRenderer>();
        // Bones are matched by name, and the order of the source's bone array is kept so the
        // mesh's bone weights still line up.
        mergedRenderer.bones = MapBones(transform, source.bones);
        mergedRenderer.rootBone = transform.FindInChildren(source.rootBone.name);
        mergedRenderer.sharedMesh = source.sharedMesh;
        mergedRenderer.material = source.sharedMaterial;
        // Bounds come from the mesh itself, not from the source renderer.
        mergedRenderer.localBounds = source.sharedMesh.bounds;
        return merged;
    }

    private Transform[] MapBones(Transform root, Transform[] sourceBones)
    {
        Transform[] bones = new Transform[sourceBones.Length];
        for (int i = 0; i < sourceBones.Length; i++)
        {
            bones[i] = root.FindInChildren(sourceBones[i].name);
            // An unmatched bone stays null in the array and is only logged.
            if (bones[i] == null)
            {
                Log.Write(LogLevel.Info, "Could not transfer bones from player to ragdoll -> Bone not found by name: " + sourceBones[i].name);
            }
        }
        return bones;
    }

    // Depth first search for a bone by name
    private Transform FindBone(Transform parent, string boneName)
    {
        // Direct children are checked first, then each child subtree in turn, depth first.
        Transform bone = parent.Find(boneName);
        if (bone != null)
        {
            return bone;
        }
        for (int i = 0; i < parent.childCount; i++)
        {
            bone = FindBone(parent.GetChild(i), boneName);
            if (bone != null)
            {
                return bone;
            }
        }
        return null;
    }
}
