using UnityEngine;

// Something the menu and camera code can animate: a transform and a set-up step.
public interface IAnimatable
{
    Transform transform { get; }
    void Initialize();
    bool IsBoundsInFrustum(Bounds bounds, float distance);
    Camera ActiveCamera { get; }
    Transform MainCharacterTransform { get; }
}
