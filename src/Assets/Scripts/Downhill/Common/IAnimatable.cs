using UnityEngine;

// Something the menu and camera code can animate: a transform and a set-up step.
public interface IAnimatable
{
    Transform transform { get; }
    void Initialize();
    Camera ActiveCamera { get; }
    Transform MainCharacterTransform { get; }
}
