using System;
using Rewired;
using UnityEngine;

public interface IPlayerInput
{
    void Initialize();
    bool IsPressed { get; }
    bool GetButton(int actionId);
    float Sensitivity { get; }
    float DeadZone { get; }
    void BindPlayer(Player player, Func<Transform> getCamera, Func<Transform> getTarget);
    void SetInvert(bool invertHorizontal, bool invertVertical);
}
