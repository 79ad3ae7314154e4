using UnityEngine;

// Something the play camera keeps in view (CameraHolder.Register): a followed rider, a lock-on zone or a marker.
public interface ITrackable
{
    TargetKind Kind { get; }
    bool IsInvalid();
    Vector3 Position { get; }
    Vector3 OriginPoint { get; }
    Vector3 FocalPoint { get; }
    Vector3 Direction { get; }
    float Impact { get; }
    float Range { get; }
    float Radius { get; }
}

// How the camera treats a target: one to follow, a zone that pulls the view, or a helper seen from afar.
public enum TargetKind
{
    CameraFocus,
    CameraException,
    DistantHelper
}
