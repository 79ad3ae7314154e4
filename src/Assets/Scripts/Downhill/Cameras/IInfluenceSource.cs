/*
 * Supplies camera modifier parameters plus an influence weight for them that depends on position.
 */
using Pelnevia.Downhill.Cameras.Modifier;
using UnityEngine;

public interface IInfluenceSource
{
    float EvaluateInfluence(Vector3 position);
    CameraModifierParameters Parameters { get; }
}
