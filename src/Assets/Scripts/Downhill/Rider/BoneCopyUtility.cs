using UnityEngine;

public static class BoneCopyUtility
{
    // Gives every transform under target the local pose of the same-named transform under source.
    public static void SkeletonTransfer(Transform source, Transform target)
    {
        // Walks every descendant of target depth-first. A bone with no same-named match keeps its
        // pose, but its children are still visited.
        for (int i = 0; i < target.childCount; i++)
        {
            Transform bone = target.GetChild(i);
            Transform match = source.FindInChildren(bone.name);
            if (match != null)
            {
                bone.localPosition = match.localPosition;
                bone.localRotation = match.localRotation;
            }
            SkeletonTransfer(source, bone);
        }
    }
}
