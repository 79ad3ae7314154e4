/*
 * Maps each AnimationTarget to a scene transform and a focus distance set in the inspector, so the
 * camera mover can look them up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CameraPositionTable : MonoBehaviour
{
    public bool TryGetPosition(AnimationTarget target, out Transform positionTransform, out float focusDistance)
    {
        positionTransform = null;
        focusDistance = 0f;
        // When several entries share a target, the first one is returned.
        int index = this.m_cameraPositions.FindIndex((CameraPositions v) => v.position == target);
        if (index < 0)
        {
            // On a miss the out values stay null and zero.
            return false;
        }
        positionTransform = this.m_cameraPositions[index].transform;
        focusDistance = this.m_cameraPositions[index].focusDistance;
        return true;
    }

    [SerializeField]
    private List<CameraPositions> m_cameraPositions;

    [Serializable]
    private struct CameraPositions
    {
        public Transform transform;

        public AnimationTarget position;

        public float focusDistance;
    }
}
