using System;
using Rewired;
using UnityEngine;

public interface IPlayerInput
{
    void Initialize();
    bool IsActive { get; }
    bool GetButton(int actionId);
    float Steering { get; }
    float Throttle { get; }
    void BindPlayer(Player player, Func<Transform> getCamera, Func<Transform> getTarget);
    void SetInvert(bool invertHorizontal, bool invertVertical);
}
