using Pelnevia.Downhill.Cameras.Modifier;
using UnityEngine;

// The in-game camera rig as the rest of the game drives it: follow targets, splines, fades, blends and culling maths.
public interface CameraHolder : IAnimatable
{
    void Register(ITrackable target);
    void Unregister(ITrackable target);
    void RegisterSpline(SplineProjector spline);
    void UnregisterSpline(SplineProjector spline);
    void ResetView();
    void SetRotation(float heading);
    void SetFatigueEffect(float amount);
    void ShowImpact(float velocityAdd, float velocityMax);
    void BlendTo(CameraModifierParameters parameters, float duration);
    void BlendTo(Transform target, float distance, float duration);
    void ResetBlend(float duration, int flags);
    Bounds GetFrustumBounds(float frustumBoundsOffset, float frustumDepth, Vector3 maxDistance);
    HeightRange GetHeightRange(float distanceMultiplier);
    void FitFrustumPlanes(float rejectionStepback, float frustumDepth, Vector3 playerPosition, ref FrustumBounds planes);
}
