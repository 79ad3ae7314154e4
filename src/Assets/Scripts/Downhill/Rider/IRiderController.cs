/*
 * Contract for a rider tied to a vehicle and a body rig, with seat and hand transforms, pose
 * switching, preparation, release and teleporting.
 */
using UnityEngine;

public interface IRiderController
{
    IRiderController2 Vehicle { get; }
    IRiderBody Rig { get; }
    Transform SeatTransform { get; }
    Transform HandTransform { get; }
    void SetPose(bool active, GameSettings settings, bool immediate);
    void Prepare();
    void Release();
    void Teleport(Vector3 position, Quaternion rotation);
}
